/*
 * Makes a transform drift around the local position, rotation and scale captured on enable. Each
 * axis gets an offset that sums one sine and two cosines at different frequencies. Each axis also
 * has its own random time offset, so the axes move out of step. period scales all the frequencies,
 * and effect and the three scale vectors scale the amplitude. Update advances an internal clock
 * unless paused. SpeedUp starts a coroutine that pushes all nine offsets forward for a while, so
 * the motion runs faster than time alone would drive it.
 */
using System.Collections;
using UnityEngine;

public class RandomFlyScript : MonoBehaviour {
	public float period = 1.0f;
	public float effect = 1.0f;
	/// <summary>
	/// An all-zero scale vector disables its channel; this is checked only in OnEnable, so changing
	/// a scale to or from zero takes effect after the component is re-enabled.
	/// </summary>
	public Vector3 positionScale = Vector3.zero;
	public Vector3 rotationScale = Vector3.zero;
	public Vector3 scaleScale = Vector3.zero;

	bool positionEnabled;
	bool rotationEnabled;
	bool scaleEnabled;

	float timeOffsetPx;
	float timeOffsetPy;
	float timeOffsetPz;
	float timeOffsetRx;
	float timeOffsetRy;
	float timeOffsetRz;
	float timeOffsetSx;
	float timeOffsetSy;
	float timeOffsetSz;
	
	Vector3 startPosition;
	Vector3 startRotation;
	Vector3 startScale;

	float time;

	public bool paused = false;


	void OnEnable () {
		// The clock starts from Time.time rather than zero; only its sum with the random offsets
		// affects the output.
		time = Time.time;

		positionEnabled = (this.positionScale != Vector3.zero);
		rotationEnabled = (this.rotationScale != Vector3.zero);
		scaleEnabled = 	(this.scaleScale != Vector3.zero);
		
		// The base values are captured on every enable, so an object disabled mid-motion takes its
		// displaced pose as the new base.
		startPosition = transform.localPosition;
		startRotation = transform.localEulerAngles;
		startScale = transform.localScale;
		
		
		//Randomize the start vectors.
		
		timeOffsetPx = Randomg.Range(0.0f,10.0f);
		timeOffsetPy = Randomg.Range(0.0f,10.0f);
		timeOffsetPz = Randomg.Range(0.0f,10.0f);
		
		timeOffsetRx = Randomg.Range(0.0f,10.0f);
		timeOffsetRy = Randomg.Range(0.0f,10.0f);
		timeOffsetRz = Randomg.Range(0.0f,10.0f);
		
		timeOffsetSx = Randomg.Range(0.0f,10.0f);
		timeOffsetSy = Randomg.Range(0.0f,10.0f);
		timeOffsetSz = Randomg.Range(0.0f,10.0f);
	}
	
	void Update () {
		if (!paused) {
			time += Time.deltaTime;	
		}

		
		//Position
		if(positionEnabled) {
			float px = time + timeOffsetPx;
			float py = time + timeOffsetPy;
			float pz = time + timeOffsetPz;
			
			// Each offset sums three terms in -1..1, so it stays within -3..3 before effect and
			// positionScale are applied.
			float offsetX = Mathf.Sin(px*period*0.9f) + Mathf.Cos(px*period*1.4f) + Mathf.Cos(px*period*3.6f);
			float offsetY = Mathf.Sin(py*period*0.8f) + Mathf.Cos(py*period*1.2f) + Mathf.Cos(py*period*3.1f);
			float offsetZ = Mathf.Sin(pz*period*0.9f) + Mathf.Cos(pz*period*1.1f) + Mathf.Cos(pz*period*3.9f);
			
			transform.localPosition = startPosition + effect*new Vector3(offsetX, offsetY, offsetZ).times(positionScale);
		}
		
		//Rotation
		if(rotationEnabled) {
			float rx = time + timeOffsetRx;
			float ry = time + timeOffsetRy;
			float rz = time + timeOffsetRz;


			float offsetX = Mathf.Sin(rx*period*0.7f) + Mathf.Cos(rx*period*1.3f) + Mathf.Cos(rx*period*3.2f);
			float offsetY = Mathf.Sin(ry*period*0.9f) + Mathf.Cos(ry*period*1.4f) + Mathf.Cos(ry*period*3.5f);
			float offsetZ = Mathf.Sin(rz*period*0.8f) + Mathf.Cos(rz*period*1.2f) + Mathf.Cos(rz*period*3.3f);
			
			transform.localEulerAngles = startRotation + effect*new Vector3(offsetX, offsetY, offsetZ).times(this.rotationScale);
		}
		
		//Scale
		if(scaleEnabled) {
			float sx = time + timeOffsetSx;
			float sy = time + timeOffsetSy;
			float sz = time + timeOffsetSz;
			
			float offsetX = Mathf.Sin(sx*period*0.7f) + Mathf.Cos(sx*period*1.3f) + Mathf.Cos(sx*period*3.2f);
			float offsetY = Mathf.Sin(sy*period*0.9f) + Mathf.Cos(sy*period*1.4f) + Mathf.Cos(sy*period*3.5f);
			float offsetZ = Mathf.Sin(sz*period*0.8f) + Mathf.Cos(sz*period*1.2f) + Mathf.Cos(sz*period*3.3f);
			
			transform.localScale = startScale + effect*new Vector3(offsetX, offsetY, offsetZ).times(scaleScale);
		}
	}

	public void SpeedUp (float scale, float duration) {
		StartCoroutine(this.ApplySpeedUp(scale, duration));
	}
	IEnumerator ApplySpeedUp (float scale, float duration) {
		// Each frame adds deltaTime * scale to every offset on top of Update's own clock, so scale
		// 1 doubles the speed; duration counts down even while paused, so paused frames use up the
		// speed-up with no effect.
		while (duration > 0.0f) {
			if (!paused) {
				this.timeOffsetPx += Time.deltaTime * scale;
				this.timeOffsetPy += Time.deltaTime * scale;
				this.timeOffsetPz += Time.deltaTime * scale;

				this.timeOffsetRx += Time.deltaTime * scale;
				this.timeOffsetRy += Time.deltaTime * scale;
				this.timeOffsetRz += Time.deltaTime * scale;

				this.timeOffsetSx += Time.deltaTime * scale;
				this.timeOffsetSy += Time.deltaTime * scale;
				this.timeOffsetSz += Time.deltaTime * scale;
			}

			duration -= Time.deltaTime;
			// Overlapping SpeedUp calls each run their own coroutine, and their scales add.
			yield return new WaitForEndOfFrame();
		}
	}
}
