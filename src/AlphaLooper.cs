/*
 * Maps the looper's time through alphaCurve into the span from minAlpha to maxAlpha, and applies
 * the result to whichever of an Image and a CanvasGroup is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlphaLooper : BaseLooper {

	[Header("Settings")]
	public float maxAlpha = 1f;
	public float minAlpha = 1f;
	public AnimationCurve alphaCurve;

	[Header("References")]
	public Image image;
	public CanvasGroup canvasGroup;

	public override void OnUpdate(float time) {
		// A curve value of 0 gives minAlpha and 1 gives maxAlpha. For example, min 0.2, max 1 and
		// a curve value of 0.5 give 0.6. With both defaults at 1, the result is 1 for any curve
		// value.
		if (image) image.color = image.color.seta(minAlpha + (maxAlpha - minAlpha) * alphaCurve.Evaluate(time));
		if (canvasGroup) canvasGroup.alpha = minAlpha + (maxAlpha - minAlpha) * alphaCurve.Evaluate(time);
	}

	public override void OnStart() { }

	public override void OnEnd() { }
}
