/*
 * Evaluates a cubic Bezier curve on float, Vector2 and Vector3 control values. It either computes
 * the four Bernstein weights from t on each call or reads them from a precomputed array.
 * CacheCubic builds such an array, and the static constructor fills Cache20 with 21 of them for t
 * from 0 to 1 in steps of 0.05, so callers can pass Cache20[i] to the array overloads.
 */
using UnityEngine;

public class Bezier {
	/// <summary>
	/// Indices into a weight array from CacheCubic: A weights v1, B weights v2, C weights v3 and D
	/// weights v4.
	/// </summary>
	private const int A = 0;
	private const int B = 1;
	private const int C = 2;
	private const int D = 3;

	public static readonly float[][] Cache20;
	static Bezier () {
		// There are 21 entries so that both ends, t = 0 and t = 1, are included; for example
		// Cache20[10] holds the weights for t = 0.5, which are 0.125, 0.375, 0.375 and 0.125.
		Bezier.Cache20 = new float[21][];
		for (int i = 0; i <= 20; i++) {
			Bezier.Cache20[i] = Bezier.CacheCubic(i*0.05f);
		}
	}


	//The Cubic bezier, a third degree bezier.
	public static float Cubic(float t, float v1, float v2, float v3, float v4) {
		// t is not clamped; at t = 0 the result is v1 and at t = 1 it is v4.
		float rt = 1.0f-t;

		float a = Mathf.Pow(rt, 3.0f);
		float b = 3.0f * t * Mathf.Pow(rt, 2.0f);
		float c = 3.0f * Mathf.Pow(t, 2.0f) * rt;
		float d = Mathf.Pow(t, 3.0f);

		return a*v1 + b*v2 + c*v3 + d*v4;
	}
	public static Vector2 Cubic(float t, Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4) {
		float rt = 1.0f-t;
		
		float a = Mathf.Pow(rt, 3.0f);
		float b = 3.0f * t * Mathf.Pow(rt, 2.0f);
		float c = 3.0f * Mathf.Pow(t, 2.0f) * rt;
		float d = Mathf.Pow(t, 3.0f);
		
		return a*v1 + b*v2 + c*v3 + d*v4;
	}
	public static Vector3 Cubic(float t, Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4) {
		float rt = 1.0f-t;

		float a = Mathf.Pow(rt, 3.0f);
		float b = 3.0f * t * Mathf.Pow(rt, 2.0f);
		float c = 3.0f * Mathf.Pow(t, 2.0f) * rt;
		float d = Mathf.Pow(t, 3.0f);

		return a*v1 + b*v2 + c*v3 + d*v4;
	}
	/// <summary>
	/// The cache must hold at least four weights in CacheCubic's order; a shorter array throws
	/// IndexOutOfRangeException.
	/// </summary>
	public static float Cubic(float[] cache, float v1, float v2, float v3, float v4) {
		return cache[Bezier.A]*v1 + cache[Bezier.B]*v2 + cache[Bezier.C]*v3 + cache[Bezier.D]*v4;
	}
	public static Vector2 Cubic(float[] cache, Vector2 v1, Vector2 v2, Vector2 v3, Vector2 v4) {
		return cache[Bezier.A]*v1 + cache[Bezier.B]*v2 + cache[Bezier.C]*v3 + cache[Bezier.D]*v4;
	}
	public static Vector3 Cubic(float[] cache, Vector3 v1, Vector3 v2, Vector3 v3, Vector3 v4) {
		return cache[Bezier.A]*v1 + cache[Bezier.B]*v2 + cache[Bezier.C]*v3 + cache[Bezier.D]*v4;
	}
	public static float[] CacheCubic(float t) {
		float rt = 1.0f-t;
		return new float[4] {
			Mathf.Pow(rt, 3.0f),
			3.0f * t * Mathf.Pow(rt, 2.0f),
			3.0f * Mathf.Pow(t, 2.0f) * rt,
			Mathf.Pow(t, 3.0f)
		};
	}
}
