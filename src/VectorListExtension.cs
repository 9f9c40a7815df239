using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Point-list helpers; merge and offset expect at least one point, since both read the first or
/// last element without checking.
/// </summary>
public static class VectorListExtension
{
    // distance squared
    public static List<Vector3> merge(this List<Vector3> points, float mergeDistanceSqr)
    {
        var newpoints = new List<Vector3>();
        var last = points[0];
        newpoints.Add(last);
        // Only interior points are tested here; the final point is handled after the loop so it is
        // always kept exactly.
        for (int i = 1; i < points.Count - 1; i++)
        {
            var current = points[i];
            if (last.sqrDistance(current) > mergeDistanceSqr)
            {
                last = current;
                newpoints.Add(current);
            }
        }
        // Now check the last point of the bunch
        if (newpoints.Count <= 1 || newpoints.last().sqrDistance(points.last()) > mergeDistanceSqr)
        {
            newpoints.Add(points.last());
        }
        else
        {
            // The last kept point, past the start, is within range of the true end, so it is
            // replaced by the end point rather than adding a near-duplicate.
            newpoints[newpoints.Count - 1] = points.last();
        }
        return newpoints;
    }

    // distance squared
    public static List<Vector2> merge(this List<Vector2> points, float mergeDistanceSqr)
    {
        var newpoints = new List<Vector2>();
        var last = points[0];
        newpoints.Add(last);
        for (int i = 1; i < points.Count - 1; i++)
        {
            var current = points[i];
            if (last.sqrDistance(current) > mergeDistanceSqr)
            {
                last = current;
                newpoints.Add(current);
            }
        }
        // Now check the last point of the bunch
        if (newpoints.Count <= 1 || newpoints.last().sqrDistance(points.last()) > mergeDistanceSqr)
        {
            newpoints.Add(points.last());
        }
        else
        {
            newpoints[newpoints.Count - 1] = points.last();
        }
        return newpoints;
    }

    public static List<Vector2> offset(this List<Vector2> points, float offsetRight)
    {
        if (points.Count <= 1)
        {
            return new List<Vector2>(points);
        }

        var newpoints = new List<Vector2>();
        // Each end point shifts along the perpendicular of its only segment; with a negative
        // offsetRight the shift goes to the other side.
        newpoints.Add(points[0] + (points[1] - points[0]).normalized.perpR() * offsetRight);

        for (int i = 1; i < points.Count - 1; i++)
        {
            var point = points[i];
            // Calculate the offset in the perpendicular direction from the target point

            // Between current & before
            var pointb = point + (point - points[i - 1]).normalized.perpR() * offsetRight;
            // Between current & after
            var pointa = point + (points[i + 1] - point).normalized.perpR() * offsetRight;

            // Interior points take the midpoint of the two segment offsets, e.g. a right-angle
            // corner gives a point between the two shifted edges.
            newpoints.Add(pointb.center(pointa));
        }
        newpoints.Add(points.last() + (points.last() - points[points.Count - 2]).normalized.perpR() * offsetRight);
        return newpoints;
    }
    public static void extend(this List<Vector2> points, float extendBy)
    {
        if (points.Count <= 1)
        {
            return;
        }
        // Pushes each end outward along its end segment, in place; a list of one or zero points is
        // left unchanged.
        points[0] += (points[0] - points[1]).normalized * extendBy;
        points[points.Count - 1] += (points[points.Count - 1] - points[points.Count - 2]).normalized * extendBy;
    }
}
