/*
 * Tracks touches that land on interaction hotspots and decides which gesture detector each finger
 * reports to. A press collects the hotspots under the finger and links finger and hotspots both
 * ways. It then creates one detector set per gesture type those hotspots offer whose finger count
 * is already met, and shares multi-finger sets between their fingers. Each finger update feeds
 * every set, then CheckResults lets a set with results claim its fingers, preferring sets with
 * more fingers and revoking the sets it displaces. A finished gesture drops all of its fingers, a
 * canceled one frees its fingers for another set, and a release ends the finger's sets and removes
 * it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/*
 * To detect a gesture first the position has to be inside a collider that is connected to an InteractionHotspot.
 * The InteractionHotspot holds a list of gestures that the developer needs assigned in order to detect
 *
 * This class reads in each touch and stores them as well as store which collider they touch to find hotspot
 * for each gesture. Remove touch if lifted.
 *
 */
public class GestureDetector : MonoBehaviour, IFingerChangeListener
{
    /// <summary>
    /// Binds one detector to the hotspot that offered its gesture, the result its Setup returned
    /// and the fingers it watches; a multi-finger set sits in the detector-set list of each of its
    /// fingers.
    /// </summary>
    public class TouchDetectorSet
    {
        public ITouchDetector detector;
        public InteractionHotspot hotspot;
        public GestureResult result;
        public List<FingerMetrics> fingers;
    }
    

    /// <summary>
    /// Filled from LayerMask.NameToLayer in CustomAwake and passed to every hotspot raycast.
    /// </summary>
    private int layerMask;

    private static GestureDetector instance;
    /// <summary>
    /// Static, so it is shared by all instances; only new presses check it, and fingers already
    /// tracked keep updating and releasing.
    /// </summary>
    private static bool blocked = false;

    [Header("Settings")]
    public GestureSettings settings;

    public InteractionHotspot screenHotspot;

    [Header("State")]
    public int fingersPressed;

    /// <summary>
    /// Tracked fingers in press order; only fingers whose press hit a hotspot are added.
    /// </summary>
    public List<FingerMetrics> fingersActive = new List<FingerMetrics>();

    /// <summary>
    /// Fingers on each hotspot in press order; GetFingers takes the newest from the end, and a
    /// hotspot's entry is dropped when its last finger leaves.
    /// </summary>
    public Dictionary<InteractionHotspot, List<FingerMetrics>> hotspotToFingers = new Dictionary<InteractionHotspot, List<FingerMetrics>>();
    /// <summary>
    /// Hotspots hit at the finger's press, used on removal to unlink the finger from each of them.
    /// </summary>
    public Dictionary<FingerMetrics, List<InteractionHotspot>> fingerToHotspots = new Dictionary<FingerMetrics, List<InteractionHotspot>>();
    /// <summary>
    /// Every candidate set that involves the finger, including sets shared with other fingers.
    /// </summary>
    public Dictionary<FingerMetrics, List<TouchDetectorSet>> fingerToDetectorSets = new Dictionary<FingerMetrics, List<TouchDetectorSet>>();
    /// <summary>
    /// The set currently reporting for the finger, or null while no set has claimed it; a missing
    /// key means the finger is not tracked.
    /// </summary>
    public Dictionary<FingerMetrics, TouchDetectorSet> fingerToActiveSet = new Dictionary<FingerMetrics, TouchDetectorSet>();
    /// <summary>
    /// Every live set; each finger update calls OnTouchChange on all of them.
    /// </summary>
    public List<TouchDetectorSet> allDetectorSets = new List<TouchDetectorSet>();


    [Buttons("Debug", "Debug")]
    public Nothing debug;
    /// <summary>
    /// Largest required finger count seen on any pressed hotspot and the upper bound of the search
    /// in CheckResults; it is 0 until a hotspot with gestures is pressed.
    /// </summary>
    private int maxFingers;

    private void Awake()
    {
        // The scene instance claims the static slot, so Get returns it without a scene search.
        instance = this;
        this.CustomAwake();
    }

    public static GestureDetector Get() // static Get() method you can call from anywhere, looks nicer
    {
        if (instance == null) // if our value is not set...
        {
            instance = FindObjectOfType<GestureDetector>(); // then try to find an instance of that Manager class in the game scene...
        }

        if (instance == null) // and if none is found,...
        {
            GameObject gameController = new GameObject(); // create new game object in Scene window with your Manager() class attached
            gameController.name = "GestureDetector"; // give it neat name
            instance = gameController.AddComponent<GestureDetector>();
        }

        return instance; // return either found or created instance 
    }

    private void OnDestroy()
    {
        // Clearing the slot lets a later Get find or create a fresh detector.
        instance = null;
    }

