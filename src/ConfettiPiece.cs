/*
 * Animates one confetti piece over its duration. It moves out along its direction, falls, and
 * scales and fades by curves sampled at the elapsed fraction. Setup resets the timer, and once
 * time reaches duration the piece returns itself to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfettiPiece : MonoBehaviour
{
    [Header("Settings")]
    public AnimationCurve shootCurve;
    public AnimationCurve sizeCurve;
    public AnimationCurve alphaCurve;
    public AnimationCurve dropCurve;

    public Vector3 direction;
    public float size;
    public float shootDistance;
    public float dropDistance;
    public float duration;

    [Header("State")]
    public float time;

    [Header("References")]
    public RectTransform transform;
    public Image image;

    public void Setup(Vector3 direction, float shootDistance, float dropDistance, float size, float duration, Color color)
    {
        this.direction = direction;
        this.shootDistance = shootDistance;
        this.dropDistance = dropDistance;
        this.size = size;
        this.duration = duration;

        this.image.color = color;

        this.time = 0f;
    }

    void HandleDisplay(float percent)
    {
        percent = percent.clamp();

        image.color = image.color.seta(alphaCurve.Evaluate(percent));
        transform.localScale = Vector3.one * size * this.sizeCurve.Evaluate(percent);
        // Position is an outward offset plus a downward one; at percent 1 with both curves at 1,
        // shootDistance 100 and dropDistance 50 place the piece at direction*100 + (0,-50,0).
        transform.localPosition = direction * shootDistance * shootCurve.Evaluate(percent) + Vector3.down * dropDistance * dropCurve.Evaluate(percent);
    }

    void Update()
    {
        if (time < duration)
        {
            if (duration == 0f)
            {
                return;
            }

            time += Time.deltaTime;

            HandleDisplay(time / duration);
        }
        else
        {
            Pool.put(this);
        }
    }
}
