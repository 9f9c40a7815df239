/*
 * Detects a shake of the first finger by counting direction flips: recent absolute angle changes
 * are kept in a window of directionFlipStackSize, and each time their sum exceeds
 * directionFlipAngleThreshold one flip is counted and the window starts over.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShakeDetector : ITouchDetector
{
	public GestureResult result;
	public GestureSettings settings;

	/// <summary>
	/// Reset by Setup, so a reused detector counts only the flips of its new gesture.
	/// </summary>
	private int directionChanges;
    private List<float> angleChanges = new List<float>();

	public void SetSettings(GestureSettings settings){
		this.settings = settings;
	}

	public GestureResult Setup(List<FingerMetrics> metrics){
        angleChanges.Clear();
        directionChanges = 0;
        result = new GestureResult (GestureType.SHAKE, metrics);
		return result;
	}

	public bool Invariant(){
		int min_flips = settings.minAngleFlips;

		// Needs strictly more flips than minAngleFlips and travel above the threshold times that
		// count: with minAngleFlips 3, four flips and over three thresholds of distance.
		return result.GetDistanceTraveled() > settings.distanceThreshold * min_flips && 
			directionChanges > min_flips;
	}

	public void OnTouchStart(){
		
	}
	
	public void OnTouchChange(){
		if(result.IsCanceled()) return;

		// angleChange is only updated on large enough moves, so between such moves each call adds
		// the previous value again.
		angleChanges.Add(Mathf.Abs(result.metrics[0].angleChange));
        if (angleChanges.Count > settings.directionFlipStackSize) {
            angleChanges.RemoveAt(0);
        }
        float sum = 0;
        foreach(float angle in angleChanges) {
            sum += angle;
        }
        if (sum > settings.directionFlipAngleThreshold) {
            directionChanges++;
            angleChanges.Clear();
        }

		if (!result.IsActive() && Invariant()){
			result.SetActive ();
		}

		if (result.IsActive()) {
			result.magnitude = (result.metrics[0].size);
			result.vector1 = result.GetLastPosition(0);
		}
	}
	
	public void OnTouchEnd(){
		// If we are still active, we didn't have any missing features
		if (result.IsActive() && Invariant()) {
			result.SetFinished();
		} else {
			result.SetCanceled();
		}
	}
}
