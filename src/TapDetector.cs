/*
 * Treats every touch as a tap from the start and cancels it as soon as it lasts maxTapDuration or
 * longer or travels distanceThreshold or more; magnitude is 1 on success and 0 on cancel.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapDetector : ITouchDetector
{
    public GestureResult result;
    public GestureSettings settings;

    public void SetSettings(GestureSettings settings)
    {
        this.settings = settings;
    }

    public GestureResult Setup(List<FingerMetrics> metrics)
    {
        result = new GestureResult(GestureType.TAP, metrics);
        return result;
    }

    public bool Invariant()
    {
		return result.GetDuration() < settings.maxTapDuration && result.GetDistanceTraveled() < settings.distanceThreshold;
    }

    public void OnTouchStart()
    {
        result.SetActive();
    }

    public void OnTouchChange()
    {
        if (result.HasEnded()) return;

        // Checked on each change, so a long press fails before release.
        if (!Invariant())
        {
            result.magnitude = 0;
            result.SetCanceled();
        }
    }

    public void OnTouchEnd()
    {
		// An already ended result is left as it is.
		if (result.HasEnded ())
			return;

		if (Invariant())
        {
            result.magnitude = 1;
            result.SetFinished();
		}
        else
        {
            result.magnitude = 0;
            result.SetCanceled();
        }
    }
}