    private void CustomAwake()
    {
        layerMask = LayerMask.NameToLayer("Interaction");
    }

    private void Start()
    {
        FingerManager.AddFingerChangeListener(this);
        FingerManager.SetMetricsRequired();
    }

    public static void BlockInput()
    {
        blocked = true;
    }

    public static void UnblockInput()
    {
        blocked = false;
    }

    /// <summary>
    /// Logs every tracking collection, one line per finger or hotspot, for inspecting the state by
    /// hand.
    /// </summary>
    public void Debug()
    {
        UnityEngine.Debug.Log("Gesture Detector Debug START!");

        if (fingersActive.Count != 0)
        {
            UnityEngine.Debug.Log(fingersActive.Join(", ", a => a.fingerID + " for " + a.GetDuration() + "s"));
        }

        foreach (KeyValuePair<InteractionHotspot, List<FingerMetrics>> pair in hotspotToFingers)
        {
            UnityEngine.Debug.Log(pair.Key.name + " ~ " + pair.Value.Join(", ", a => "" + a.fingerID));
        }

        foreach (KeyValuePair<FingerMetrics, List<InteractionHotspot>> pair in fingerToHotspots)
        {
            UnityEngine.Debug.Log(pair.Key.fingerID + " @ " + pair.Value.Join(", ", a => "" + a.name));
        }

        foreach (KeyValuePair<FingerMetrics, List<TouchDetectorSet>> pair in fingerToDetectorSets)
        {
            UnityEngine.Debug.Log(pair.Key.fingerID + " has " +
                           pair.Value.Join(", ", a => "" + a.detector.GetType().Name));


            if (fingerToActiveSet.ContainsKey(pair.Key) && fingerToActiveSet[pair.Key] != null)
            {
                UnityEngine.Debug.Log(pair.Key.fingerID + " current " + fingerToActiveSet[pair.Key].detector.GetType().Name);
            }
            else if (fingerToActiveSet.ContainsKey(pair.Key))
            {
                UnityEngine.Debug.Log(pair.Key.fingerID + " currently NULL");
            }
            else
            {
                UnityEngine.Debug.Log(pair.Key.fingerID + " current detector not set");
            }
        }

        if (allDetectorSets.Count != 0)
        {
            UnityEngine.Debug.Log(allDetectorSets.Join(", ", a => "" + a.detector.GetType().Name));
        }
        

        UnityEngine.Debug.Log("Gesture Detector Debug DONE! No output? Then gesture detector is empty");
    }

    public void OnFingerPressed(FingerMetrics finger, Vector2 position)
    {
        // A blocked press is dropped entirely, so the finger's later updates and its release find
        // no entry and are ignored.
        if (blocked)
        {
            return;
        }
        // Find all hotspots at this position
        List<InteractionHotspot> pressed = FindHotspots(finger, position);

        if (pressed.Count > 0)
        {
            UnityEngine.Debug.Log("Pressed on " + pressed.Join(", ", a => a.gameObject.name) + " @ " + position + ". Finger ID " + finger.fingerID);
        }
        else
        {
            UnityEngine.Debug.Log("Pressed on NO HOTSPOT at all... @ " + position + ". Finger ID " + finger.fingerID);
            // A press on no hotspot is not tracked at all.
            return;
        }

        // The dictionary Add calls below throw if this FingerMetrics is still tracked, so a finger
        // must be released before it is pressed again.
        fingersActive.Add(finger);
        // Registered with null and an empty set list before the sets are built, so a finger on a
        // hotspot that waits for a second finger is kept; CheckResults treats a missing key as a
        // finger to drop.
        fingerToActiveSet.Add(finger, null);
        fingerToDetectorSets.Add(finger, new List<TouchDetectorSet>());

        // Must run before CreateDetectorSets, which reads hotspotToFingers to count the fingers
        // already on each hotspot, this one included.
        AssignFingerToHotspots(pressed, finger);

        // Only gestures whose finger count the hotspot now meets get a set; e.g. a second finger
        // on a PINCH hotspot creates the pinch set covering both fingers.
        List<TouchDetectorSet> created = CreateDetectorSets(pressed, finger);
        allDetectorSets.AddRange(created);

        // Also adds shared sets to the earlier fingers' lists, so their updates and releases reach
        // the new set.
        AssignDetectorSetsToFingers(created);

        foreach (TouchDetectorSet detector in created)
        {
            detector.detector.OnTouchStart();
        }

        // Lets a gesture that already has results at touch-down claim the finger straight away.
        CheckResults(finger);

        fingersPressed += 1;
    }

    public void OnFingerMoved(FingerMetrics finger, Vector2 position)
    {

    }

