/*
 * Debug helper that puts a random string from the list into this object's Text. It runs when R is
 * released, on enable if onEnable is set, or on Pop if onPop is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugRandomText : MonoBehaviour
{
    public List<string> texts = new List<string>();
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
        GetComponent<Text>().text = texts.GetRandom();
    }
}
