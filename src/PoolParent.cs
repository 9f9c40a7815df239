/*
 * Provides one inactive GameObject that persists across scene loads and serves as the parking
 * parent for pooled objects. Get returns the known instance; failing that it finds one in the
 * scene, and failing that it creates a new object named POOL.
 */
using UnityEngine;

public class PoolParent : MonoBehaviour {
    static PoolParent instance;

    PoolParent() {
        instance = this;
    }

    void Awake() {
        instance = this;
        // Deactivating this object makes every child parked under it inactive in the hierarchy.
        DontDestroyOnLoad(gameObject);
        gameObject.SetActive(false);
    }

    public static PoolParent Get() {
        if (instance == null)
            instance = FindObjectOfType<PoolParent>();
        if (instance == null) {
            instance = new GameObject {name = "POOL"}.AddComponent<PoolParent>();
        }
        return instance;
    }

    void OnDestroy() {
        instance = null;
    }
}
