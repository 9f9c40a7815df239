/*
 * Tracks a two-finger pinch: OnTouchStart stores the midpoint, finger separation and angle, and
 * each change updates the current midpoint, separation, scaling against the start and rotation,
 * cancelling once the travelled distance is no longer above twice distanceThreshold.
 */
using UnityEngine;
using System.Collections.Generic;

public class PinchDetector : ITouchDetector
{
	public GestureResult result;
	public GestureSettings settings;
	
	private float startDistance;
	
	public void SetSettings(GestureSettings settings){
		this.settings = settings;
	}
	
	public GestureResult Setup(List<FingerMetrics> metrics){
		result = new GestureResult (GestureType.PINCH, metrics);
		return result;
	}

	public bool Invariant(){
		return result.GetDistanceTraveled() > 2*settings.distanceThreshold;
	}
	
	public void OnTouchStart(){
		// Requires positions for two fingers, indexes 0 and 1.
		Vector2 v1 = result.GetLastPosition(0);
		Vector2 v2 = result.GetLastPosition(1);

		result.vector1 = (v1+v2)/2;
        result.magnitude = (v1 - v2).magnitude;
        result.scaling = 1;

        Vector2 tmp = v1 - result.vector1;
        // Atan2 takes x first here, so the angle is measured from the +y axis: fingers at (0,0)
        // and (100,0) give midpoint (50,0), magnitude 100 and rotation -π/2.
        result.rotation = Mathf.Atan2(tmp.x, tmp.y);

        startDistance = result.magnitude;
	}
	
	public void OnTouchChange(){
		if(result.IsCanceled()) return;
		
		if(!result.IsActive() && Invariant()){
			result.SetActive();
		}
		
		if (result.IsActive()) {
            Vector2 old_vector1 = result.GetLastPosition(0);

            // Updates vector2 only; vector1 stays the starting midpoint, and rotation is taken
            // about the current midpoint, vector2, as at the start.
            result.vector2 = (result.GetLastPosition(0)+result.GetLastPosition(1))/2;
		    result.magnitude = (result.GetLastPosition(0)-result.GetLastPosition(1)).magnitude;
		    // Scaling is current over starting separation: fingers moving from 100 to 200 apart
		    // give 2.
		    result.scaling = result.magnitude / startDistance;

            Vector2 tmp = old_vector1 - result.vector2;
            result.rotation = Mathf.Atan2(tmp.x, tmp.y);

            if (!Invariant()){
				result.SetCanceled();
			}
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
