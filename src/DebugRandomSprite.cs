/*
 * Debug helper that puts a random sprite from the list into this object's Image. It runs when R is
 * released, on enable if onEnable is set, or on Pop if onPop is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DebugRandomSprite : MonoBehaviour
{
    public List<Sprite> sprites = new List<Sprite>();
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
        GetComponent<Image>().sprite = sprites.GetRandom();
    }
}
