/*
 * Reports a drag for the first finger once the travelled distance from GestureResult passes
 * settings.distanceThreshold, then follows that finger's latest position in vector1 until release.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragDetector : ITouchDetector
{
	public GestureResult result;
	public GestureSettings settings;

	public void SetSettings(GestureSettings settings){
		this.settings = settings;
	}

	public GestureResult Setup(List<FingerMetrics> metrics){
		result = new GestureResult (GestureType.DRAG, metrics);
		return result;
	}
	
	public bool Invariant(){
		return result.GetDistanceTraveled () > settings.distanceThreshold;
	}
	
	public void OnTouchStart(){
		
	}
	
	public void OnTouchChange(){
		// Activation happens once; the distance is not checked again until the touch ends.
		if(!result.IsActive() && Invariant()){
			result.SetActive();
		}

		if (result.IsActive())
		{
			result.vector1 = result.GetLastPosition(0);
		}
	}
	
	public void OnTouchEnd(){
		if (result.IsActive() && Invariant()) {
			result.SetFinished();
			result.vector1 = result.GetLastPosition(0);
		} else {
			result.SetCanceled();
		}
	}
}
