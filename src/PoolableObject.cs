/*
 * Marks an instance created by Pool. It stores the original the instance was cloned from, which
 * Pool uses as that instance's key.
 */
using UnityEngine;

public class PoolableObject : MonoBehaviour {
    public GameObject parent;
}
