using UnityEngine;

public class TreeLaunch : MonoBehaviour {
	public bool launching;
	public bool once;
	public float speed = 4;

	Vector3 startpos;
	AudioSource a;

	void Start () {
		startpos = transform.position;
		a = GetComponent<AudioSource> ();
	}

	void Update () {
		if (launching) {
			// The launch sound plays once a launch; the level reset clears once for the next win.
			if (!once) {
				once = true;
				a.Play ();
			}
			// The tree climbs at speed, and speed grows as it climbs.
			speed += speed * Time.deltaTime;
			transform.position = transform.position + new Vector3 (0, speed * Time.deltaTime, 0);
		} else {
			// When the reset ends the launch, the tree stands where it started.
			transform.position = startpos;
		}
	}
}
