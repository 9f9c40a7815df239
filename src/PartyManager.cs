/*
 * Singleton entry point for celebratory effects. FlashUI shows a full-screen image flash, and
 * Confetti spawns a pooled confetti particle object at a point. Confetti sizes each pooled copy
 * from the template's scale, shifts it by flashOffset, and restarts its countdown through
 * Initialize.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.UI;

public class PartyManager : SingletonBehaviour<PartyManager> {
    public FlashScript originalFlash;
    public FlashScript originalUIFlash;
    public Image uiFlashContainer;
    public ParticleSystem originalConfetti;

    public Vector3 flashOffset = Vector3.zero;
    
    #region internal

    protected override void OnInitialize() {}
    protected override void OnEnabling() {}
    protected override void OnDestroying() {}

    #endregion

    #region interface

    public static void FlashUI(Color color, float duration=0.25f) {
        instance.uiFlashContainer.color = color;
        instance.uiFlashContainer.gameObject.SetActive(true);
        instance.uiFlashContainer.SendMessage("Unpop");
        instance.uiFlashContainer.GetComponent<AlphaPopper2>().rvDuration = duration;
    }
    
    public static void Confetti(Vector3 position, float size=1.0f) {
        // The colourless overload forwards white.
        Confetti(position, Color.white, size);
    }
    public static void Confetti(Vector3 position, Color color, float size=1.0f) {
        GameObject confetti = Pool.get(instance.originalConfetti.gameObject);
        // Scale is recomputed from the template each time, so a reused pooled copy does not
        // compound earlier sizes.
        confetti.transform.localScale = instance.originalConfetti.transform.localScale * size;
        confetti.transform.position = position + instance.flashOffset;
        confetti.GetComponent<ConfettiScript>().Initialize();
        Dump.me(confetti);
    }
    #endregion
}
