/*
 * Once per frame, after all updates, checks another GameObject's active-in-hierarchy state. It
 * fires onEnable or onDisable when that state flips, compared against the state recorded at Awake.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameObjectMonitoring : MonoBehaviour {
	public GameObject go;
	public UnityEvent onEnable;
	public UnityEvent onDisable;

	bool state;

	void Awake() {
		state = go.activeInHierarchy;
	}

	void LateUpdate() {
		if (state != go.activeInHierarchy) {
			state = go.activeInHierarchy;
			if (state) {
				onEnable.Invoke();
			} else {
				onDisable.Invoke();
			}
		}
	}
}
