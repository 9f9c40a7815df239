/*
 * Switches a UI Image's sprite between three stored sprites for each mode; the Image is looked up
 * on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class CytarixImageElement : CytarixBaseElement
{
    [HideInInspector]
    public Image imageComponent;

    public bool automaticSetup = true;
    public Sprite normalSprite;
    public Sprite highlightSprite;
    public Sprite shadowSprite;

    [Buttons("Setup", nameof(Setup))]
    public Nothing setup;


    public void Setup()
    {
        imageComponent = GetComponent<Image>();
    }

    public override void OnInitialize()
    {
        // With automaticSetup off, initialization leaves imageComponent as it is, so it must be
        // assigned through Setup or by other means before any mode is applied.
        if (!automaticSetup)
        {
            return;
        }
        Setup();
    }

    public override void OnDestroying()
    {
    }

    public override void OnHighlightRendering()
    {
        imageComponent.sprite = highlightSprite;
    }

    public override void OnNormalRendering()
    {
        imageComponent.sprite = normalSprite;
    }

    public override void OnShadowRendering()
    {
        imageComponent.sprite = shadowSprite;
    }
}
