/*
 * Sets the attached camera's background color to one of three inspector colors for each mode. The
 * camera is fetched in OnInitialize and, because it is a public field, it is serialized with the
 * component.
 */
using UnityEngine;

public class CytarixCameraElement : CytarixBaseElement
{
    [HideInInspector]
    public Camera camera;

    public Color normalBackgroundColor;
    public Color highlightBackgroundColor;
    public Color shadowBackgroundColor;

    public override void OnDestroying()
    {
    }

    public override void OnHighlightRendering()
    {
        camera.backgroundColor = highlightBackgroundColor;
    }

    public override void OnInitialize()
    {
        camera = GetComponent<Camera>();
    }

    public override void OnNormalRendering()
    {
        camera.backgroundColor = normalBackgroundColor;
    }

    public override void OnShadowRendering()
    {
        camera.backgroundColor = shadowBackgroundColor;
    }

}
