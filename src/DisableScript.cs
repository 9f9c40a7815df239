/*
 * On Awake, deactivates each GameObject in the list and skips null entries.
 */
using System.Collections.Generic;

using UnityEngine;

public class DisableScript : MonoBehaviour {
	public List<GameObject> toDisable;

	void Awake() {
		foreach (var go in toDisable) {
			if (go != null)
				go.SetActive(false);
		}
	}
}
