/*
 * Counts down the particle system's main duration and then returns the object to the pool;
 * Initialize restarts the countdown on each reuse.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;

[RequireComponent(typeof(PoolableObject))]
public class ConfettiScript : MonoBehaviour {

    float todo;

    public void Initialize() {
        todo = GetComponent<ParticleSystem>().main.duration;
    }

    void Update() {
        todo -= Time.deltaTime;
        if (todo <= 0) {
            Pool.put(gameObject);
        }
    }
}
