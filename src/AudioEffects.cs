/*
 * Eases the global listener volume and a low-pass filter's cutoff toward target values each frame.
 * FadeOut, SetLowPass and DisableLowPass only set targets, and Update moves the current values
 * toward them.
 */
using UnityEngine;

public class AudioEffects : SingletonBehaviour<AudioEffects>
{
    [Header("General Settings")]
    

    [Header("Audio Listener")]
    public AnimationCurve volumeEffectModifier;

    [ReadOnly]
    public float volumeCurrent = 1f;
    public float volumeTarget = 1f;
    public float volumeConvergeSpeed = 2f;



    [Header("Low Pass Filter")]
    public AudioLowPassFilter lowPass;

    public AnimationCurve lowPassEffectModifier;

    /// <summary>
    /// A target of 1 means no filtering; Update turns the filter off once the current value is
    /// about 1.
    /// </summary>
    public float lowPassTarget = 1f;

    [ReadOnly]
    public float lowPassCurrent = 1f;
    public float lowPassMax = 22000f;
    public float lowPassMin = 0f;

    public float lowPassConvergeSpeed = 5f;


    protected override void OnDestroying()
    {

    }

    protected override void OnEnabling()
    {

    }

    protected override void OnInitialize()
    {
        volumeCurrent = volumeTarget;
        AudioListener.volume = volumeTarget;
    }

    public void FadeOut()
    {
        volumeTarget = 0f;
    }

    public void SetLowPass(float lowPass)
    {
        this.lowPassTarget = lowPass;
    }

    public void DisableLowPass()
    {
        this.lowPassTarget = 1f;
    }

    void Update()
    {
        lowPassCurrent += (lowPassTarget - lowPassCurrent) * Timeg.safeDelta(lowPassConvergeSpeed);
        // The curve maps the eased value to a fraction of lowPassMax, and lowPassMin is then
        // added; if the curve returns 0.5, the defaults give 0.5 * 22000 + 0 = 11000 Hz.
        lowPass.cutoffFrequency = lowPassEffectModifier.Evaluate(lowPassCurrent) * (lowPassMax) + lowPassMin;
        lowPass.enabled = !lowPassCurrent.isApproximately(1f);

        volumeCurrent += (volumeTarget - volumeCurrent) * Timeg.safeDelta(volumeConvergeSpeed);
        AudioListener.volume = volumeCurrent;
    }

}
