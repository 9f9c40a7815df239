/*
 * Offsets a transform from the local position recorded in Start for duration seconds after a
 * shake. The offset runs along a normalized direction and along its perpendicular, each scaled by
 * a curve sampled at elapsed/duration. Started instances sit in a static list until destroyed, so
 * the static ShakeAll methods trigger all of them. Shakes on inactive objects are ignored, and
 * each new shake restarts the timer.
 */
using System.Collections.Generic;
using UnityEngine;


public class Shaker : MonoBehaviour {
	public static void ShakeAllRandom (float strength) {
		foreach(Shaker shaker in Shaker.shakers) {
			shaker.ShakeRandom(strength);
		}
	}
	public static void ShakeAll (Vector3 direction, float strength) {
		foreach(Shaker shaker in Shaker.shakers) {
			shaker.Shake(direction, strength);
		}
	}
	public void SendShakeAllRandom (float strength) {
		Shaker.ShakeAllRandom(strength);
	}
	public void SendShakeAll (Vector3 direction, float strength) {
		Shaker.ShakeAll(direction, strength);
	}





	static List<Shaker> shakers = new List<Shaker>();

	[Header("Settings")]
	public AnimationCurve directionalShakeCurve;
	public AnimationCurve perpendicularShakeCurve;
	public float duration = 1.0f;
	public float baseStrength = 1.0f;
	public float perpendicularStrength = 1.0f;
	public bool vibrateHandheld;

	[ReadOnly]
	public float time;
	[Header("State")]
	[ReadOnly]
	public float cameraModifier = 1.0f;
	[ReadOnly]
	public float strength = 1.0f;
	[ReadOnly]
	Vector3 shakeDirection;

	[ReadOnly]
	Vector3 basePosition;

	void Start () {
		shakers.Add(this);
		this.basePosition = this.transform.localPosition;
	}

	void OnDestroy () {
		shakers.Remove(this);
	}

	public void ShakeRandom (float strength) {
		if (gameObject.activeInHierarchy == false) {
			return;
		}
		// The effective strength multiplies the caller's value by baseStrength and cameraModifier;
		// for example 2 × 0.5 × 1 gives 1.
		this.strength = strength * baseStrength * this.cameraModifier;
		time = 0.0f;

		//Shake in a random diraction.
		this.shakeDirection = Random.insideUnitCircle.castxy().normalized;

		if (this.vibrateHandheld) {
			Handheld.Vibrate();
		}
	}
	public void Shake (Vector3 direction, float strength) {
		if (gameObject.activeInHierarchy == false) {
			return;
		}
		this.strength = strength * baseStrength * this.cameraModifier;
		time = 0.0f;

		//Shake using a specific vector.
		this.shakeDirection = direction.normalized;

		if (this.vibrateHandheld) {
			Handheld.Vibrate();
		}
	}

	void Update () {
		// Once time passes duration, the frame that crossed it has already restored basePosition,
		// so idle frames skip all work.
		if (time > duration) {
			return;
		}
		time += Time.deltaTime;

		float t = time/this.duration;
		t = Mathf.Clamp01(t);

		//Shake in the shakeDirection direction.
		Vector3 directionalShake = strength*shakeDirection * this.directionalShakeCurve.Evaluate(t);

		//Shake in the direction perpendicular to the shakeDirection direction.
		Vector3 perpendicularShake = strength*this.shakeDirection.perpLz()
												* this.perpendicularStrength
												* this.perpendicularShakeCurve.Evaluate(t);
		
		this.transform.localPosition = basePosition + directionalShake + perpendicularShake;
		// Restoring basePosition on the crossing frame removes whatever offset the curves end at.
		if (time > this.duration) {
			this.transform.localPosition = this.basePosition;
		}
	}
}
