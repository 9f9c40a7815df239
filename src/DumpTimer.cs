/*
 * Destroys its GameObject after a lifetime chosen in Start as a random value between minLifetime
 * and maxLifetime, counted down by frame time in Update.
 */
using UnityEngine;

public class DumpTimer : MonoBehaviour 
{
    public float minLifetime = 10f;
    public float maxLifetime = 20f;
    float myLifetime;

    public void SetLifetime(float lt)
    {
        // Setting min and max to the same value makes the lifetime fixed.
        minLifetime = lt;
        maxLifetime = lt;
    }

    public void SetLifetime(float min, float max)
    {
        minLifetime = min;
        maxLifetime = max;
    }

    // give us a time to die
    void Start()
    {
        // The range is read in Start, so SetLifetime calls made right after AddComponent are
        // applied before the lifetime is fixed.
        myLifetime = Random.Range(minLifetime, maxLifetime);
    }

    // and do it, already!
    void Update()
    {
        myLifetime -= Time.deltaTime;
        // Once the remaining time goes negative, the object is destroyed.
        if(myLifetime < 0)
        {
            Destroy(gameObject);
        }
    }
}
