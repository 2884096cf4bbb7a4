// Stands in for Unity Standard Assets' Camera2DFollow, written from its caller: the camera stays over its target.
using UnityEngine;

public class Camera2DFollow : MonoBehaviour {
	public Transform target;

	void LateUpdate () {
		transform.position = new Vector3 (target.position.x, target.position.y, transform.position.z);
	}
}
