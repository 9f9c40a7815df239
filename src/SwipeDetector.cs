/*
 * Reports a swipe of the first finger that covers more than distanceThreshold within
 * maxSwipeDuration while its total turning stays under angleChangeMax.
 */
using UnityEngine;
using System.Collections.Generic;

public class SwipeDetector : ITouchDetector
{
	public GestureResult result;
	public GestureSettings settings;

	public void SetSettings(GestureSettings settings){
		this.settings = settings;
	}

	public GestureResult Setup(List<FingerMetrics> metrics){
		result = new GestureResult (GestureType.SWIPE, metrics);
		return result;
	}
	
	public bool Invariant(){
		return result.GetDuration() < settings.maxSwipeDuration && 
			result.GetDistanceTraveled() > settings.distanceThreshold &&
            result.metrics[0].angleTraveled < settings.angleChangeMax;
	}

	public void OnTouchStart(){
		
	}
	
	public void OnTouchChange(){
		if(result.IsCanceled()) return;

		if(!result.IsActive() && Invariant()){
			result.SetActive();
		}

		if (result.IsActive())
		{
			// vector1 is the straight displacement from first to last position, so a curved path
			// reports only its net direction; once any condition fails, such as the time limit,
			// the swipe cancels even mid-move.
			result.vector1 = result.GetLastPosition(0) - result.GetFirstPosition(0);
			result.magnitude = result.vector1.magnitude;

			if(!Invariant()){
				result.SetCanceled();
			}
		}
	}
	
	public void OnTouchEnd(){
		// If we are still active, we didn't have any missing features
		if(result.IsActive() && Invariant()){
			result.SetFinished();
		} else {
			result.SetCanceled();
		}
	}
}
