/*
 * Static helper for keeping spawned or discarded objects under one shared parent. Awake stores
 * this component's transform in mTransform, and every overload without an explicit parent uses it,
 * so a Dump object must have awakened before them. "me" moves existing objects under that parent,
 * "spawn" instantiates copies, and overloads with a lifetime add a DumpTimer that later destroys
 * the object. "empty" destroys every child under the dump.
 */
using UnityEngine;

public class Dump : MonoBehaviour
{
    // make this AWAKE, so it's ready for stuff.
    void Awake()
    {
        mTransform = transform;
    }

    // target holder
    static Transform mTransform { get; set; }

    // move something to the dump
    public static void me(Transform t)
    {
        t.SetParent(mTransform);
    }

    public static void me(GameObject go)
    {
        me(go.transform);
    }

    public static void me(MonoBehaviour mb)
    {
        me(mb.transform);
    }

    public static void me(Transform t, float lifeTime)
    {
        // The object is reparented first, then it gets a DumpTimer with a fixed lifetime.
        me(t);
        setLifeTime(t.gameObject, lifeTime);
    }

    public static void me(GameObject go, float lifeTime)
    {
        me(go.transform, lifeTime);
    }

    public static void me(MonoBehaviour mb, float lifeTime)
    {
        me(mb.transform, lifeTime);
    }

    public static void me(Transform t, float minLifeTime, float maxLifeTime)
    {
        // The same as above, but DumpTimer picks a random lifetime between the two bounds.
        me(t);
        setLifeTime(t.gameObject, minLifeTime, maxLifeTime);
    }

    public static void me(GameObject go, float minLifeTime, float maxLifeTime)
    {
        me(go.transform, minLifeTime, maxLifeTime);
    }

    public static void me(MonoBehaviour mb, float minLifeTime, float maxLifeTime)
    {
        me(mb.transform, minLifeTime, maxLifeTime);
    }

    private static void setLifeTime(GameObject go, float lifeTime)
    {
        DumpTimer dt = go.AddComponent<DumpTimer>();
        dt.SetLifetime(lifeTime);
    }

    private static void setLifeTime(GameObject go, float minLifeTime, float maxLifeTime)
    {
        DumpTimer dt = go.AddComponent<DumpTimer>();
        dt.SetLifetime(minLifeTime, maxLifeTime);
    }

    // spawn is an equivalent for instantiate, but in a dump
    // spawn more stuff
    public static GameObject spawn(Transform parent, GameObject t, Vector3 position, Quaternion rotation, Vector3 scale)
    {
        GameObject blast;
        // The full spawn: the clone is parented, its rotation is set in world space, and its
        // position and scale are set in local space relative to the parent.
        blast = (GameObject)GameObject.Instantiate(t);
        blast.transform.parent = parent;
        blast.transform.rotation = rotation;
        blast.transform.localPosition = position;
        blast.transform.localScale = scale;



        return blast;
    }

    public static GameObject spawn(Transform parent, GameObject t, float lifeTime)
    {
        // The template's world position is given here as the clone's local position, so with a
        // template at (1,2,0) the clone sits at (1,2,0) relative to parent.
        GameObject blast = spawn(parent, t, t.transform.position, t.transform.rotation, t.transform.localScale);
        setLifeTime(blast, lifeTime);
        return blast;
    }

    public static GameObject spawn(Transform parent, GameObject t)
    {
        return spawn(parent, t, t.transform.position, t.transform.rotation, t.transform.localScale);
    }

    public static GameObject spawn(GameObject t)
    {
        return spawn(mTransform, t);
    }

    public static GameObject spawn(GameObject t, float lifeTime)
    {
        return spawn(mTransform, t, lifeTime);
    }

    public static GameObject spawn(Transform parent, GameObject t, Vector3 position, float lifeTime)
    {
        GameObject blast = spawn(parent, t, position, t.transform.rotation, t.transform.localScale);
        setLifeTime(blast, lifeTime);
        return blast;
    }

    public static GameObject spawn(Transform parent, GameObject t, Vector3 position)
    {
        return spawn(parent, t, position, t.transform.rotation, t.transform.localScale);
    }

    public static GameObject spawn(GameObject t, Vector3 position)
    {
        return spawn(mTransform, t, position);
    }

    public static GameObject spawn(GameObject t, Vector3 position, float lifeTime)
    {
        return spawn(mTransform, t, position, lifeTime);
    }

    public static GameObject spawn(Transform parent, GameObject t, Vector3 position, Vector3 scale, float lifeTime)
    {
        GameObject blast = spawn(parent, t, position, t.transform.rotation, scale);
        setLifeTime(blast, lifeTime);
        return blast;
    }

    public static GameObject spawn(Transform parent, GameObject t, Vector3 position, Vector3 scale)
    {
        return spawn(parent, t, position, t.transform.rotation, scale);
    }

    public static GameObject spawn(GameObject t, Vector3 position, Vector3 scale)
    {
        return spawn(mTransform, t, position, scale);
    }

    public static GameObject spawn(GameObject t, Vector3 position, Vector3 scale, float lifeTime)
    {
        return spawn(mTransform, t, position, scale, lifeTime);
    }

    // clear out the dump
    public static void empty()
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same during the
        // loop and every child gets visited.
        for (int i = 0; i < mTransform.childCount; i++)
        {
            Destroy(mTransform.GetChild(i).gameObject);
        }
    }
}
