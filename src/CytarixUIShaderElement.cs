/*
 * Keeps three colours for a UI Image's _ColorBlend material property and applies the matching one
 * when the base element calls its normal, highlight or shadow rendering hook. The inspector
 * buttons copy the material's current colour into a slot (Write) or push a slot back onto the
 * material (Load), so colours can be tuned by eye.
 */
using UnityEngine;
using UnityEngine.UI;

public class CytarixUIShaderElement : CytarixBaseElement 
{ 
    [HideInInspector] public Image image; 
    public Color normalColor; 
    public Color highlightColor; 
    public Color shadowColor;

    [Buttons("Write Normal", "WriteNormal", "Write Highlight", "WriteHighlight", "Write Shadow", "WriteShadow")] 
    public Nothing writeBtns;

    [Buttons("Load Normal", "LoadNormal", "Load Highlight", "LoadHighlight", "Load Shadow", "LoadShadow")] 
    public Nothing loadBtns; 

    public void WriteNormal() { 
        normalColor = image.material.GetColor("_ColorBlend"); 
    } 

    public void WriteHighlight() { 
        highlightColor = image.material.GetColor("_ColorBlend"); 
    } 

    public void WriteShadow() { 
        shadowColor = image.material.GetColor("_ColorBlend"); 
    } 

    public void LoadNormal() { 
        image.material.SetColor("_ColorBlend", normalColor); 
    } 

    public void LoadHighlight() { 
        image.material.SetColor("_ColorBlend", highlightColor); 
    } 

    public void LoadShadow() { 
        image.material.SetColor("_ColorBlend", shadowColor); 
    } 

    /// <summary>
    /// The material copy made in Awake goes with the element; outside play mode it is left alone.
    /// </summary>
    public override void OnDestroying() { 
        if (Application.isPlaying) Destroy(image.material); 
    } 

    public override void OnHighlightRendering() { 
        image.material.SetColor("_ColorBlend", highlightColor); 
    } 
    
    public override void Awake() {
        // Swaps in a copy of the material so SetColor changes only this image; image must already
        // be set here, and OnDestroying frees the copy in play mode.
        image.material = Instantiate(image.material); 
    } 

    public override void OnInitialize() { 
        image = GetComponent<Image>(); 
    } 

    public override void OnNormalRendering() { 
        image.material.SetColor("_ColorBlend", normalColor); 
    } 

    public override void OnShadowRendering() { 
        image.material.SetColor("_ColorBlend", shadowColor); 
    } 
}
