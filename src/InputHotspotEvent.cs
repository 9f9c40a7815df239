/*
 * Serializable per-hotspot input binding that pairs an InputType with an optional IInputListener
 * GameObject and start and end UnityEvents. InputDetector calls OnStart, OnUpdate or OnEnd
 * according to the detector's state, and Initialize must run first to store the hotspot and
 * resolve the listener.
 */
using System;
using UnityEngine;
using UnityEngine.Events;


[Serializable]
public class InputHotspotEvent
{
    [HideInInspector]
    public string name;

    public InputType type;

	[Tooltip("A component on this gameobject MUST implement the IInputListener!")]
    public GameObject listener;

    public UnityEvent onStart;

    public UnityEvent onEnd;
   
	/*
	 *Listener for this event
	 */
    private IInputListener iInputListener;

    private InteractionHotspot hotspot;

    public void SetName()
	{
		name = type.ToString();
	}

    public void Initialize(InteractionHotspot hotspot)
    {
        this.hotspot = hotspot;
        if (listener == null)
        {
            // Without a listener only the UnityEvents fire.
            return;
        }
        
        iInputListener = listener.GetComponent<IInputListener>();
        if (iInputListener == null)
        {
            // The field stays null, so later calls skip the listener.
            Debug.LogError("A GameObject was set as listener, but does not contain a component that is an IInputListener!");
        }
    }

    public void OnStart(InputResult result)
    {
        // The UnityEvent fires even without a listener, and before the listener's callback.
        onStart.Invoke();
        if(this.iInputListener != null)
        {
            this.iInputListener.OnInputStart(hotspot, result);
        }
    }

    public void OnUpdate(InputResult result)
    {
        onEnd.Invoke();
        if (this.iInputListener != null)
        {
            this.iInputListener.OnInputUpdate(hotspot, result);
        }
    }

    public void OnEnd(InputResult result)
    {
        onEnd.Invoke();
        if (this.iInputListener != null)
        {
            this.iInputListener.OnInputEnd(hotspot, result);
        }
    }
}
