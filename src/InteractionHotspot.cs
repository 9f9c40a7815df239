using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Routes input and gesture callbacks to the events configured on this object, matching each
/// callback to an event by type.
/// </summary>
public class InteractionHotspot : MonoBehaviour
{
	public List<InputHotspotEvent> input = new List<InputHotspotEvent>();
	public List<GestureHotspotEvent> gestures = new List<GestureHotspotEvent>();

	private bool destroyed = false;
	[ReadOnly] public string message = "";


	private void Awake()
	{
		//when enabled, we want to send all current info to all events in this hotspot
		for (int i = 0; i < input.Count; i++)
		{
			// Initialize runs on every event each time the object is enabled, so an event must
			// tolerate being initialized more than once.
			input[i].Initialize(this);
		}

		for (int i = 0; i < gestures.Count; i++)
		{
			gestures[i].Initialize(this);
		}
	}

	/// <summary>
	/// Calls Awake again on enable so events re-initialize after the object was disabled and then
	/// re-enabled.
	/// </summary>
	private void OnEnable()
	{
		//we just refresh the hotspot, i.e do all the set up
		Awake();
	}

	private void OnDestroy()
	{
		// Unity fires OnDestroy before the object is gone; this flag makes the Send methods no-ops
		// from that point on.
		destroyed = true;
	}


	/// <summary>
	/// Sets a listener on all events in this hotspot. A listener is looked for based on the type of 
	/// event is (Gesture or Input) and then sets the listener to both that type of event
	/// and all events in the hotspot of that type.
	/// </summary>
	/// <param name="listener">Listener.</param>
	public void SetListener(GameObject listener)
	{
		//is this a gesture listener?
		if (listener.GetComponent<IGestureListener>() != null)
		{
			//then set all gesture events
			foreach (GestureHotspotEvent gestureEvent in gestures)
			{
				// The same listener is given to every gesture event; a later SetListener call
				// replaces any earlier one.
				gestureEvent.listener = listener;
				gestureEvent.Initialize(this);
			}
		}

		//is this an input listener?
		if (listener.GetComponent<IInputListener>() != null)
		{
			//then set all input events
			foreach (InputHotspotEvent inputEvent in input)
			{
				inputEvent.listener = listener;
				inputEvent.Initialize(this);
			}
		}
	}

	/// <summary>
	/// Will return true if the state of this object is valid, allowing use of it
	/// </summary>
	/// <returns><c>true</c>, if the object is valid <c>false</c> otherwise.</returns>
	private bool Invariant()
	{
		return !destroyed;
	}

	/// <summary>
	/// Passes the result to all the current input events of this hotspot that they must respond to it
	/// </summary>
	/// <param name="result">Result.</param>
	public void SendInputStart(InputResult result)
	{
		if (!Invariant())
			return;
		
		//go through all input hotspot events of this input hotspot and trigger their action if the type is correct.
		foreach (InputHotspotEvent inputEvent in input)
		{
			// Several events may share a type; every matching event receives the result, in list
			// order.
			if (inputEvent.type == result.type)
			{
				// The listener name is added only when set, so an event with no listener still
				// logs.
				Debug.Log(gameObject.name + (inputEvent.listener == null ? "" : "~" + inputEvent.listener.name) + ".SendInputStart(" + inputEvent.type + ")");
				inputEvent.OnStart(result);
			}
		}
	}

	/// <summary>
	/// Passes the result to all the current input events of this hotspot that they must respond to it
	/// </summary>
	/// <param name="result">Result.</param>
	public void SendInputUpdate(InputResult result)
	{
		if (!Invariant())
			return;

		//go through all input hotspot events of this input hotspot and trigger their action if the type is correct.
		foreach (InputHotspotEvent inputEvent in input)
		{
			if (inputEvent.type == result.type)
			{
				Debug.Log(gameObject.name + (inputEvent.listener == null ? "" : "~" + inputEvent.listener.name) + ".SendInputUpdate(" + inputEvent.type + ")");
				inputEvent.OnUpdate(result);
			}
		}
	}

