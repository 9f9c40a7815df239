/*
 * Gives each subclass type T a shared static list of instances and a Get that picks one of them.
 * The list is filled from SingletonManager objects, or, if they supply nothing, by scanning the
 * scene. Get returns the first entry that is active in the hierarchy, or the first entry if none
 * is active. Instances add themselves on Awake and remove themselves in OnDestroy after running
 * OnDestroying. EnsureGet prunes destroyed entries lazily inside Get, and list order, set with
 * SendSingletonToFront and SendSingletonToBack, decides which instance wins.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public abstract class SingletonBehaviour<T> : InternalSingletonBaseMethodsBehaviour where T : MonoBehaviour {
    static bool enableLogging = true;

    /// <summary>
    /// Static per closed generic type, so each T has its own list. Index 0 has the highest priority
    /// in Get.
    /// </summary>
    protected static List<T> instances = new List<T>();

    void Awake() {
        // When the list is empty, instances registered with managers are pulled in first. The
        // warning below then fires only for objects the managers do not list.
        if (instances.Count == 0) ObtainInstancesFromManager();

        if (!instances.Contains(this as T)) {
            instances.Add(this as T);

            if (enableLogging)
                Debug.LogWarning("Instance of " + typeof(T) +
                    " is awakening, but was not included within the SingletonManager. Please update the SingletonManager if this object should be present in the scene at all times.");
        }
        if (instances.Count > 1 && enableLogging)
            Debug.LogWarning("Multiple instances of " + typeof(T) + " exist. We hope you are properly managing which one is active and important at a given moment? Use the SendSingletonToFront and SendSingletonToBack methods to have extra influence on the order of singleton checking.");

        OnAwakening();
    }
    static void ObtainInstancesFromManager() {
        SingletonManager.FindAndAdd(instances);
    }

    /// <summary>
    /// Passes true so that a failed search is not logged as an error.
    /// </summary>
    public static bool Exists() {
        if (instances.Count == 0 && !SearchInstances(true))
            return false;

        return Get() != null;
    }

    public static T Get() {
        if (instances.Count == 0 && !SearchInstances(false))
            return null;

        // A single entry is returned without checking whether it is active.
        if (instances.Count == 1)
            return EnsureGet(instances[0]);

        // For example, entries [A inactive, B active, C active] return B, while entries that are
        // all inactive return A.
        instanceSearcher = 0;
        while (instanceSearcher < instances.Count) {
            if (instances[instanceSearcher].gameObject.activeInHierarchy)
                return EnsureGet(instances[instanceSearcher]);

            instanceSearcher++;
        }
        return EnsureGet(instances[0]);
    }
    /// <summary>
    /// Static cursor used only by the loop in Get, and reset to 0 at the start of each search.
    /// </summary>
    static int instanceSearcher = 0;

    /// <summary>
    /// Asks the managers first. Only if they supply nothing does it replace the list with
    /// FindObjectsOfType, which returns only active objects. A false result means both sources came
    /// up empty.
    /// </summary>
    static bool SearchInstances(bool checkingIfExists) {
        SingletonManager.FindAndAdd(instances);
        if (instances.Count > 0) {
            if (instances.Count == 1) {
                if (enableLogging)
                    Debug.LogWarning("Instance of " + typeof(T) + " was not yet set. Found it within the singleton manager, though!");
            } else if (enableLogging)
                Debug.LogWarning("Instances of " + typeof(T) + " were not yet set. Found " + instances.Count + " within the singleton manager, though!");
            return true;
        }

        instances = new List<T>(FindObjectsOfType<T>());
        if (instances.Count > 0) {
            if (instances.Count == 1) {
                if (enableLogging)
                    Debug.LogWarning("Instance of " + typeof(T) + " was not yet set.  Found it by heavy searching, though! Please update the SingletonManager.");
            } else if (enableLogging)
                Debug.LogError("Instances of " + typeof(T) + " were not yet set. Found " + instances.Count + " by heavy searching, though! Please update the SingletonManager.");
            return true;
        }

        if (enableLogging && !checkingIfExists)
            Debug.LogError("An instance for " + typeof(T) + " does not exist.");
        return false;
    }

    /// <summary>
    /// Unity's overloaded bool test fails for destroyed objects. Such an entry is removed and Get
    /// is retried, so each retry shrinks the list by one and the recursion ends.
    /// </summary>
    static T EnsureGet(T obj) {
        if (obj)
            return obj;

        if (instances.Contains(obj)) {
            if (enableLogging)
                Debug.LogWarning("A listed instance for " + typeof(T) + " was probably destroyed but not removed from the list, because it had never been active. We'll remove it now, and retry the Get().");
            instances.Remove(obj);
            return Get();
        }

        if (enableLogging)
            Debug.LogError("A listed instance for " + typeof(T) + " was invalid and not listed..? Well, that's one weird bug. Perhaps something's up with your memory. Idk. Sorry. This has never happened before, and should literally NEVER happen.");

        return null;
    }

    /// <summary>
    /// Shorthand for Get, for use by subclasses. Every access repeats the whole lookup.
    /// </summary>
    protected static T instance {
        get {
            return Get();
        }
    }

    /// <summary>
    /// Only reorders instances already in the list. An unlisted object is left out rather than
    /// inserted.
    /// </summary>
    public void SendSingletonToFront() {
        if (instances.Contains(this as T)) {
            instances.Remove(this as T);
            instances.Insert(0, this as T);
        }
    }
    public void SendSingletonToBack() {
        if (instances.Contains(this as T)) {
            instances.Remove(this as T);
            instances.Add(this as T);
        }
    }

    /// <summary>
    /// Runs the subclass teardown first, then drops this object from the shared list.
    /// </summary>
    void OnDestroy() {
        OnDestroying();
        instances.Remove(this as T);
    }
}
