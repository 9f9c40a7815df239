/*
 * Outcome of a gesture detector. It starts in the DETECTING state and holds the FingerMetrics of
 * the fingers involved, plus numeric outputs whose meaning depends on the detector that fills
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GestureResult : InteractionResult
{
    public List<FingerMetrics> metrics;
    public GestureType type;
    
    public float magnitude;
    public float rotation;
    public float scaling;
    public Vector2 vector1;
    public Vector2 vector2;

    public GestureResult(GestureType type, FingerMetrics metrics) : base(InteractionResult.State.DETECTING)
    {
        this.type = type;
        this.metrics = new List<FingerMetrics>();
        this.metrics.Add(metrics);
    }

    public GestureResult(GestureType type, List<FingerMetrics> metrics) : base(InteractionResult.State.DETECTING)
    {
        this.type = type;
        // Stores the given list reference itself, so later changes to that list show here.
        this.metrics = metrics;
    }

    public Vector2 GetLastPosition(int index = 0)
    {
        return metrics[index].history.last();
    }


    public Vector2 GetFirstPosition(int index = 0)
    {
        return metrics[index].history[0];
    }

    public float GetDistanceTraveled()
    {
        float sum = 0;
        foreach (FingerMetrics f in metrics)
        {
            sum += f.distanceTraveled;
        }
        return sum;
    }

    /// <summary>
    /// Spans from the latest start to the latest end across fingers; starts 1.0 and 1.5 with ends
    /// 3.0 and 2.0 give 3.0 - 1.5 = 1.5, and no fingers give 0.
    /// </summary>
    public float GetDuration()
    {
        float start = 0;
        float end = 0;
        foreach (FingerMetrics f in metrics)
        {
            start = Math.Max(start, f.startTime);
            end = Math.Max(end,f.endTime);
        }
        return end - start;
    }
}
