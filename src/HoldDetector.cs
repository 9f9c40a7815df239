/*
 * Reports a hold when a touch lasts longer than maxTapDuration while its travelled distance stays
 * under distanceThreshold, taking over where a tap fails on time.
 */
using UnityEngine;
using System.Collections.Generic;

public class HoldDetector : ITouchDetector
{
	public GestureResult result;
	public GestureSettings settings;
	
	public void SetSettings(GestureSettings settings){
		this.settings = settings;
	}

	public GestureResult Setup(List<FingerMetrics> metrics){
		result = new GestureResult (GestureType.HOLD, metrics);
		return result;
	}
	
	public bool Invariant(){
		return result.GetDuration () > settings.maxTapDuration && result.GetDistanceTraveled() < settings.distanceThreshold;
	}
	
	public void OnTouchStart(){

	}
	
	public void OnTouchChange(){
        if (result.HasEnded()) return;

        if (!result.IsActive() && Invariant()) {
			result.SetActive();
			result.magnitude = 1;
		} else if (result.IsActive() && !Invariant()) {
			result.SetCanceled();
		}
	}
	
	public void OnTouchEnd(){
		if (result.IsActive() && Invariant()) {
			result.SetFinished();
		} else {
			result.SetCanceled();
		}
	}
}
