/*
 * Debug helper that sets each listed GameObject active or inactive at random using
 * Randomg.Boolean. It runs when R is released, on enable if onEnable is set, and on Pop if onPop
 * is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugRandomEnabler : MonoBehaviour
{
    public List<GameObject> gameObjects = new List<GameObject>();
    public bool onEnable;
    public bool onPop;

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.R))
        {
            DoRandom();
        }
    }

    void OnEnable()
    {
        if (onEnable)
        {
            DoRandom();
        }
    }

    void Pop()
    {
        if (onPop)
        {
            DoRandom();
        }
    }

    void DoRandom()
    {
        foreach (GameObject go in gameObjects)
        {
            go.SetActive(Randomg.Boolean());
        }
    }
}
