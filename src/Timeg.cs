using System;
using UnityEngine;

public static class Timeg
{
    /// <summary>
    /// The share of the remaining distance to cover this frame when converging at speed (per
    /// second). It does not depend on the frame rate and stays below 1, so a step of
    /// (target - current) * safeDelta(speed) never overshoots. Speed 3 at 60 fps gives 0.049.
    /// </summary>
    public static float safeDelta(float speed)
    {
        return 1f - (float)Math.Exp(-speed * Time.deltaTime);
    }
}
