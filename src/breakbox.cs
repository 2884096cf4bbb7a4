/*
 * Box that plays a hit sound on firm impacts and breaks on hard ones, spawning an optional effect
 * and contents.
 */
using UnityEngine;

public class breakbox : MonoBehaviour {
	AudioSource a;
	public AudioClip boxbreak;
	public AudioClip boxhit;
	public GameObject effect;
	public GameObject inside;
	public float breakforce;

	// Use this for initialization
	void Start () {
		a = gameObject.GetComponent<AudioSource> ();
	}

	void OnCollisionEnter2D(Collision2D c){
		float newmass = 1;
		if (c.rigidbody) {
			newmass += c.rigidbody.mass;
		}

		// Example: a mass-1 body at relative speed 3 gives 3 × (1 + 1) = 6, which passes the hit
		// threshold of 5.
		float magn = c.relativeVelocity.magnitude * newmass;

		// A hit sound already playing is not restarted.
		if (magn > 5 && !a.isPlaying) {
			a.pitch = Random.Range (0.5f, 1);
			a.clip = boxhit;
			a.Play ();
		}

		if (magn > breakforce) {
			AudioSource.PlayClipAtPoint (boxbreak, transform.position);

			if (effect) {
				Instantiate (effect, transform.position, transform.rotation);
			}

			if (inside) {
				Instantiate (inside, transform.position, Quaternion.identity);
			}

			Destroy (gameObject);
		}

	}
}
