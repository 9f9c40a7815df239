/*
 * Spawns a burst of pooled confetti pieces under this object. Each piece gets a random direction
 * and a random distance, drop, size, duration and color from the configured ranges. Enabling the
 * object fires a burst when onEnable is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfettiExplosion : MonoBehaviour
{
    [Header("References")]
    public ConfettiPiece original;

    [Header("Settings")]
    public bool onEnable = true;

    public int pieces;

    public float minShootDistance;
    public float maxShootDistance;

    public float minDropDistance;
    public float maxDropDistance;

    public float minSize;
    public float maxSize;

    public float minDuration;
    public float maxDuration;

    public Gradient colorRange;

    void OnEnable()
    {
        if (onEnable)
        {
            Explode();
        }
    }

    public void Explode()
    {
        Pool.putChildren(this);

        for(int i = 0; i < pieces; i++)
        {
            // Normalizing a random point inside the unit circle gives a unit direction in the XY
            // plane.
            Pool.get<ConfettiPiece>(this, original).Setup(Random.insideUnitCircle.normalized, 
                Randomg.Range(minShootDistance, maxShootDistance), 
                Randomg.Range(minDropDistance, maxDropDistance), 
                Randomg.Range(minSize, maxSize), 
                Randomg.Range(minDuration, maxDuration), 
                colorRange.Evaluate(Randomg.Range01()));
        }
    }
}
