/*
 * Recycles instances of original GameObjects. The core get either takes an idle instance stored
 * under the given original or clones the original, tagging each new clone with a PoolableObject
 * that points back to it; it then parents and places the result. put files an instance back under
 * its original and parks it beneath the PoolParent object. PoolParent deactivates itself on Awake,
 * so parked instances are inactive in the hierarchy until get reparents them. All other get
 * overloads only fill in defaults (zero position, identity rotation, unit scale, the Pool object
 * as parent) and funnel into the five-argument GameObject version.
 */
using System.Collections.Generic;
using UnityEngine;

public class Pool : SingletonBehaviour<Pool> {
    /// <summary>
    /// Keyed by the original. Each list holds the idle instances of that original. The dictionary
    /// is static, so it is shared across Pool components until OnDestroying clears it.
    /// </summary>
    static Dictionary<GameObject, List<GameObject>> pool = new Dictionary<GameObject, List<GameObject>>();

    /// <summary>
    /// Transform of the PoolParent object, where returned instances are parked. It is set in
    /// OnInitialize, so put depends on this singleton having been initialized.
    /// </summary>
    Transform inactivated;

    protected override void OnInitialize() {
        inactivated = PoolParent.Get().transform;
    }

    protected override void OnEnabling() { }

    /// <summary>
    /// After this clear, later gets find no idle entries and instantiate fresh copies.
    /// </summary>
    protected override void OnDestroying() {
        pool.Clear();
    }

    /// <summary>
    /// Overloads without a parent argument attach the result to the Pool singleton's own
    /// GameObject.
    /// </summary>
    public static GameObject get(GameObject original) {
        return get(original, Vector3.zero);
    }

    public static GameObject get(GameObject original, Vector3 position) {
        return get(original, position, Quaternion.identity);
    }

    public static GameObject get(GameObject original, Quaternion rotation) {
        return get(original, Vector3.zero, rotation);
    }

    public static GameObject get(GameObject original, Vector3 position, Vector3 scale) {
        return get(original, position, Quaternion.identity, scale);
    }

    public static GameObject get(GameObject original, Vector3 position, Quaternion rotation) {
        return get(original, position, rotation, Vector3.one);
    }

    public static GameObject get(GameObject original, Vector3 position, Quaternion rotation, Vector3 scale) {
        // Every parentless GameObject overload ends here. original.gameObject on a GameObject is
        // that same object.
        return get(Pool.instance.gameObject, original.gameObject, position, rotation, scale);
    }

    /// <summary>
    /// Component overloads pool by the component's GameObject. They return the component of type T
    /// found on the result with GetComponent.
    /// </summary>
    public static T get<T>(T original) where T : Component {
        return get(original, Vector3.zero);
    }

    public static T get<T>(T original, Vector3 position) where T : Component {
        return get(original, position, Quaternion.identity);
    }

    public static T get<T>(T original, Quaternion rotation) where T : Component {
        return get(original, Vector3.zero, rotation);
    }

    public static T get<T>(T original, Vector3 position, Vector3 scale) where T : Component {
        return get(original, position, Quaternion.identity, scale);
    }

    public static T get<T>(T original, Vector3 position, Quaternion rotation) where T : Component {
        return get(original, position, rotation, Vector3.one);
    }

    public static T get<T>(T original, Vector3 position, Quaternion rotation, Vector3 scale) where T : Component {
        return get(Pool.instance.gameObject, original.gameObject, position, rotation, scale).GetComponent<T>();
    }

    /// <summary>
    /// These overloads attach the result to the given GameObject instead of the Pool object.
    /// </summary>
    public static T get<T>(GameObject newParent, T original) where T : Component {
        return get(newParent, original, Vector3.zero);
    }

    public static T get<T>(GameObject newParent, T original, Vector3 position) where T : Component {
        return get(newParent, original, position, Quaternion.identity);
    }

    public static T get<T>(GameObject newParent, T original, Quaternion rotation) where T : Component {
        return get(newParent, original, Vector3.zero, rotation);
    }

    public static T get<T>(GameObject newParent, T original, Vector3 position, Vector3 scale) where T : Component {
        return get(newParent, original, position, Quaternion.identity, scale);
    }

    public static T get<T>(GameObject newParent, T original, Vector3 position, Quaternion rotation) where T : Component {
        return get(newParent, original, position, rotation, Vector3.one);
    }

    public static T get<T>(GameObject newParent, T original, Vector3 position, Quaternion rotation, Vector3 scale) where T : Component {
        return get(newParent.gameObject, original.gameObject, position, rotation, scale).GetComponent<T>();
    }

    /// <summary>
    /// Same as the GameObject-parent overloads, using the Component's GameObject as the parent.
    /// </summary>
    public static T get<T>(Component newParent, T original) where T : Component {
        return get(newParent, original, Vector3.zero);
    }

    public static T get<T>(Component newParent, T original, Vector3 position) where T : Component {
        return get(newParent, original, position, Quaternion.identity);
    }

    public static T get<T>(Component newParent, T original, Quaternion rotation) where T : Component {
        return get(newParent, original, Vector3.zero, rotation);
    }

    public static T get<T>(Component newParent, T original, Vector3 position, Vector3 scale) where T : Component {
        return get(newParent, original, position, Quaternion.identity, scale);
    }

