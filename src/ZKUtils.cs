using UnityEngine;
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class ZKUtils : MonoBehaviour
{

    /// <summary>
    /// If the object is null, try to initialize it via FindObjectOfType().
    /// Does not serve much purpose outside Awake().
    /// </summary>
    public static T FindObjectIfNull<T>(T obj) where T : MonoBehaviour
    {
        // Unity's null check also treats a destroyed object as null, so a destroyed reference is
        // replaced too.
        return (obj != null) ? obj : FindObjectOfType<T>();
    }

    /// <summary>
    /// Given a list of integer weights, repeatable random a random index from the list with the given seed.
    /// </summary>
    public static int GetRandomWeightedIndex(List<int> weights, int seed)
    {
        // Initialize our random number generator with the seed.
        UnityEngine.Random.InitState(seed);

        // First, sum our weights.
        int sum = 0;
        foreach (int weight in weights)
            sum += weight;

        // Generate a random value in the range: 0 <= rand < sum
        // Walk our array until our value becomes negative. Return that index.
        int randValue = UnityEngine.Random.Range(0, sum);
        // With weights {2, 3, 5} the sum is 10. A draw of 4 goes 4-2=2, then 2-3=-1, so index 1 is
        // returned.
        for (int i = 0; i < weights.Count; ++i)
        {
            randValue -= weights[i];
            if (randValue < 0)
                return i;
        }

        // Return the last index if we don't land on one.
        return weights.Count - 1;
    }
}