    public void OnFingersUpdated()
    {
        // All detectors advance first, and only then is each finger checked.
        foreach (TouchDetectorSet set in allDetectorSets)
        {
            set.detector.OnTouchChange();
        }

        // Iterates over a copy because CheckResults can remove fingers from fingersActive.
        foreach (FingerMetrics f in new List<FingerMetrics>(fingersActive))
        {
            CheckResults(f);
        }
    }

    public void OnFingerReleased(FingerMetrics finger, Vector2 position)
    {
        // A finger pressed before metrics were required is released without metrics.
        if (finger == null || !fingerToDetectorSets.ContainsKey(finger))
        {
            return;
        }

        // Every set of the finger, shared ones included, is told the touch ended before results
        // are checked, so a gesture that completes on release can still report.
        foreach (TouchDetectorSet set in fingerToDetectorSets[finger])
        {
            set.detector.OnTouchEnd();
        }

        CheckResults(finger);

        // Runs even if CheckResults already removed the finger; RemoveFinger checks each key
        // before using it.
        RemoveFinger(finger);
    }

    /// <summary>
    /// Unlinks the finger everywhere. Its detector sets are removed as whole sets, so a shared set
    /// also disappears from the lists of its other fingers.
    /// </summary>
    private void RemoveFinger(FingerMetrics finger)
    {
        // Remove connections: FINGER -> GESTURE
        if (fingerToDetectorSets.ContainsKey(finger))
        {
            // RemoveDetectorSet takes the set out of this finger's list, so the list shrinks until
            // it is empty; removing from the end avoids shifting elements.
            while(fingerToDetectorSets[finger].Count > 0)
            {
                RemoveDetectorSet(fingerToDetectorSets[finger].last());
            }
        }
        // Remove connections: FINGER -> HOTSPOT
        if (fingerToHotspots.ContainsKey(finger))
        {
            foreach (InteractionHotspot hotspot in fingerToHotspots[finger])
            {
                if (hotspotToFingers.ContainsKey(hotspot))
                {
                    hotspotToFingers[hotspot].Remove(finger);
                    // A hotspot with no fingers left is dropped, so the map holds only touched
                    // hotspots.
                    if (hotspotToFingers[hotspot].Count == 0)
                    {
                        hotspotToFingers.Remove(hotspot);
                    }
                }
            }
        }

        // Remove all occurences of finger
        fingerToDetectorSets.Remove(finger);
        fingerToActiveSet.Remove(finger);
        fingersActive.Remove(finger);
        fingerToHotspots.Remove(finger);
    }

    /// <summary>
    /// Detaches a set from every finger it covers and frees each finger's active slot where it held
    /// this set, so CheckResults can pick another set for those fingers later.
    /// </summary>
    private void RemoveDetectorSet(TouchDetectorSet set)
    {
        if (set == null) return;
        foreach (FingerMetrics finger in set.fingers)
        {
            if (fingerToDetectorSets.ContainsKey(finger))
            {
                fingerToDetectorSets[finger].Remove(set);
            }
            if (fingerToActiveSet.ContainsKey(finger) && fingerToActiveSet[finger] == set)
            {
                fingerToActiveSet[finger] = null;
            }
        }

        allDetectorSets.Remove(set);
    }

    private void CheckResults(FingerMetrics finger)
    {
        // An untracked finger is cleaned up; RemoveFinger tolerates missing keys.
        if (!fingerToActiveSet.ContainsKey(finger) || !fingerToDetectorSets.ContainsKey(finger))
        {
            RemoveFinger(finger);
            return;
        }
        if (fingerToActiveSet[finger] == null)
        {
            // Larger sets are tried first, so a two-finger pinch with results beats one-finger
            // sets; within one size, the earliest set in the finger's list wins.
            for (int n = maxFingers; n >= 1; n--)
            {
                for (int d = 0; d < fingerToDetectorSets[finger].Count; d++)
                {
                    TouchDetectorSet s = fingerToDetectorSets[finger][d];
                    if (s.fingers.Count == n && s.result.HasResults())
                    {
                        AssignDetectorSet(s);
                        return;
                    }
                }
            }
        }
        else
        {
            TouchDetectorSet s = fingerToActiveSet[finger];
            if (s.result.IsFinished())
            {
                // On finish every finger of the gesture is removed, which also ends all other sets
                // those fingers took part in.
                s.hotspot.SendGestureFinished(s.result);
                // Remove this and all other detector sets connected to fingers
                foreach (FingerMetrics f in s.fingers)
                {
                    RemoveFinger(f);
                }
            }
            else if (s.result.IsCanceled())
            {
                s.hotspot.SendGestureCanceled(s.result);
                // On cancel only this set goes; its fingers' active slots become null, so the next
                // check can let another set claim them.
                RemoveDetectorSet(s);
            }
        }
    }