    public static T get<T>(Component newParent, T original, Vector3 position, Quaternion rotation) where T : Component {
        return get(newParent, original, position, rotation, Vector3.one);
    }

    public static T get<T>(Component newParent, T original, Vector3 position, Quaternion rotation, Vector3 scale) where T : Component {
        return get(newParent.gameObject, original.gameObject, position, rotation, scale).GetComponent<T>();
    }

    /// <summary>
    /// Non-generic GameObject versions with a Component parent. They resolve the parent's
    /// GameObject and call the core get.
    /// </summary>
    public static GameObject get(Component newParent, GameObject original) {
        return get(newParent, original, Vector3.zero);
    }

    public static GameObject get(Component newParent, GameObject original, Vector3 position) {
        return get(newParent, original, position, Quaternion.identity);
    }

    public static GameObject get(Component newParent, GameObject original, Quaternion rotation) {
        return get(newParent, original, Vector3.zero, rotation);
    }

    public static GameObject get(Component newParent, GameObject original, Vector3 position, Vector3 scale) {
        return get(newParent, original, position, Quaternion.identity, scale);
    }

    public static GameObject get(Component newParent, GameObject original, Vector3 position, Quaternion rotation) {
        return get(newParent, original, position, rotation, Vector3.one);
    }

    public static GameObject get(Component newParent, GameObject original, Vector3 position, Quaternion rotation, Vector3 scale) {
        return get(newParent.gameObject, original.gameObject, position, rotation, scale);
    }

    public static GameObject get(GameObject newParent, GameObject original) {
        return get(newParent, original, Vector3.zero);
    }

    public static GameObject get(GameObject newParent, GameObject original, Vector3 position) {
        return get(newParent, original, position, Quaternion.identity);
    }

    public static GameObject get(GameObject newParent, GameObject original, Quaternion rotation) {
        return get(newParent, original, Vector3.zero, rotation);
    }

    public static GameObject get(GameObject newParent, GameObject original, Vector3 position, Vector3 scale) {
        return get(newParent, original, position, Quaternion.identity, scale);
    }

    public static GameObject get(GameObject newParent, GameObject original, Vector3 position, Quaternion rotation) {
        return get(newParent, original, position, rotation, Vector3.one);
    }

    /// <summary>
    /// Every get ends up here. Position and rotation are applied on top of the original's own local
    /// transform: for example, an original at localPosition (0,1,0) with position (2,0,0) yields
    /// localPosition (2,1,0). Scale is combined with the original's localScale.
    /// </summary>
    public static GameObject get(GameObject newParent, GameObject original, Vector3 position, Quaternion rotation, Vector3 scale) {
        // The first request for an original creates its empty list.
        if (!pool.ContainsKey(original)) {
            pool.Add(original, new List<GameObject>());
        }

        GameObject result;
        // Reuses an idle instance from this original's list when one is available. Otherwise it
        // clones the original.
        if (pool[original].Count > 0) {
            result = pool[original].Pop();
        } else {
            result = GameObject.Instantiate(original);
            // Only clones made here carry a PoolableObject. put relies on it to find the right
            // list, and it ignores objects that lack one.
            result.AddComponent<PoolableObject>().parent = original;
        }

        // Parenting happens before the local values are written, so those values end up relative
        // to the new parent. The world position SetParent keeps by default is overwritten right
        // after.
        result.transform.SetParent(newParent.transform);
        result.transform.localScale = original.transform.localScale.times(scale);
        result.transform.localPosition = original.transform.localPosition + position;
        result.transform.localRotation = original.transform.localRotation * rotation;
        return result;
    }

    /// <summary>
    /// Returns an instance to its original's list and moves it under the parking parent. It does
    /// nothing when no Pool instance can be found. The list for poolable.parent must already exist
    /// in the dictionary, as it does for instances made by get since the last clear.
    /// </summary>
    public static void put(PoolableObject poolable) {
        if (Pool.instance == null)
            return;

        pool[poolable.parent].Add(poolable.gameObject); //pool
        poolable.transform.SetParent(Pool.instance.inactivated); //organize
    }

    /// <summary>
    /// Objects without a PoolableObject, which the pool did not create, are silently skipped.
    /// </summary>
    public static void put(Component poolable) {
        var p = poolable.GetComponent<PoolableObject>();
        if (p != null)
            put(p);
    }

    public static void put(GameObject poolable) {
        var p = poolable.GetComponent<PoolableObject>();
        if (p != null)
            put(p);
    }

    /// <summary>
    /// Returns every pooled descendant, inactive ones included. The parent itself is left out even
    /// if it came from the pool, so the caller decides what to do with it.
    /// </summary>
    public static void putChildren(Component parent) {
        var ignore = parent.GetComponent<PoolableObject>();
        var poolables = parent.GetComponentsInChildren<PoolableObject>(true);
        foreach (var p in poolables) {
            if (p == ignore) //don't put yourself back in the pool
                continue;
            put(p);
        }
    }

    /// <summary>
    /// Same as the Component version, starting from a GameObject.
    /// </summary>
    public static void putChildren(GameObject parent) {
        var ignore = parent.GetComponent<PoolableObject>();
        var poolables = parent.GetComponentsInChildren<PoolableObject>(true);
        foreach (var p in poolables) {
            if (p == ignore) //don't put yourself back in the pool
                continue;
            put(p);
        }
    }
}
