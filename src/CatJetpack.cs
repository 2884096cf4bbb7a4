/*
 * Drives the player cat: thruster input pushes the rigidbody and sets flame particles and engine
 * sound, and collisions play a rate-limited meow. Santa sends Toast on contact, which spends a
 * life and either asks Tree to reset the round or, on the last life, starts the scene change.
 * During a reset, ResetX builds a new player and copies the scene references and remaining lives
 * into it. GetOrni tethers a collected ornament to the cat.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CatJetpack : MonoBehaviour {

	private Rigidbody2D rb;
	public float thrusterForce;

	public GameObject DeathMsg;
	public Tree theTree;

	public int lives;
	public Text livestxt;

	public float Fuel = 1000f;

	public bool dead;

	public Camera2DFollow cam;
	public ParticleSystem party;

	private float meowcount;
	public AudioClip[] meow;

	/// <summary>
	/// Grows while thrust continues and is used as the engine pitch.
	/// </summary>
	private float jetfreq = 0.1f;

	private AudioSource a;

	// Use this for initialization
	void Start () {
		AudioListener.volume = 1f;
		rb = GetComponent<Rigidbody2D>();
		a = GetComponent<AudioSource>();


	}

	/// <summary>
	/// Runs once per death, because dead blocks later calls. Example: with lives 1 it drops to 0
	/// and waittodie runs; with lives 3 it drops to 2 and Tree waits before resetting.
	/// </summary>
	void Toast(){
		if (!dead) {
			
			DeathMsg.SetActive (true);
			lives--;

			livestxt.text = "Lives: " + lives;

			if (lives <= 0) {
				print ("Reset Level");
				StartCoroutine (waittodie ());
			} else {
				print ("die");
				theTree.ResetGame ();
			}
		}
		dead = true;

	}

	IEnumerator waittodie(){

		yield return new WaitForSeconds (2);
		// SendMessage needs a component on this same GameObject with a dogo method, such as
		// StartGame, which fades out and loads a scene.
		SendMessage ("dogo");
	}

	/// <summary>
	/// Reached through Tree's ResetX broadcast. A new player prefab is spawned at the origin, and
	/// its SpaceCat child gets this object's references and lives. Fuel and dead are not copied.
	/// </summary>
	void ResetX(){
		GameObject newp = Instantiate (PrefabsRUs.pru.Player, Vector3.zero, Quaternion.identity)as GameObject;
		CatJetpack cj = newp.transform.FindChild("SpaceCat").GetComponent<CatJetpack> ();
		cj.DeathMsg = DeathMsg;
		cj.theTree = theTree;
		cj.lives = lives;
		cj.livestxt = livestxt;
		cj.cam = cam;
		// The camera must follow the new cat before this rig is destroyed.
		cam.target = newp.transform.FindChild ("SpaceCat");
		Destroy (transform.parent.gameObject);
	}
	
	void FixedUpdate () {

		if (Input.GetKeyUp (KeyCode.Escape)) {
			Application.Quit ();
		}
			
		if (!dead) {
			bool go = false;

			if (Input.GetButton ("Up")) {
				rb.AddForce (new Vector2 (0, thrusterForce));
				go = true;
			}
			if (Input.GetButton ("Left")) {
				rb.AddForce (new Vector2 (-thrusterForce, 0));
				go = true;
			}
			if (Input.GetButton ("Right")) {
				rb.AddForce (new Vector2 (thrusterForce, 0));
				go = true;
			}

			if (go) {
				party.startSpeed = 10;
				party.emissionRate = 50;
				// Fuel drops by 1 per physics step while any thruster fires. Below 200 it also
				// gains 0.5 per step, so thrusting there costs 0.5 a step.
				Fuel -= 1;


				if (!a.isPlaying) {
					a.Play ();
				} else {
					// In FixedUpdate, deltaTime is the fixed step, so pitch rises from 0.1 to its
					// 0.5 cap after about 0.4 seconds of steady thrust.
					jetfreq += Time.deltaTime;
					a.pitch = Mathf.Clamp (jetfreq, 0.1f, 0.5f);
				}
			} else {
				party.startSpeed = 0;
				party.emissionRate = 0;
				a.Stop ();
				jetfreq = 0.1f;
			}

			if (Fuel < 200) {
				Fuel += 0.5f;
			}


		}

		if (meowcount > 0) {
			meowcount -= Time.deltaTime;
		}

	}
	/// <summary>
	/// The ornament hangs from the cat on a spring. Zapped makes Orn draw its line to the cat.
	/// </summary>
	public void GetOrni(GameObject newj){
		SpringJoint2D sp = newj.AddComponent<SpringJoint2D> ();
		sp.connectedBody =rb;
		sp.enableCollision = true;
		newj.SendMessage ("Zapped", transform);
	}

	void OnCollisionEnter2D(Collision2D c){
		// Ignores colliders in the cat's own hierarchy.
		if (c.collider.transform.root != transform.root) {
			if (c.relativeVelocity.magnitude > 0.5f && meowcount <= 0) {
				AudioSource.PlayClipAtPoint (meow [Random.Range (0, meow.Length)], transform.position);
				// Meows at most about once per second, because FixedUpdate counts this back down
				// to zero.
				meowcount = 1;
			}
		}

	}
}
