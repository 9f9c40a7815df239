/*
 * Sets the transform's local scale to one of three stored vectors for each mode. The Write methods
 * copy the current local scale into a slot, and the Load methods apply a slot immediately, the
 * same way the rendering hooks do for each mode.
 */
using UnityEngine;

public class CytarixScaleElement : CytarixBaseElement
{
    /// <summary>
    /// Vector3 fields default to zero, so applying a mode whose slot was never written shrinks the
    /// object to nothing.
    /// </summary>
    public Vector3 normalScale;
    public Vector3 highlightScale;
    public Vector3 shadowScale;

    [Buttons("Write Normal", nameof(WriteNormal), "Write Highlight", nameof(WriteHighlight), "Write Shadow", nameof(WriteShadow))]
    public Nothing writeBtns;

    [Buttons("Load Normal", nameof(LoadNormal), "Load Highlight", nameof(LoadHighlight), "Load Shadow", nameof(LoadShadow))]
    public Nothing loadBtns;

    public void WriteNormal()
    {
        normalScale = transform.localScale;
    }

    public void WriteHighlight()
    {
        highlightScale = transform.localScale;
    }

    public void WriteShadow()
    {
        shadowScale = transform.localScale;
    }

    public void LoadNormal()
    {
        transform.localScale = normalScale;
    }

    public void LoadHighlight()
    {
        transform.localScale = highlightScale;
    }

    public void LoadShadow()
    {
        transform.localScale = shadowScale;
    }

    public override void OnDestroying()
    {
    }

    public override void OnHighlightRendering()
    {
        transform.localScale = highlightScale;
    }

    public override void OnInitialize()
    {
    }

    public override void OnNormalRendering()
    {
        transform.localScale = normalScale;
    }

    public override void OnShadowRendering()
    {
        transform.localScale = shadowScale;
    }

}
