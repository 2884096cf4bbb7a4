/*
 * Pickup trigger: the first cat to enter gets the parent ornament tethered to it.
 */
using UnityEngine;

public class getorniment : MonoBehaviour {

	public AudioClip clip;
	bool once;
	void OnTriggerEnter2D(Collider2D c){
		if (!once) {
			// The sound plays on any entry until a cat takes it.
			AudioSource.PlayClipAtPoint (clip, transform.position);
			CatJetpack py = c.GetComponent<CatJetpack> ();

		
			if (py != null) {

				once = true;
				py.GetOrni (transform.parent.gameObject);
				Destroy (gameObject);
			}
		}
	}
}
