using System;
using System.Collections.Generic;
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
		public List<InteractionHotspot> tapped = new List<InteractionHotspot>();
		public List<float> scrolled = new List<float>();

		public void OnGestureResult(InteractionHotspot hotspot, GestureResult activeResult) { }
		public void OnGestureRevoked(InteractionHotspot hotspot, GestureResult revokedResult) { }
		public void OnGestureCanceled(InteractionHotspot hotspot, GestureResult canceledResult) { }
		public void OnGestureFinished(InteractionHotspot hotspot, GestureResult finishedResult)
		{
			tapped.Add(hotspot);
		}

		public void OnInputStart(InteractionHotspot hotspot, InputResult result) { }
		public void OnInputUpdate(InteractionHotspot hotspot, InputResult result) { }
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
		detector.settings = new GestureSettings { maxTapDuration = 0.5f, distanceThreshold = 0.05f };
		detector.screenHotspot = new GameObject("screen").AddComponent<InteractionHotspot>();
		detector.screenHotspot.gestures.Add(new GestureHotspotEvent { type = GestureType.TAP, onFinished = new UnityEvent() });
		detector.screenHotspot.input.Add(new InputHotspotEvent { type = InputType.SCROLL, onStart = new UnityEvent(), onEnd = new UnityEvent() });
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

		Input.mousePosition = new Vector3(100f, 100f, 0f);
		Input.SetMouseButton(0, true);
		Host.Frame(0.1f);
		Input.SetMouseButton(0, false);
		Host.Frame(0.1f);
		Input.mousePosition = new Vector3(300f, 100f, 0f);
		Input.SetMouseButton(0, true);
		Host.Frame(0.1f);
		Input.SetMouseButton(0, false);
		Input.SetAxis("Mouse ScrollWheel", 0.2f);
		Host.Frame(0.1f);

		Assert.Equal(new List<InteractionHotspot> { buttonHotspot, detector.screenHotspot }, listener.tapped);
		Assert.Equal(new List<float> { 0.2f }, listener.scrolled);
	}

	[Fact]
	public void TwoFingerGestureLastsFromTheLaterStartToTheLatestEnd()
	{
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

	[Fact]
	public void MergingPointsCloseToTheStartKeepsTheStartAndTheEnd()
	{
		Vector3 start = Vector3.zero, end = new Vector3(0.1f, 0, 0);
		Assert.Equal(new List<Vector3> { start, end }, new List<Vector3> { start, end }.merge(1f));
	}
}
