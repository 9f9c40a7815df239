/*
 * Detects horizontal mouse swipes measured in fractions of screen width. A press starting within
 * triggerPercentWindowWidth of the left edge that moves right by more than triggerPercentDistance
 * fires swipeRight. The mirror case from the right edge fires swipeLeft.
 */
using UnityEngine.Events;
using UnityEngine;

public class SwipeEvent : MonoBehaviour {
	public float triggerPercentDistance;
	public float triggerPercentWindowWidth;

	public UnityEvent swipeLeft;
	public UnityEvent swipeRight;


	// Update is called once per frame
	float swipeStart;
	void Update () {
		float posX = Input.mousePosition.x/Screen.width;

		if(Input.GetMouseButtonDown(0)) {
			this.swipeStart = posX;
		}

		if (Input.GetMouseButtonUp(0)) {
			if (this.swipeStart < triggerPercentWindowWidth && posX - this.swipeStart > triggerPercentDistance) {
				this.swipeRight.Invoke();
			}
			if (this.swipeStart > 1.0f - triggerPercentWindowWidth && this.swipeStart - posX > triggerPercentDistance) {
				this.swipeLeft.Invoke();
			}
		}
	}
}
