/*
 * Tests the gesture layer: mouse and touch input reaching hotspots through FingerManager,
 * GestureDetector and InputDetector, the duration of a two-finger result, dropping held fingers on
 * pause, pinch results, reuse of one ShakeDetector, and merging of nearby points. A Listener set
 * on each hotspot records the hotspot of every finished gesture, the float value at the end of
 * each input and every gesture result, and the tests compare these lists. The scene tests build
 * their event system, camera and managers by hand and step the Host in 0.1 s frames.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class GestureTests : IDisposable
{
	public GestureTests()
	{
		Host.Reset();
	}

	public void Dispose()
	{
		Host.Reset();
	}

	class Listener : MonoBehaviour, IGestureListener, IInputListener
	{
		/// <summary>
		/// tapped is filled from OnGestureFinished, so any finished gesture lands here, not only
		/// taps.
		/// </summary>
		public List<InteractionHotspot> tapped = new List<InteractionHotspot>();
		public List<float> scrolled = new List<float>();
		public List<GestureResult> results = new List<GestureResult>();

		public void OnGestureResult(InteractionHotspot hotspot, GestureResult activeResult)
		{
			results.Add(activeResult);
		}
		public void OnGestureRevoked(InteractionHotspot hotspot, GestureResult revokedResult) { }
		public void OnGestureCanceled(InteractionHotspot hotspot, GestureResult canceledResult) { }
		public void OnGestureFinished(InteractionHotspot hotspot, GestureResult finishedResult)
		{
			tapped.Add(hotspot);
		}

		public void OnInputStart(InteractionHotspot hotspot, InputResult result) { }
		public void OnInputUpdate(InteractionHotspot hotspot, InputResult result) { }
		/// <summary>
		/// Only the end of an input is recorded, so a scroll shows up once, with its value at the
		/// end.
		/// </summary>
		public void OnInputEnd(InteractionHotspot hotspot, InputResult result)
		{
			scrolled.Add(result.floatValue);
		}
	}

	[Fact]
	public void MouseClickReachesTheHotspotOnTheUIUnderItAndTheWheelTheScreenHotspot()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("FingerManager").AddComponent<FingerManager>();
		GestureDetector detector = new GameObject("GestureDetector").AddComponent<GestureDetector>();
		// A press held for one 0.1 s frame is under the maxTapDuration of 0.5 s, so each click
		// below counts as a tap.
		detector.settings = new GestureSettings { maxTapDuration = 0.5f, distanceThreshold = 0.05f };
		detector.screenHotspot = new GameObject("screen").AddComponent<InteractionHotspot>();
		detector.screenHotspot.gestures.Add(new GestureHotspotEvent { type = GestureType.TAP, onFinished = new UnityEvent() });
		detector.screenHotspot.input.Add(new InputHotspotEvent { type = InputType.SCROLL, onStart = new UnityEvent(), onEnd = new UnityEvent() });
		// The input detector shares the screen hotspot, so the wheel is reported to the same
		// listener.
		new GameObject("InputDetector").AddComponent<InputDetector>().screenHotspot = detector.screenHotspot;
		Listener listener = new GameObject("listener").AddComponent<Listener>();
		detector.screenHotspot.SetListener(listener.gameObject);
		// A button on the canvas around (100, 100) that takes taps.
		GameObject button = new GameObject("button");
		button.transform.SetParent(new GameObject("Canvas").AddComponent<GraphicRaycaster>().transform);
		button.AddComponent<Image>().rectTransform.anchoredPosition = new Vector2(100f, 100f);
		InteractionHotspot buttonHotspot = button.AddComponent<InteractionHotspot>();
		buttonHotspot.gestures.Add(new GestureHotspotEvent { type = GestureType.TAP, onFinished = new UnityEvent() });
		buttonHotspot.SetListener(listener.gameObject);

		// The first click lands on the button's Image and is taken by the button; the second, at
		// (300, 100), misses it and falls to the screen hotspot.
		Input.mousePosition = new Vector3(100f, 100f, 0f);
		Input.SetMouseButton(0, true);
		Host.Frame(0.1f);
		Input.SetMouseButton(0, false);
		Host.Frame(0.1f);
		Input.mousePosition = new Vector3(300f, 100f, 0f);
		Input.SetMouseButton(0, true);
		Host.Frame(0.1f);
		Input.SetMouseButton(0, false);
		// The wheel is set in the same frame that releases the second click, and the listener sees
		// a single scroll of 0.2.
		Input.SetAxis("Mouse ScrollWheel", 0.2f);
		Host.Frame(0.1f);

		Assert.Equal(new List<InteractionHotspot> { buttonHotspot, detector.screenHotspot }, listener.tapped);
		Assert.Equal(new List<float> { 0.2f }, listener.scrolled);
	}

	[Fact]
	public void TwoFingerGestureLastsFromTheLaterStartToTheLatestEnd()
	{
		// first starts at 0 s and second at 0.5 s; second ends at 1.0 s and first at 1.5 s, so
		// from the later start (0.5) to the latest end (1.5) is 1 s.
		FingerMetrics first = new FingerMetrics(0);
		Host.Frame(0.5f);
		FingerMetrics second = new FingerMetrics(1);
		Host.Frame(0.5f);
		second.End();
		Host.Frame(0.5f);
		first.End();

		GestureResult result = new GestureResult(GestureType.PINCH, new List<FingerMetrics> { first, second });
		Assert.Equal(1f, result.GetDuration(), 3);
	}

	/// <summary>
	/// Builds a touch with only its id, phase and position set; the tests feed these into
	/// Input.touches frame by frame.
	/// </summary>
	static Touch Finger(int id, TouchPhase phase, float x, float y)
	{
		return new Touch { fingerId = id, phase = phase, position = new Vector2(x, y) };
	}

	[Fact]
	public void FingerHeldWithoutMetricsIsClearedOnPauseAndReleasedAfterTheDetectorRequiresMetrics()
	{
		// The private static requireMetrics is set to false, so the mouse press below becomes a
		// finger without metrics.
		typeof(FingerManager).GetField("requireMetrics", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("Main Camera").AddComponent<Camera>();
		FingerManager fingers = new GameObject("FingerManager").AddComponent<FingerManager>();
		Input.mousePosition = new Vector3(300f, 100f, 0f);
		Input.SetMouseButton(0, true);
		Host.Frame(0.1f);
		// OnApplicationPause is private, so it is invoked by reflection with true; the held finger
		// is expected to be dropped.
		typeof(FingerManager).GetMethod("OnApplicationPause", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(fingers, new object[] { true });
		Assert.Empty(fingers.fingers);

		// Held again when the detector starts and requires metrics: moved while a touch taps, then
		// released.
		Input.SetMouseButton(0, false);
		Host.Frame(0.1f);
		Input.SetMouseButton(0, true);
		Host.Frame(0.1f);
		// The mouse is pressed again before the detector exists, so this finger again has no
		// metrics when the detector starts.
		GestureDetector detector = new GameObject("GestureDetector").AddComponent<GestureDetector>();
		detector.settings = new GestureSettings { maxTapDuration = 0.5f, distanceThreshold = 0.05f };
		detector.screenHotspot = new GameObject("screen").AddComponent<InteractionHotspot>();
		detector.screenHotspot.gestures.Add(new GestureHotspotEvent { type = GestureType.TAP, onFinished = new UnityEvent() });
		Listener listener = new GameObject("listener").AddComponent<Listener>();
		detector.screenHotspot.SetListener(listener.gameObject);
		Host.Frame(0.1f);
		// The touch begins and ends at (600, 400) one frame apart while the mouse stays down, and
		// only the screen hotspot records a tap.
		Input.touches = new[] { Finger(0, TouchPhase.Began, 600f, 400f) };
		Host.Frame(0.1f);
		Input.touches = new[] { Finger(0, TouchPhase.Ended, 600f, 400f) };
		Host.Frame(0.1f);
		Assert.Equal(new List<InteractionHotspot> { detector.screenHotspot }, listener.tapped);

		// With the touches gone and the mouse released, the finger held since before the detector
		// is expected to be gone too.
		Input.touches = null;
		Input.SetMouseButton(0, false);
		Host.Frame(0.1f);
		Assert.Empty(fingers.fingers);
	}

	[Fact]
	public void PinchOnAHotspotWithOnlyPinchFollowsBothFingersMovedTogetherWithoutTurning()
	{
		new GameObject("EventSystem").AddComponent<EventSystem>();
		new GameObject("Main Camera").AddComponent<Camera>();
		new GameObject("FingerManager").AddComponent<FingerManager>();
		GestureDetector detector = new GameObject("GestureDetector").AddComponent<GestureDetector>();
		// The hotspot takes only PINCH and no maxTapDuration is set, so two fingers down give a
		// pinch.
		detector.settings = new GestureSettings { distanceThreshold = 0.05f };
		detector.screenHotspot = new GameObject("screen").AddComponent<InteractionHotspot>();
		detector.screenHotspot.gestures.Add(new GestureHotspotEvent { type = GestureType.PINCH, onFinished = new UnityEvent() });
		Listener listener = new GameObject("listener").AddComponent<Listener>();
		detector.screenHotspot.SetListener(listener.gameObject);

		// Finger 0 lands left of finger 1; both then slide right by the same steps.
		Input.touches = new[] { Finger(0, TouchPhase.Began, 800f, 500f) };
		Host.Frame(0.1f);
		Input.touches = new[] { Finger(0, TouchPhase.Stationary, 800f, 500f), Finger(1, TouchPhase.Began, 1000f, 500f) };
		Host.Frame(0.1f);
		for (int step = 1; step <= 5; step++)
		{
			// Each step moves both fingers 60 px to the right, so they stay 200 px apart on one
			// line, and a single result comes out.
			Input.touches = new[] { Finger(0, TouchPhase.Moved, 800f + 60f * step, 500f), Finger(1, TouchPhase.Moved, 1000f + 60f * step, 500f) };
			Host.Frame(0.1f);
		}

		GestureResult pinch = Assert.Single(listener.results);
		Assert.Equal(GestureType.PINCH, pinch.type);
		// Atan2(-100, 0) is −π/2, about −1.571; scaling stays 1 because the 200 px gap never
		// changes.
		Assert.Equal(Mathf.Atan2(-100f, 0f), pinch.rotation, 3);
		Assert.Equal(1f, pinch.scaling, 3);
	}

	[Fact]
	public void ShakeDetectorSetUpAgainCountsOnlyTheFlipsOfItsNewGesture()
	{
		// FingerMetrics.Update is called once before any metrics are made, since no Host frame
		// runs in this test.
		FingerMetrics.Update();
		ShakeDetector shake = new ShakeDetector();
		// With minAngleFlips and the stack size both at 1, a single turn of more than 30° is
		// enough to finish a shake.
		shake.SetSettings(new GestureSettings { distanceThreshold = 0.01f, minAngleFlips = 1, directionFlipStackSize = 1, directionFlipAngleThreshold = 30f });

		// A finger circling its start turns at every step.
		FingerMetrics circling = new FingerMetrics(0);
		circling.AddPoint(new Vector2(500f, 500f));
		GestureResult first = shake.Setup(new List<FingerMetrics> { circling });
		// The six points go round (500, 500) at 200 px, so each step turns the direction by 90°,
		// well past the 30° threshold.
		foreach (Vector2 point in new[] { new Vector2(700f, 500f), new Vector2(500f, 700f), new Vector2(300f, 500f), new Vector2(500f, 300f), new Vector2(700f, 500f), new Vector2(500f, 700f) })
		{
			circling.AddPoint(point);
			shake.OnTouchChange();
		}
		shake.OnTouchEnd();
		Assert.True(first.IsFinished());

		// A straight drag is no shake.
		FingerMetrics straight = new FingerMetrics(1);
		straight.AddPoint(new Vector2(500f, 500f));
		// The same detector is set up again; the second result coming out canceled shows that no
		// flip from the circling finger is counted.
		GestureResult second = shake.Setup(new List<FingerMetrics> { straight });
		for (int step = 1; step <= 5; step++)
		{
			// Steps of 100 px along x never change direction, so no flip is found.
			straight.AddPoint(new Vector2(500f + 100f * step, 500f));
			shake.OnTouchChange();
		}
		shake.OnTouchEnd();
		Assert.True(second.IsCanceled());
	}

	[Fact]
	public void MergingPointsCloseToTheStartKeepsTheStartAndTheEnd()
	{
		Vector3 start = Vector3.zero, end = new Vector3(0.1f, 0, 0);
		// The two points are 0.1 apart, inside the merge distance of 1, yet both the start and the
		// end stay.
		Assert.Equal(new List<Vector3> { start, end }, new List<Vector3> { start, end }.merge(1f));
	}
}
