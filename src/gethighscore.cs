using UnityEngine;

public class gethighscore : MonoBehaviour {
	TextMesh t;

	// Use this for initialization
	void Start () {
		t = GetComponent<TextMesh> ();
		// Reads the saved score once at start; it does not refresh during play.
		t.text = "HighScore: " + PlayerPrefs.GetInt ("score", 0);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
