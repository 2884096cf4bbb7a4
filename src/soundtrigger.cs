using UnityEngine;

/// <summary>
/// Plays its clip once at full volume when anything first enters.
/// </summary>
public class soundtrigger : MonoBehaviour {
	bool once;
	public AudioClip snd;

	// Use this for initialization
	void Start () {
	}
	void OnTriggerEnter2D(Collider2D c){
		

			if (!once) {
				AudioSource.PlayClipAtPoint (snd, transform.position, 1);
				once = true;
			}
		

	}

}
