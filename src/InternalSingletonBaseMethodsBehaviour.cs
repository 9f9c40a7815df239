/*
 * Gives subclasses a one-time OnInitialize hook. It runs either when Initialize is called from
 * outside or at the first OnEnable, and OnEnabling then runs on every enable. OnAwakening is an
 * optional hook with an empty default.
 */
using UnityEngine;

public abstract class InternalSingletonBaseMethodsBehaviour : MonoBehaviour {
    bool initialized;

    protected abstract void OnInitialize();
    protected abstract void OnEnabling();
    protected abstract void OnDestroying();

    protected virtual void OnAwakening() {

	}

	void OnEnable() {
		if (!initialized) Initialize();
		OnEnabling();
	}
    public void Initialize() {
        // This guard makes a second call, whether from SingletonManager or a later OnEnable, do
        // nothing.
        if (initialized) return;

        initialized = true;
        OnInitialize();
    }
}
