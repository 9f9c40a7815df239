/*
 * Swings the object around its Awake position along displacement, at an offset of sin(time ×
 * speed) × displacement. It moves between the start position minus displacement and the start
 * position plus displacement.
 */
using UnityEngine;

public class Mover : MonoBehaviour {
	public float speed = 10f;
	public Vector3 displacement = new Vector3(1, 1, 1);

	Vector3 startPosition;

	void Awake() {
		startPosition = transform.position;
	}

	void Update() {
		transform.position = startPosition + Mathf.Sin(Time.time * speed) * displacement;
	}
}
