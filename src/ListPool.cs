/*
 * Recycles lists and other objects through static per-type stacks, each guarded by a lock.
 * ListPool's element Put clears each list before stacking it, so Get returns an empty list, or one
 * holding only the copied items. ObjectPool stores items unchanged, except that its collection Put
 * first runs a caller-supplied clear delegate. ObjectPool can also be given a filler that restocks
 * the pool in batches when it runs dry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;

public class ListPool<T> {
    /// <summary>
    /// One stack exists per closed type, so ListPool&lt;int&gt; and ListPool&lt;string&gt; never
    /// share lists.
    /// </summary>
    static Stack<List<T>> pool = new Stack<List<T>>();
    
    public static List<T> Get() {
        lock(pool) {
            if (pool.Count > 0) {
                return pool.Pop();
            }
        }
        return new List<T>();
    }
    /// <summary>
    /// A reused list arrives empty because Put cleared it, so after AddRange it holds exactly
    /// copyFrom's items.
    /// </summary>
    public static List<T> Get(List<T> copyFrom) {
        lock(pool) {
            if (pool.Count > 0) {
                List<T> result = pool.Pop();
                result.AddRange(copyFrom);
                return result;
            }
        }
        return new List<T>(copyFrom);
    }

    /// <summary>
    /// The old list is cleared and pooled before the new one is drawn, so the result may be the
    /// very same instance.
    /// </summary>
    public static void ReplaceCopy(ref List<T> variable, List<T> copyFrom) {
        Put(ref variable);
        variable = ListPool<T>.Get(copyFrom);
    }

    public static void Replace(ref List<T> variable) {
        Put(ref variable);
        variable = ListPool<T>.Get();
    }

    /// <summary>
    /// Setting the caller's variable to null keeps it from holding on to a list the pool may hand
    /// out again.
    /// </summary>
    public static void Put(ref List<T> list) {
        ListPool<T>.Put(list);
        list = null;
    }

    public static void Put(List<List<T>> listOfLists) {
        foreach (List<T> list in listOfLists) {
            Put(list);
        }
        listOfLists.Clear();
    }

    public static void Put(List<T> list) {
        lock(pool) {
            if (list == null) {
                return;
            }
            list.Clear();
            pool.SyncPush(list);
        }
    }
}

// General purpose object pool.
public static class ObjectPool<T> {
    /// <summary>
    /// The number of objects requested from the filler each time Get finds the pool empty.
    /// </summary>
    public const int FILL_RATE = 64;

    static Stack<T> pool = new Stack<T>();
    /// <summary>
    /// One filler per type; a later SetPoolFiller call replaces the earlier one. It is expected to
    /// Put items into this pool.
    /// </summary>
    static Action<int> filler = null;

    public static void SetPoolFiller(Action<int> createBunchOfObjects) {
        filler = createBunchOfObjects;
    }

    /// <summary>
    /// The filler runs without the lock; the item is taken under it. With a filler set, the pool is
    /// refilled in a batch of FILL_RATE and one item is taken; otherwise a new one is made through
    /// its parameterless constructor.
    /// </summary>
    static T Create() {
        if (filler != null) {
            filler(FILL_RATE);
            lock (pool) {
                if (pool.Count > 0) {
                    return pool.Pop();
                }
            }
        }
        // Without a filler, or if the filler added nothing, T needs a parameterless constructor.
        return Activator.CreateInstance<T>();
    }

    public static T Get() { 
        lock (pool) {
            if (pool.Count > 0) {
                return pool.Pop();
            }
        }
        return Create();
    }

    /// <summary>
    /// The ref overload also resets the caller's variable to default.
    /// </summary>
    public static void Put(ref T item) {
        Put(item);
        item = default(T);
    }

    public static void Put(T item) {
        lock(pool) {
            if (item == null) {
                return;
            }
            pool.Push(item);
        }
    }

    /// <summary>
    /// Null entries are skipped and never passed to the delegate; the collection is emptied
    /// afterwards.
    /// </summary>
    public static void Put(ICollection<T> items, Action<T> clearDelegate) {
        lock(pool) {
            foreach (T item in items) {
                if (item != null) {
                    clearDelegate(item);
                    pool.Push(item);
                }
            }
            items.Clear();
        }
    }
}
