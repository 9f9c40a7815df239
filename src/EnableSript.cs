/*
 * On Awake, activates every direct child when allChildren is set, then activates each non-null
 * GameObject in the list.
 */
using System.Collections.Generic;

using UnityEngine;

public class EnableSript : MonoBehaviour {
	public List<GameObject> toEnable;
	public bool allChildren;

	void Awake() {
		if (allChildren) {
			// Iterating a Transform yields only its immediate children, not deeper descendants.
			foreach (Transform tr in transform)
				tr.gameObject.SetActive(true);
		}
		foreach (var go in toEnable) {
			if (go != null)
				go.SetActive(true);
		}
	}
}
