/*
 * Shows one of three groups of GameObjects for each mode and hides the others. Each Write method
 * records the currently active children into one group's list. Each Load method applies that group
 * through the same hook the manager calls. A group is arranged by hand, captured, and later
 * replayed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CytarixObjectSwitchElement : CytarixBaseElement
{
    public List<GameObject> normalObjects;
    public List<GameObject> highlightObjects;
    public List<GameObject> shadowObjects;

    [Buttons("Write Normal", nameof(WriteNormal), "Write Highlight", nameof(WriteHighlight), "Write Shadow", nameof(WriteShadow))]
    public Nothing writeBtns;

    [Buttons("Load Normal", nameof(LoadNormal), "Load Highlight", nameof(LoadHighlight), "Load Shadow", nameof(LoadShadow))]
    public Nothing loadBtns;

    public void WriteNormal()
    {
        // Only direct children are visited, and matches are appended to whatever the list already
        // holds. Writing twice adds each active child again, and inactive children that are
        // already listed stay in the list.
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf){
                normalObjects.Add(child.gameObject);
            }
        }
    }

    public void WriteHighlight()
    {
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                highlightObjects.Add(child.gameObject);
            }
        }
    }

    public void WriteShadow()
    {
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                shadowObjects.Add(child.gameObject);
            }
        }
    }

    public void LoadNormal()
    {
        OnNormalRendering();
    }

    public void LoadHighlight()
    {
        OnHighlightRendering();
    }

    public void LoadShadow()
    {
        OnShadowRendering();
    }

    public override void OnDestroying()
    {
    }

    public override void OnHighlightRendering()
    {

        // The other groups are switched off before this group is switched on, so an object listed
        // in several groups ends up active. For example, an object listed in both the normal and
        // highlight groups stays visible in highlight mode.
        foreach (GameObject normalObject in normalObjects)
        {
            normalObject.SetActive(false);
        }
        foreach (GameObject shadowObject in shadowObjects)
        {
            shadowObject.SetActive(false);
        }
        foreach (GameObject highlightObject in highlightObjects)
        {
            highlightObject.SetActive(true);
        }
    }

    public override void OnInitialize()
    {
    }

    public override void OnNormalRendering()
    {

        foreach (GameObject highlightObject in highlightObjects)
        {
            highlightObject.SetActive(false);
        }
        foreach (GameObject shadowObject in shadowObjects)
        {
            shadowObject.SetActive(false);
        }
        foreach (GameObject normalObject in normalObjects)
        {
            normalObject.SetActive(true);
        }
    }

    public override void OnShadowRendering()
    {

        foreach (GameObject normalObject in normalObjects)
        {
            normalObject.SetActive(false);
        }
        foreach (GameObject highlightObject in highlightObjects)
        {
            highlightObject.SetActive(false);
        }
        foreach (GameObject shadowObject in shadowObjects)
        {
            shadowObject.SetActive(true);
        }
    }
}
