using UnityEngine;

/// <summary>
/// A straight segment in local space. If matchStartWithEnd is set, its start is snapped to the
/// other path's end in world space whenever gizmos are drawn.
/// </summary>
public class SimplePath : MonoBehaviour {

    [Header("Base Points")]
    public SimplePath matchStartWithEnd;
    [PositionHandle(Space.Self)]
    public Vector2 start;
    [PositionHandle(Space.Self)]
    public Vector2 end;
    
    [ReadOnly]
    public float length;

    /// <summary>
    /// Should be overriden if the Path sections steps are analysis-dependent.
    /// The default is 1.
    /// </summary>
    public virtual int GetGizmoStepCount() {
        return 1;
    }

    /// <summary>
    /// Converts a percentage from 0 to 1 into a position along the path.
    /// If you have multiple sections in your path, this will probably not work.
    /// </summary>
    public virtual Vector3 GetPosition(float percent) {
        return transform.TransformPoint(Vector3.Lerp(start, end, percent));
    }
    
    /// <summary>
    /// The straight-line distance in local space, even in subclasses that bend; scaling from the
    /// transform is ignored.
    /// </summary>
    public float GetLength() {
        return this.start.distance(end);
    }

    void OnDrawGizmos() {

        if (matchStartWithEnd != null) {
            start = transform.InverseTransformPoint(matchStartWithEnd.transform.TransformPoint(matchStartWithEnd.end));
        }

        // The length is the sum of the drawn world-space segments, so it reflects both the curve
        // and the scale, and is updated only while gizmos are drawn.
        length = 0;
        int gizmoCount = GetGizmoStepCount();
        for (int i = 1; i <= gizmoCount; i++) {
            Vector3 previous = GetPosition((i - 1) / (float)gizmoCount);
            Vector3 next = GetPosition(i / (float)gizmoCount);
            Gizmos.DrawLine(previous, next);
            length += previous.distance(next);
        }
    }
}
