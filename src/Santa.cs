/*
 * Moves Santa with fixed-size forces toward a target point. That point is the seen target's
 * position, refreshed every targetupdate seconds, or a random point near Santa, refreshed while
 * wandering. The timer t is shared by both modes. Touching the cat sends it Toast once.
 */
using UnityEngine;

public class Santa : MonoBehaviour {

	Vector2 StartPos;
	public float wandertime;
	public float wanderdist;

	public float thrust;

	public float targetupdate;

	Rigidbody2D rb;

	float t;
	Vector2 TP = Vector2.zero;

	public GameObject Target;

	public AudioClip seeyou;
	public AudioClip eatyou;
	public AudioClip lostyou;

	// Use this for initialization
	void Start () {
		StartPos = transform.position;
		rb = GetComponent<Rigidbody2D> ();
		// Puts the timer past wandertime, so the first wander point is picked on the first step.
		t = wandertime + 1;
	}
	bool once;
	void FixedUpdate () {

		if (Target) {
			t += Time.deltaTime;

			if (t > targetupdate) {
				t = 0;
				TP = Target.transform.position;
			}
			
		} else {
			t += Time.deltaTime;
			if (t > wandertime) {
				// Restarts partway through the interval, so the next wander point comes
				// wandertime/2 to wandertime seconds later.
				t = Random.Range (0, wandertime/2f);

				Vector2 St = transform.position;

				TP = St + Random.insideUnitCircle * wanderdist;
			}
		}



		// The vertical push is never zero: when y is equal it pushes down.
		if (TP.y > transform.position.y) {
			rb.AddForce (new Vector2 (0, thrust));
		} else {
			rb.AddForce (new Vector2 (0, -thrust));
		}


		if (TP.x < transform.position.x) {
			rb.AddForce (new Vector2 (-thrust, 0));
		} else if (TP.x > transform.position.x) {
			rb.AddForce (new Vector2 (thrust, 0));
		}
	}

	void OnCollisionStay2D(Collision2D c){
		// Any contact forces a new wander point on the next step.
		t = wandertime + 1;
		if (c.collider.CompareTag ("SpaceCat") && !once) {

			c.collider.SendMessage ("Toast");

			AudioSource.PlayClipAtPoint (eatyou, transform.position);

			once = true;

		}
	}

	void ResetX(){
		once = false;
		Instantiate (PrefabsRUs.pru.Santa, StartPos, Quaternion.identity);
		Destroy (gameObject);
	}
}
