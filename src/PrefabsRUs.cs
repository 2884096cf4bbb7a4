/*
 * Keeps prefab references in a static instance, so ResetX handlers can respawn objects.
 */
using UnityEngine;

public class PrefabsRUs : MonoBehaviour {

	public static PrefabsRUs pru;
	public GameObject Player;
	public GameObject Santa;
	public GameObject Orni;

	// Use this for initialization
	void Start () {
		// Set in Start, so it is only available after this Start has run.
		pru = this;
	}
}
