/*
 * Plays a one-shot flash on either a sprite or a UI image. Over duration seconds, alpha and scale
 * follow their easing curves, and the object then returns to the pool. OnEnable resets the clock,
 * and Initialize sets the colour and the start and end scales.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.UI;

public class FlashScript : MonoBehaviour {
    public float duration = .4f;
    public float size = 6.0f;
    public float scalar = 2.0f;
    Vector3 fromScale = Vector3.one;
    Vector3 toScale = Vector3.one * 2.0f;

    public SpriteRenderer spriteRenderer;
    public Image image;
    public AnimationCurve alphaEasing;
    public AnimationCurve sizeEasing;

    public Color color;

    float time;

    void SetColor(Color c) {
        if (spriteRenderer != null) {
            spriteRenderer.color = c;
        }
        else {
            image.color = c;
        }
    }

    public void Initialize(Color color, float size) {
        // This applies the fromScale left over from the previous use, before the new one is
        // computed; the new scale takes effect on the first Update.
        transform.localScale = fromScale;
        fromScale = this.size * size * Vector3.one;
        toScale = fromScale * scalar;
        this.color = color;
        SetColor(color);
    }
    
    void OnEnable() {
        time = 0;
    }

    void Update() {
        time += Time.deltaTime;
        time = Mathf.Clamp(time, 0.0f, duration);

        float percent = Mathf.Clamp01(time / duration);
        float alphat = alphaEasing.Evaluate(percent);
        float sizet = sizeEasing.Evaluate(percent);
        
        SetColor(color.seta(alphat));
        // The curve value blends linearly: 0 gives fromScale and 1 gives toScale.
        transform.localScale = toScale * sizet + fromScale * (1 - sizet);

        // The clamp above makes time exactly equal to duration on the final frame, so this exact
        // comparison does fire.
        if (time == duration) {
            Pool.put(gameObject);
        }
    }
}
