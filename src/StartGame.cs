/*
 * Fades audio and a UI panel color, then loads a scene. It starts from a trigger entry when
 * usetrigger is set, or from a dogo message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartGame : MonoBehaviour {

	public bool usetrigger = true;
	public int scene = 1;
	bool go;
	float t;

	public Color tothis;
	public Image back;
	// Use this for initialization
	void Start () {
		if (back == null) {
			back = GameObject.Find ("Panel").GetComponent<Image>();
			print ("setting backdropthing");
		}
	}
	void OnTriggerEnter2D(Collider2D c){
		if (usetrigger) {
			go = true;
		}
	}
	void dogo(){
		go = true;
	}
	
	// Update is called once per frame
	void Update () {
	
		if (go) {

			if (back == null) {
				back = GameObject.Find ("Panel").GetComponent<Image>();
			}
			t += Time.deltaTime;

			// Mathf.Lerp clamps t, so volume falls from 1 to 0 over one second.
			AudioListener.volume = Mathf.Lerp (1, 0, t);
			// Lerps from the current color each frame, so the panel nears tothis faster than a
			// linear fade.
			back.color = Color.Lerp (back.color, tothis, t);

			if (t > 1) {
				SceneManager.LoadScene (scene);
			}
		}
	}
}
