/*
 * The tree is the drop-off point for ornaments. Each entering collider gives points, updates the
 * saved high score and is stuck onto the tree. When all ornaments are in, it shows the win
 * message, launches the rocket and resets. ResetCo waits, then broadcasts ResetX to active objects
 * and clears the round state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Tree : MonoBehaviour {
	public TextMesh tm;
	public int treebits;
	public int totalorni;

	public int point;
	public Text Points;
	public Text highscore;

	public AudioClip clip;

	bool menu;

	public TreeLaunch rocket;

	public GameObject DeathMsg;
	public GameObject winmsg;

	// Use this for initialization
	void Start () {
		highscore.text = "HIGHSCORE: " + PlayerPrefs.GetInt ("score", 0);
	}
	bool done = true;
	float waittime = 3;

	void OnTriggerEnter2D(Collider2D c){
		AudioSource.PlayClipAtPoint (clip, c.transform.position);
		// Example: with totalorni 5, a full tree gives 5×10 plus the 100 bonus, 150 points. Points
		// carry over between resets.
		point += 10;
		Points.text = "POINTS: " + point;
		if (point > PlayerPrefs.GetInt ("score", 0)) {
			PlayerPrefs.SetInt ("score", point);
			highscore.text = "HIGHSCORE: " + point;
		} else {
			highscore.text = "HIGHSCORE: " + PlayerPrefs.GetInt ("score", 0);
		}
		treebits++;
		tm.text = treebits + "/" + totalorni;
		// The joint is removed first so the ornament drops its tether to the cat before being
		// parented and frozen.
		Destroy (c.GetComponent<SpringJoint2D> ());
		c.SendMessage ("Decorate");
		c.GetComponent<Rigidbody2D> ().simulated = false;
		c.gameObject.layer = LayerMask.NameToLayer ("NotPlayer");
		c.transform.parent = transform;

		if (treebits >= totalorni) {
			// A win waits 8 seconds before the reset instead of the usual 3.
			waittime = 8;
			winmsg.SetActive (true);
			rocket.launching = true;
			point += 100;
			Points.text = "POINTS: " + point;
			if (point > PlayerPrefs.GetInt ("score", 0)) {
				PlayerPrefs.SetInt ("score", point);
				highscore.text = "HIGHSCORE: " + point;
			}
			menu = true;
			ResetGame ();
		}
	}

	public void ResetGame(){
	
		StartCoroutine (ResetCo());
	}

	IEnumerator ResetCo(){
		// done ignores reset requests while one is pending, so deaths and wins during the wait
		// cannot stack.
		if (done) {
			done = false;

			yield return new WaitForSeconds (waittime);

			GameObject[] allObjects = FindObjectsOfType<GameObject> ();

			foreach (GameObject g in allObjects) {
				if (g.activeInHierarchy) {

					// Only objects with ResetX react. Orn, Santa and CatJetpack each respawn from
					// a prefab and destroy themselves.
					g.SendMessage ("ResetX", SendMessageOptions.DontRequireReceiver);
				}
			}

			rocket.speed = 4;
			rocket.once = false;
			DeathMsg.SetActive (false);
			winmsg.SetActive (false);
			rocket.launching = false;
			treebits = 0;
			tm.text = treebits + "/" + totalorni;

			done = true;
			waittime = 3;
		}
	}
}
