/*
 * Switches a UI Image's color between three stored colors for each mode. The Write methods capture
 * the image's current color into one slot, and the Load methods apply a slot directly, so each
 * look can be set up by hand without changing the manager's mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class CytarixImageColorElement : CytarixBaseElement
{
    [HideInInspector]
    public Image image;

    public Color normalColor;
    public Color highlightColor;
    public Color shadowColor;

    [Buttons("Write Normal", nameof(WriteNormal), "Write Highlight", nameof(WriteHighlight), "Write Shadow", nameof(WriteShadow))]
    public Nothing writeBtns;
    
    [Buttons("Load Normal", nameof(LoadNormal), "Load Highlight", nameof(LoadHighlight), "Load Shadow", nameof(LoadShadow))]
    public Nothing loadBtns;


    public void WriteNormal()
    {
        normalColor = image.color;
    }

    public void WriteHighlight()
    {
        highlightColor = image.color;
    }

    public void WriteShadow()
    {
        shadowColor = image.color;
    }

    public void LoadNormal()
    {
        image.color = normalColor;
    }

    public void LoadHighlight()
    {
        image.color = highlightColor;
    }

    public void LoadShadow()
    {
        image.color = shadowColor;
    }

    public override void OnDestroying()
    {
    }

    public override void OnHighlightRendering()
    {
        image.color = highlightColor;
    }

    /// <summary>
    /// The Image found here is kept in a serialized field, so play mode relies on this having run
    /// in the editor.
    /// </summary>
    public override void OnInitialize()
    {
        image = GetComponent<Image>();
    }

    public override void OnNormalRendering()
    {
        image.color = normalColor;
    }

    public override void OnShadowRendering()
    {
        image.color = shadowColor;
    }

}