	/// <summary>
	/// Passes the result to all the current input events of this hotspot that they must respond to it
	/// </summary>
	/// <param name="result">Result.</param>
	public void SendInputEnd(InputResult result)
	{
		if (!Invariant())
			return;

		//go through all input hotspot events of this input hotspot and trigger their action if the type is correct.
		foreach (InputHotspotEvent inputEvent in input)
		{
			if (inputEvent.type == result.type)
			{
				Debug.Log(gameObject.name + (inputEvent.listener == null ? "" : "~" + inputEvent.listener.name) + ".SendInputEnd(" + inputEvent.type + ")");
				inputEvent.OnEnd(result);
			}
		}
	}

	/// <summary>
	/// Passes the result of the gesture to all the current input events of this hotspot that they must respond to it
	/// </summary>
	/// <param name="result">Result.</param>
	public void SendGestureResult(GestureResult result)
	{
		if (!Invariant())
			return;

		//go through all input hotspot events of this input hotspot and trigger their action if the type is correct.
		foreach (GestureHotspotEvent gestureEvent in gestures)
		{
			if (gestureEvent.type == result.type)
			{
				Debug.Log(gameObject.name + (gestureEvent.listener == null ? "" : "~" + gestureEvent.listener.name) + ".SendGestureResult(" + gestureEvent.type + ")");
				gestureEvent.OnResult(result);
			}
		}
	}

	/// <summary>
	/// Passes the revocation of result of the gesture to all the current input events 
	/// of this hotspot that they must respond to it
	/// </summary>
	/// <param name="revokedResult">Result.</param>
	public void SendGestureRevoked(GestureResult revokedResult)
	{
		if (!Invariant())
			return;

		//go through all input hotspot events of this input hotspot and trigger their action if the type is correct.
		foreach (GestureHotspotEvent gestureEvent in gestures)
		{
			if (gestureEvent.type == revokedResult.type)
			{
				Debug.Log(gameObject.name + (gestureEvent.listener == null ? "" : "~" + gestureEvent.listener.name) + ".SendGestureRevoked(" + gestureEvent.type + ")");
				gestureEvent.OnRevoked(revokedResult);
			}
		}
	}

	/// <summary>
	/// Same type filter and invariant check as the other gesture sends.
	/// </summary>
	public void SendGestureFinished(GestureResult finishedResult)
	{
		if (!Invariant())
			return;

		//go through all input hotspot events of this input hotspot and trigger their action if the type is correct.
		foreach (GestureHotspotEvent gestureEvent in gestures)
		{
			if (gestureEvent.type == finishedResult.type)
			{
				Debug.Log(gameObject.name + (gestureEvent.listener == null ? "" : "~" + gestureEvent.listener.name) + ".SendGestureFinished(" + gestureEvent.type + ")");
				gestureEvent.OnFinished(finishedResult);
			}
		}
	}

	public void SendGestureCanceled(GestureResult canceledResult)
	{
		if (!Invariant())
			return;

		//go through all input hotspot events of this input hotspot and trigger their action if the type is correct.
		foreach (GestureHotspotEvent gestureEvent in gestures)
		{
			if (gestureEvent.type == canceledResult.type)
			{
				Debug.Log(gameObject.name + (gestureEvent.listener == null ? "" : "~" + gestureEvent.listener.name) + ".SendGestureCanceled(" + gestureEvent.type + ")");
				gestureEvent.OnCanceled(canceledResult);
			}
		}
	}



	/// <summary>
	/// Editor-only upkeep while the object is selected: refreshes the event names and the inspector
	/// status message.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		foreach (var item in gestures)
		{
			if (item != null)
				item.SetName();
		}

		foreach (var item in input)
		{
			if (item != null)
				item.SetName();
		}

		// The hotspot needs either a 2D collider or a RectTransform to receive hits; the message
		// warns when both are missing.
		if (gameObject.GetComponent<Collider2D>() == null &&
			GetComponent<RectTransform>() == null)
		{
			message = "MISSING 2D COLLIDER or CANVAS ELEMENTS!";
		}
		else
		{
			message = "All seems fine and ready to be used";
		}
	}
}
