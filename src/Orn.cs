/*
 * Runs one ornament: on start it shows one random decoration and remembers its spawn point. While
 * tethered to the cat it plays a sound and draws a line to it. Decorate ends the effect, and
 * ResetX swaps it for a fresh prefab at the spawn point.
 */
using UnityEngine;

public class Orn : MonoBehaviour {
	private AudioSource a;
	public Vector3 StartV;
	bool ZapOn;
	public Transform zaptarget;
	LineRenderer L;
	public GameObject[] Decorations;


	// Use this for initialization
	void Start () {
		a = GetComponent<AudioSource> ();
		foreach (GameObject g in Decorations) {
			g.SetActive (false);
		}
		// Random.Range with ints excludes the upper bound, so any decoration can be picked.
		Decorations [Random.Range (0, Decorations.Length)].SetActive (true);
		StartV = transform.position;
		L = GetComponent<LineRenderer> ();
	}

	void ResetX(){
		Instantiate (PrefabsRUs.pru.Orni, StartV, Quaternion.identity);
		Destroy (gameObject);
	}

	void Zapped(Transform cat){
		zaptarget = cat;
		L.enabled = true;
		ZapOn = true;
		a.Play ();
	}

	void Decorate(){
		a.Stop ();
		L.enabled = false;
		ZapOn = false;
	}



	// Update is called once per frame
	void Update () {
		if (ZapOn) {
			// Updated every frame so the line follows both moving ends.
			L.SetPosition (0, zaptarget.position);
			L.SetPosition (1, transform.position);
		}
	}
}
