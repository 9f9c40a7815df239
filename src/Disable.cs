/*
 * Deactivates its own GameObject as soon as it wakes.
 */
using UnityEngine;

public class Disable : MonoBehaviour {
	void Awake() {
		gameObject.SetActive(false);
	}
}
