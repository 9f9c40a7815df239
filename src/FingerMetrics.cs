/*
 * Accumulates per-finger measurements from each sample passed to AddPoint: a smoothed point,
 * screen-scaled path length, largest raw spread from the first sample, and turning angle.
 * FingerManager creates one per finger when metrics are required, feeds it each sample, calls End
 * on release, and calls the static Update every frame to refresh screenDimensions.
 */
using UnityEngine;
using System.Collections.Generic;

// All of the metrics that could be useful in calculating gestures
public class FingerMetrics {
    public int fingerID { get; private set; }
    public List<Vector2> history { get; private set; }
    public Vector2 startingPoint{ get; private set; }
    public Vector2 smoothPoint{ get; private set; }
    public float distanceTraveled{ get; private set;}
    public float angleTraveled{ get; private set;}
    public float angleChange { get; private set; }
    public float size { get; private set; }
    public float startTime { get; private set; }
    private float timeEnded = 0;

    /// <summary>
    /// Until End is called this reads the current Time.time, so an open finger's duration keeps
    /// growing.
    /// </summary>
    public float endTime { get {
            if (!ended) return Time.time;
            return timeEnded;
        } }
    public bool ended { get; private set; }

    public static Vector2 screenDimensions;

    public FingerMetrics(int fingerID){
        this.fingerID = fingerID;

        history = new List<Vector2>();
        startingPoint = Vector2.zero;
        smoothPoint = Vector2.zero;
        distanceTraveled = 0;
        angleTraveled = 0;
        angleChange = 0;
        size = 0;
        startTime = Time.time;
        timeEnded = Time.time;
        ended = false;

    }

    public static void Update(){
        screenDimensions = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
    }

    public void AddPoint(Vector2 point){
        // After End, further samples are ignored so the recorded path stays fixed.
        if (ended) return;
        history.Add(point);

        int historySize = history.Count;

        // The first sample seeds the smoothed, previous and starting points and adds no distance.
        if (historySize == 1) {
            previousSmoothPoint = point;
            smoothPoint = point;
            startingPoint = point;
            return;
        } 
        previousSmoothPoint = smoothPoint;
        // Each new sample moves the smoothed point 40% toward it: from (0,0), a sample at (10,0)
        // gives (4,0), and that step of 4 is scaled by screenDimensions before being added to
        // distanceTraveled.
        smoothPoint = point * 0.4f + smoothPoint * 0.6f;

        Vector2 pointTraveledDistance = smoothPoint - previousSmoothPoint;
        distanceTraveled += pointTraveledDistance.divide(screenDimensions).magnitude;

        size = Mathf.Max (size, (point - startingPoint).magnitude);


        if (historySize > 2) {
            Vector2 firstPointTraveledDistance = smoothPoint - startingPoint;
            Vector2 pastPointTraveledDistance = previousSmoothPoint - startingPoint;

            // If we are past at least a second point, then we are moving
            if (pointTraveledDistance.sqrMagnitude > 32 && firstPointTraveledDistance.sqrMagnitude > 8 && pastPointTraveledDistance.sqrMagnitude > 8) {
                angleChange = pastPointTraveledDistance.angle (firstPointTraveledDistance);
                angleTraveled += Mathf.Abs (angleChange);
            }
        }
    }

    // The time between the first addPoint() call and the end() call
    public float GetDuration(){
        if (ended) {
            return endTime - startTime;
        } else {
            return Time.time - startTime;
        }
    }

    public void End(){
        ended = true;
        timeEnded = Time.time;
    }

    public Vector2 previousSmoothPoint;
}
