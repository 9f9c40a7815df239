/*
 * Turns the object each frame by Euler angles rotation × speed × deltaTime, applied in local
 * space.
 */
using UnityEngine;

public class Rotator: MonoBehaviour{
	
	public float speed = 10f;
	public Vector3 rotation = new Vector3(1f,1f,1f);
	

	void Update ()
	{
		transform.rotation = transform.rotation * Quaternion.Euler(rotation * speed * Time.deltaTime);
	}
}
