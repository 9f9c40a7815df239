/*
 * Randomizes the look of a line drawn by GO2GO_Line. Mutate picks a new thickness and alpha from
 * Randomg.Symmetrical around the configured means, and a random sprite from spriteOptions.
 * Reinitialize fetches both components from this object and takes the current thickness as the
 * mean.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BeamerLightMutator : MonoBehaviour
{
    public float thicknessMean = 1f;
    public float thicknessAmplitude;
    public float alphaMean = 1f;
    public float alphaAmplitude;
    public List<Sprite> spriteOptions = new List<Sprite>();

    [Header("References")]
    public GO2GO_Line lineScript;
    public Image image;

    public void Mutate()
    {
        lineScript.thickness = Randomg.Symmetrical(thicknessMean, thicknessAmplitude);
        image.sprite = spriteOptions.GetRandom();
        image.color = image.color.seta(Randomg.Symmetrical(alphaMean, alphaAmplitude));
    }

    public void Reinitialize()
    {
        image = GetComponent<Image>();
        lineScript = GetComponent<GO2GO_Line>();
        thicknessMean = lineScript.thickness;
    }

    #region Editor

    /// <summary>
    /// These fields only carry the Buttons attributes that name Mutate and Reinitialize.
    /// </summary>
    [Buttons("Mutate", "Mutate")]
    public Nothing mutateBtn;
    
    [Buttons("Reinitialize", "Reinitialize")]
    public Nothing loadBtn;

    #endregion
}
