/*
 * Serializable per-hotspot gesture binding that pairs a GestureType with an optional listener
 * GameObject and a UnityEvent, and forwards gesture callbacks tagged with its hotspot. Initialize
 * must run before any callback reaches the listener, because it stores the hotspot and resolves
 * the IGestureListener component.
 */
using System;
using UnityEngine;
using UnityEngine.Events;


[Serializable]
public class GestureHotspotEvent
{
    [HideInInspector]
    public string name;

    public GestureType type;

	[Tooltip("A component on this gameobject MUST implement the IGestureListener!")]
    public GameObject listener;

    public UnityEvent onFinished;
   
	/*
	 *Listener for this event
	 */
    private IGestureListener iGestureListener;

    private InteractionHotspot hotspot;

    public void SetName()
	{
		// Copies the enum name into name; Unity labels a serialized list element with its first
		// string field in the inspector.
		name = type.ToString();
	}

    public void Initialize(InteractionHotspot hotspot)
    {
        this.hotspot = hotspot;
        if (listener == null)
        {
            return;
        }
        
        iGestureListener = listener.GetComponent<IGestureListener>();
        if (iGestureListener == null)
        {
            // The field stays null, so later callbacks skip the listener silently.
            Debug.LogError("A GameObject was set as listener, but does not contain a component that is an IGestureListener!");
        }
    }


    public void OnResult(GestureResult activeResult)
    {
        if (this.iGestureListener != null)
        {
            this.iGestureListener.OnGestureResult(hotspot, activeResult);
        }
    }

    public void OnRevoked(GestureResult revokedResult)
    {
        if (this.iGestureListener != null)
        {
            this.iGestureListener.OnGestureRevoked(hotspot, revokedResult);
        }
    }

    public void OnCanceled(GestureResult canceledResult)
    {
        if (this.iGestureListener != null)
        {
            this.iGestureListener.OnGestureCanceled(hotspot, canceledResult);
        }
    }

    public void OnFinished(GestureResult finishedResult)
    {
        // The UnityEvent fires even when no listener was resolved, and before the listener's
        // callback.
        onFinished.Invoke();
        if (this.iGestureListener != null)
        {
            this.iGestureListener.OnGestureFinished(hotspot, finishedResult);
        }
    }
}
