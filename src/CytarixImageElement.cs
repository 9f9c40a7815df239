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
    }

    /// <summary>
    /// Setup has no body, so imageComponent is never assigned here and must be set elsewhere before
    /// rendering.
    /// </summary>
    public override void OnInitialize()
    {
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
