using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Initializes every listed singleton once in Awake, before their own OnEnable would.
/// </summary>
public class SingletonManager : MonoBehaviour {
    static List<SingletonManager> managers = new List<SingletonManager>();

    public int singletonsFound;

    public bool initializedAllSingletons;

    public List<InternalSingletonBaseMethodsBehaviour> singletons = new List<InternalSingletonBaseMethodsBehaviour>();

    void InitializeAllSingletons() {
        if (initializedAllSingletons) return;
        initializedAllSingletons = true;
        
        // Unity's == treats destroyed objects as null, so entries whose object was destroyed are
        // dropped too.
        singletons.RemoveAll(item => item == null); //What? This list can somehow contain null objects..?
        foreach (var singleton in singletons) {
            singleton.Initialize();
        }
    }

    void Awake() {
        managers.Add(this);
        InitializeAllSingletons();
    }

    /// <summary>
    /// Initializes each live manager's singletons before handing out those of type T.
    /// </summary>
    public static void FindAndAdd<T>(List<T> toFill) where T : MonoBehaviour {
        foreach (var manager in managers) {
            manager.InitializeAllSingletons();
            //This is put here to give another opportunity of connecting to singleton requests before said singletons are asked for.

            foreach (var singleton in manager.singletons)
                if (singleton is T)
                    toFill.AddUnique(singleton as T);
        }
    }

    void OnDestroy() {
        // Unregisters so FindAndAdd stops reading this manager.
        managers.Remove(this);
        singletons.Clear();
    }
}
