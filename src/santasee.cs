using UnityEngine;

/// <summary>
/// Sight trigger that sets Santa's chase target.
/// </summary>
public class santasee : MonoBehaviour {

	public Santa sant;
	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter2D(Collider2D c){
	
		sant.Target = c.gameObject;
		AudioSource.PlayClipAtPoint (sant.seeyou, transform.position);
	}

	void OnTriggerExit2D(Collider2D c){
		// Clears the target when any collider leaves.
		sant.Target = null;
	}
}
