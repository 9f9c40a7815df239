/*
 * Shows, hides or flips toToggle; Toggle reads activeInHierarchy, so an object hidden only by its
 * parent gets activated.
 */
using UnityEngine;

public class ToggleActive : MonoBehaviour {
	public GameObject toToggle;

	public void Toggle() {
		this.toToggle.SetActive(!this.toToggle.activeInHierarchy);
	}

	public void SetActive() {
		this.toToggle.SetActive(true);
	}
	public void SetInactive() {
		this.toToggle.SetActive(false);
	}
}
