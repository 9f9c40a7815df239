/*
 * Samples a cubic Bezier curve from the inherited start to end, bent by two local-space control
 * points, and turns a 0..1 percent into a world position. Awake builds a table of 21 sample points
 * and the 20 segment lengths between them. With that table, GetPosition walks it by distance, so
 * equal steps in percent move roughly equal distances along the curve. Without it, GetPosition
 * evaluates the curve at the percent directly. PathExtensions chains a list of paths the same way,
 * weighting each path by its GetLength.
 */
using System.Collections.Generic;
using UnityEngine;

public class BezierPath : SimplePath {
    [Header("Cubic Bezier Points")]
    [PositionHandle(Space.Self)]
    public Vector2 bezierP1;
    [PositionHandle(Space.Self)]
    public Vector2 bezierP2;

    /// <summary>
    /// Set only by Awake; while false, GetPosition skips the tables and evaluates the curve
    /// directly.
    /// </summary>
    public bool cached = false;

    /// <summary>
    /// cachedPositions always holds one more entry than cachedLengths, so points i and i+1 bound
    /// segment i.
    /// </summary>
    public List<Vector3> cachedPositions = new List<Vector3>();
    public List<float> cachedLengths = new List<float>();
    /// <summary>
    /// The sum of cachedLengths, measured in local space before the transform is applied.
    /// </summary>
    public float localLength;

    /// <summary>
    /// The lists are cleared first so that running this again rebuilds the tables instead of
    /// appending to them.
    /// </summary>
    void Awake() {
        cached = true;
        cachedPositions.Clear();
        cachedLengths.Clear();
        localLength = 0;

        int gizmoCount = GetGizmoStepCount();
        for (int i = 1; i <= gizmoCount; i++) {
            Vector3 previous = Bezier.Cubic(Bezier.Cache20[i- 1], start, bezierP1, bezierP2, end);
            Vector3 next = Bezier.Cubic(Bezier.Cache20[i], start, bezierP1, bezierP2, end);
            cachedPositions.Add(previous);
            float len = previous.distance(next);
            localLength += len;
            cachedLengths.Add(len);
            // The final endpoint is added once, after the last segment, which gives the extra
            // entry that closes the table.
            if (i == gizmoCount) {
                cachedPositions.Add(next);
            }
        }
        
    }

    public override int GetGizmoStepCount() {
        return 20;
    }

    public override Vector3 GetPosition(float percent) {

        if (!cached)
        {
            // On the non-cached path, an exact multiple of 1/20 uses the precomputed sample, and a
            // percent outside 0..1 the sample at that end; any other value is evaluated directly.
            if (percent.clamp() * 20 % 1 == 0)
            {
                return transform.TransformPoint(Bezier.Cubic(Bezier.Cache20[((percent.clamp() * 20).roundInt())], start, bezierP1, bezierP2, end));
            }
            return transform.TransformPoint(Bezier.Cubic(percent, start, bezierP1, bezierP2, end));
        }
        else {

            // With empty tables the result is the origin, not a point on the path.
            if (cachedLengths.Count == 0) {
                return Vector3.zero;
            }

            if (percent >= 1f) {
                return transform.TransformPoint(end);
            }
            if (percent <= 0f) {
                return transform.TransformPoint(start);
            }

            // Example: segment lengths 1, 2, 3 and 4 give localLength 10, so percent 0.35 gives
            // len 3.5. Segment 0 leaves 2.5 and segment 1 leaves 0.5. Segment 2 then blends from
            // point 2 to point 3 by 0.5/3, about 0.17.
            float len = localLength * percent.clamp();
            for (int i = 0; i < cachedLengths.Count; i++) {
                // The small tolerance stops rounding leftovers at a segment boundary from stepping
                // past the last segment. The tiny term added in the divisor below keeps a
                // zero-length segment from dividing by zero.
                if (len > cachedLengths[i] + 0.00001f) {
                    len -= cachedLengths[i];
                }
                else {
                    return transform.TransformPoint(Vector3.Lerp(cachedPositions[i], cachedPositions[i + 1], (len / (cachedLengths[i] + 0.000001f)).clamp()));
                }
            }
            // Reached only if the subtraction loop runs through every segment without landing in
            // one.
            Debug.LogWarning("Could not get position of list of cached lines for some reason :( given percent: " + percent);
        }

        return Vector3.zero;
    }
}

public static class PathExtensions {
    /// <summary>
    /// GetLength is the straight start-to-end distance of each path, so a curved path is weighted
    /// by its chord, not by its sampled length.
    /// </summary>
    public static Vector3 GetPosition(this IList<SimplePath> listOfPaths, float percent) {
        
        if (listOfPaths.Count == 0) { //  Really bad, but I'll let it slide
            return Vector3.zero;
        }
        
        if (percent >= 1f) {
            return listOfPaths.last().GetPosition(1);
        }
        if (percent <= 0f) {
            return listOfPaths[0].GetPosition(0);
        }

        float totalTheoreticalLength = 0;
        foreach(SimplePath path in listOfPaths) {
            totalTheoreticalLength += path.GetLength();
        }

        // Example: lengths 4 and 6 at percent 0.5 give len 5. The first path consumes 4, and the
        // second returns its point at about 1/6.
        float len = totalTheoreticalLength * percent.clamp();

        foreach (SimplePath path in listOfPaths) {
            if (len > path.GetLength() + 0.00001f) {
                len -= path.GetLength();
            }
            else {
                return path.GetPosition((len / (path.GetLength() + 0.00001f)).clamp());
            }
        }
        Debug.LogWarning("Could not get position of list of paths for some reason :( percent given was: " + percent);
        return Vector3.zero;
    }
}
