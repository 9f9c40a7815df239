using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Logs fingers (and mouse).
/// </summary>
public class FingerManager : MonoBehaviour {
	private static FingerManager instance;

    /// <summary>
    /// Metrics can only be switched on, never off, and affect only fingers pressed after the call.
    /// </summary>
    public static void SetMetricsRequired() {
        bool use_metrics = true;
        requireMetrics |= use_metrics;
    }
	
    /// <summary>
    /// The current fingers being registered by this manager. 
    /// </summary>
	public Dictionary<int, FingerMetrics> fingers = new Dictionary<int, FingerMetrics> ();

    /// <summary>
    /// The mouse finger ID. 
    /// </summary>
    public const int MOUSE_ID = -1;

    // If at least one listener has requestd metrics, then metrics are required!
    static bool requireMetrics = false;
    /// <summary>
    /// Static, so listeners outlive a manager instance until OnDestroy clears them.
    /// </summary>
    static List <IFingerChangeListener> listeners = new List<IFingerChangeListener> ();

    Vector2 lastPosition;

    void Awake(){
        // The last instance to wake becomes the singleton, replacing any one found earlier.
        instance = this;
        CustomAwake ();
    }

    /// <summary>
    /// Finds or creates a manager on demand so callers need no scene setup.
    /// </summary>
    public static FingerManager Get() {
        if (instance == null)
            instance = GameObject.FindObjectOfType<FingerManager>();

        if (instance == null) {
			GameObject go = new GameObject();
			go.name = typeof(FingerManager).ToString();
			instance = go.AddComponent<FingerManager>();
		}

		return instance;
	}
	
	void OnDestroy(){
		instance = null;
		listeners.Clear();
	}
	
	/// <summary>
	/// Adds the finger change listener. 
	/// </summary>
	/// <param name="listener">Listener.</param>
	public static void AddFingerChangeListener(IFingerChangeListener listener){
		if (!listeners.Contains (listener))
			listeners.Add (listener);
	}
	
	/// <summary>
	/// Removes the finger change listener.
	/// </summary>
	/// <param name="listener">Listener.</param>
	public static void RemoveFingerChangeListener(IFingerChangeListener listener){
		if (listeners.Contains (listener))
			listeners.Remove (listener);
	}

    /// <summary>
    /// Reads the instance directly, so it throws if no manager has woken or been fetched yet.
    /// </summary>
    public static Vector2 GetLastFingerPosition(){
        return instance.lastPosition;
    }

    public static void OverrideLastFingerPosition(Vector2 position){
        instance.lastPosition = position;
    }
	
	void CustomAwake(){
		// Disable simulateMouseWithTouches so we can maintain touches and mouse independently.
		Input.simulateMouseWithTouches = false;
	}
	
	#region Events
	
	void RemoveAll(){
		// Removing from the dictionary inside foreach would break enumeration, so one entry is
		// taken and the loop restarts.
		while(fingers.Count > 0){
			foreach (KeyValuePair<int, FingerMetrics>kvp in fingers) {
				// A finger pressed with metrics off has no history, so the last known position is used.
				Remove(kvp.Key, kvp.Value != null ? kvp.Value.history.last() : lastPosition);
				break;
			}
		}
	}
	
	void OnApplicationFocus(bool inFocus) {
		if(!inFocus){
			Debug.Log ("Removing all fingers because application lost focus");
			RemoveAll();
		}
	}
	
	void OnApplicationPause(bool paused) {
		if(paused){
			Debug.Log ("Removing all fingers because application paused");
			RemoveAll();
		}
	}
	
	void Add(int id, Vector2 position){
        lastPosition = position;
		if(!fingers.ContainsKey(id)){
            // With metrics off the finger is still tracked, but listeners receive null instead of
            // metrics.
            if (requireMetrics) {
                fingers.Add(id, new FingerMetrics(id));
                fingers[id].AddPoint(position);
            } else {
                fingers.Add(id, null);
            }
            foreach (IFingerChangeListener l in listeners)
                l.OnFingerPressed(fingers[id], position);
		}
		else {
            // Begin, move and stationary phases all land here, so a held finger reports a move
            // every frame.
            if(fingers[id] != null) fingers[id].AddPoint(position);
            foreach (IFingerChangeListener l in listeners)
                l.OnFingerMoved(fingers[id], position);
		}
	}
	
	void Remove(int id, Vector2 position){
        lastPosition = position;
        if (fingers.ContainsKey(id)){
			if(fingers[id] != null) {
                // The release position is recorded before End, because AddPoint ignores points
                // once ended.
                fingers [id].AddPoint(position);
                fingers[id].End(); // Set the metrics to end.
            }
			foreach(IFingerChangeListener l in listeners)
                l.OnFingerReleased(fingers[id], position);
			fingers.Remove(id);
		}
	}
	#endregion
	
	void Update(){
        // Refreshed every frame so distance normalisation follows resolution changes.
        FingerMetrics.Update(); // Update the constants of FingerMetrics
		
		// Down and held both count as add; the first add becomes the press, later ones moves.
		if (Input.GetMouseButtonDown (0))
			Add(MOUSE_ID, Input.mousePosition);
		else if (Input.GetMouseButton (0))
			Add(MOUSE_ID, Input.mousePosition);
		else if (Input.GetMouseButtonUp (0))
			Remove(MOUSE_ID, Input.mousePosition);
		
		foreach(Touch touch in Input.touches){
			// Skips a touch whose ID would collide with the mouse entry.
			if (touch.fingerId == MOUSE_ID) continue;
			switch(touch.phase){
				case TouchPhase.Began:
				case TouchPhase.Moved:
				case TouchPhase.Stationary:
					Add(touch.fingerId, touch.position);
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					Remove(touch.fingerId, touch.position);
					break;
			}
		}

        // Sent once per frame after every press, move and release of that frame.
        foreach (IFingerChangeListener l in listeners)
            l.OnFingersUpdated();
	}
}