    /// <summary>
    /// Hands every finger of the set to it and collects each different set that was active on those
    /// fingers, once each. The revoked hotspots are notified before the new result is sent.
    /// </summary>
    private void AssignDetectorSet(TouchDetectorSet set)
    {
        List<TouchDetectorSet> revoked = new List<TouchDetectorSet>();

        foreach (FingerMetrics finger in set.fingers)
        {
            TouchDetectorSet otherSet = fingerToActiveSet[finger];
            if (otherSet != null && otherSet != set)
            {
                revoked.AddUnique(otherSet, null);
            }
            fingerToActiveSet[finger] = set;
        }

        foreach(TouchDetectorSet revokedSet in revoked)
        {
            revokedSet.hotspot.SendGestureRevoked(revokedSet.result);
        }
        set.hotspot.SendGestureResult(set.result);
    }

    private void AssignDetectorSetsToFingers(List<TouchDetectorSet> sets)
    {
        DictionaryExtension.OnNew<List<TouchDetectorSet>> onNew = () => new List<TouchDetectorSet>();
        foreach (TouchDetectorSet set in sets)
        {
            foreach (FingerMetrics finger in set.fingers)
            {
                fingerToDetectorSets.GetOrSet(finger, onNew).Add(set);
            }
        }
    }

    private void AssignFingerToHotspots(List<InteractionHotspot> hotspots, FingerMetrics finger)
    {
        DictionaryExtension.OnNew<List<FingerMetrics>> onNewFinger = () => new List<FingerMetrics>();
        fingerToHotspots.SetGuaranteed(finger, hotspots);
        foreach (InteractionHotspot h in hotspots)
        {
            hotspotToFingers.GetOrSet(h, onNewFinger).Add(finger);
        }
    }

    /// <summary>
    /// Over UI the hotspots come from a graphics raycast and screenHotspot is not added; elsewhere
    /// a 2D raycast supplies them and screenHotspot, when set, is appended last.
    /// </summary>
    private List<InteractionHotspot> FindHotspots(FingerMetrics finger, Vector2 position)
    {
        List<InteractionHotspot> found = new List<InteractionHotspot>();
        if (!EventSystem.current.IsPointerOverGameObject(finger.fingerID))
        {
            found.AddRange(oPhysics.ScreenRaycast2DAll<InteractionHotspot>(position, oPhysics.Condition.LOWEST_Z, layerMask));
            found.AddNonNull(screenHotspot);
        }
        else
        {
            found.AddRange(oPhysics.GraphicsRaycastAll<InteractionHotspot>(position, layerMask));
        }
        return found;
    }

    /// <summary>
    /// Each gesture type gets at most one set per call, taken from the first hotspot in the list
    /// that offers it, so hit order decides which hotspot owns a gesture. A type whose
    /// CreateDetector returns null produces no set but still counts as taken.
    /// </summary>
    private List<TouchDetectorSet> CreateDetectorSets(List<InteractionHotspot> hotspots, FingerMetrics finger)
    {
        List<TouchDetectorSet> detectors = new List<TouchDetectorSet>();
        List<GestureType> gestureTypes = new List<GestureType>();

        foreach (InteractionHotspot hotspot in hotspots)
        {
            foreach (GestureHotspotEvent gestureEvent in hotspot.gestures)
            {
                GestureType type = gestureEvent.type;
                int fingerCount = type.GetRequiredFingerCount();
                // Updated even when the gesture is not yet possible, so CheckResults searches up
                // to the largest count any pressed hotspot offers.
                maxFingers = Mathf.Max(maxFingers, fingerCount);
                if (fingerCount <= hotspotToFingers[hotspot].Count && !gestureTypes.Contains(type))
                {
                    gestureTypes.Add(type);

                    TouchDetectorSet set = new TouchDetectorSet();
                    set.detector = type.CreateDetector(settings);
                    if (set.detector != null)
                    {
                        List<FingerMetrics> required = GetFingers(hotspot, fingerCount);
                        detectors.Add(set);
                        set.fingers = required;
                        set.hotspot = hotspot;
                        set.result = set.detector.Setup(required);
                    }
                }
            }
        }
        return detectors;
    }

    /// <summary>
    /// Returns the newest count fingers on the hotspot; e.g. fingers [A, B, C] with count 2 give
    /// [B, C]. The check in CreateDetectorSets keeps count within the list size.
    /// </summary>
    private List<FingerMetrics> GetFingers(InteractionHotspot hotspot, int count)
    {
        return hotspotToFingers[hotspot].GetRange(hotspotToFingers[hotspot].Count - count, count);
    }
}
