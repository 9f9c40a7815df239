/*
 * Reports a plain touch with no conditions: the result becomes active on press and finished on
 * release, whatever the finger did in between.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchDetector : ITouchDetector
{
	public GestureResult result;
	public GestureSettings settings;

	public void SetSettings(GestureSettings settings){
		this.settings = settings;
	}

	public GestureResult Setup(List<FingerMetrics> metrics){
		result = new GestureResult (GestureType.TOUCH, metrics);
		return result;
	}
	
	public bool Invariant(){
		return true;
	}
	
	public void OnTouchStart(){
		result.SetActive ();
	}
	
	public void OnTouchChange(){
		
	}
	
	public void OnTouchEnd(){
		result.SetFinished ();
	}
}
