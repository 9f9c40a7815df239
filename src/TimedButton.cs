/*
 * Turns a press into an activation only when it is held longer than pressHoldTime, tinting
 * buttonImage along the way. OnButtonDown, OnButtonUp and OnButtonOut are the entry points. A
 * release after the hold time calls Activate and fires onActivated, while an early release or
 * leaving the button calls Failed. Update then fades from activatedColor or failedColor back to
 * defaultColor over feedbackTime.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

public class TimedButton : MonoBehaviour {
	[Header("Settings")]
	public float pressHoldTime;
	public float feedbackTime;
	public Image buttonImage;
	public Color defaultColor;
	public Color readyColor;
	public Color activatedColor;
	public Color activatingColor;
	public Color failedColor;
	
	public UnityEvent onActivated;
	bool holding = false;
	bool activated = false;
	float activatedTime = 0.0f;
	bool failed = false;
	float failedTime = 0.0f;
	float timeButtonDown;



	public void OnButtonDown () {
		this.activatedTime = 0.0f;
		this.activated = false;
		this.failedTime = 0.0f;
		this.failed = false;

		holding = true;
		this.timeButtonDown = Time.time;
	}
	public void OnButtonUp () {
		// An up with no matching down is ignored, so leaving and then releasing cannot both fail
		// and activate.
		if (!this.holding) {
			return;
		}

		this.holding = false;
		if (Time.time - this.timeButtonDown > this.pressHoldTime) {
			this.Activate();
		} else {
			this.Failed();
		}
	}
	public void OnButtonOut () {
		if (!this.holding) {
			return;
		}

		this.holding = false;
		this.Failed();
	}




	public void Activate () {
		this.onActivated.Invoke();
		this.activated = true;
		this.activatedTime = this.feedbackTime;
		this.failedTime = 0;
		this.failed = false;
	}
	public void Failed () {
		this.activated = false;
		this.activatedTime = 0.0f;
		this.failedTime = this.feedbackTime;
		this.failed = true;
	}

	void Update () {
		if (this.holding) {
			// The added .001 avoids division by zero when pressHoldTime is 0; t reaches 1 once the
			// hold time is passed, and the color snaps to readyColor.
			float t = (Time.time - this.timeButtonDown)/(this.pressHoldTime + .001f);
			t = Mathf.Clamp01(t);
			this.buttonImage.color = this.defaultColor*(1.0f-t) + this.activatingColor*t;
			if (t == 1.0f) {
				this.buttonImage.color = this.readyColor;
			}
		} else if (this.activated) {
			this.activatedTime -= Time.deltaTime;
			// t falls from about 1 to 0 as the feedback time drains, so the color starts near
			// activatedColor and ends at defaultColor.
			float t = this.activatedTime/(this.feedbackTime+.001f);
			t = Mathf.Clamp01(t);
			
			this.buttonImage.color = this.defaultColor*(1.0f-t) + this.activatedColor*t;

			if (this.activatedTime <= 0.0f) {
				this.activated = false;
			}
		}  else if (this.failed) {
			this.failedTime -= Time.deltaTime;
			float t = this.failedTime/(this.feedbackTime+.001f);
			t = Mathf.Clamp01(t);
			
			this.buttonImage.color = this.defaultColor*(1.0f-t) + this.failedColor*t;

			if (this.failedTime <= 0.0f) {
				this.failed = false;
			}
		} else {
			this.buttonImage.color = this.defaultColor;
		}
	}
}
