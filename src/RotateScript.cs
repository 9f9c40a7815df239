/*
 * Sets the object's world rotation each frame to time × speed degrees about axis, replacing any
 * other rotation.
 */
using UnityEngine;

public class RotateScript : MonoBehaviour {
	public Vector3 axis = Vector3.forward;
	[Unit("degrees/s")]
	public float speed = 120.0f;

	[ReadOnly]
	public float time = 0.0f;

	void Start () {
	}
	
	void Update () {
		time += Time.deltaTime;
		transform.rotation = Quaternion.AngleAxis(time * speed, axis);
	}
}
