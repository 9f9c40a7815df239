using UnityEngine;

/// <summary>
/// Vector and colour helpers. Each returns a new value; the receiver is a copy and stays as it is.
/// </summary>
public static class VectorExtension
{
    #region Set
    public static Color seta(this Color color, float a)
    {
        color.a = a;
        return color;
    }

    public static Vector2 sety(this Vector2 v, float y)
    {
        v.y = y;
        return v;
    }

    public static Vector3 setz(this Vector3 v, float z)
    {
        v.z = z;
        return v;
    }
    #endregion

    #region Cast
    /// <summary>
    /// Drops z.
    /// </summary>
    public static Vector2 castxy(this Vector3 v) => new Vector2(v.x, v.y);

    /// <summary>
    /// Places the vector in the xy-plane, at z 0.
    /// </summary>
    public static Vector3 castxy(this Vector2 v) => new Vector3(v.x, v.y, 0f);
    #endregion

    #region Arithmetic
    public static Vector3 flipy(this Vector3 v) => new Vector3(v.x, -v.y, v.z);

    /// <summary>
    /// Component-wise: (1, 2, 3).times((2, 2, 0)) gives (2, 4, 0).
    /// </summary>
    public static Vector3 times(this Vector3 v, Vector3 other) => new Vector3(v.x * other.x, v.y * other.y, v.z * other.z);

    public static Vector2 timesx(this Vector2 v, float x) => new Vector2(v.x * x, v.y);

    /// <summary>
    /// Component-wise; a zero component of other gives infinity or NaN.
    /// </summary>
    public static Vector2 divide(this Vector2 v, Vector2 other) => new Vector2(v.x / other.x, v.y / other.y);
    public static Vector3 divide(this Vector3 v, Vector3 other) => new Vector3(v.x / other.x, v.y / other.y, v.z / other.z);
    #endregion

    #region Geometry
    /// <summary>
    /// Signed angle in degrees from v to other, counterclockwise positive, in (-180, 180]:
    /// right.angle(up) gives 90, up.angle(right) gives -90.
    /// </summary>
    public static float angle(this Vector2 v, Vector2 other)
    {
        float cross = v.x * other.y - v.y * other.x;
        float dot = v.x * other.x + v.y * other.y;
        return Mathf.Atan2(cross, dot) * 180f / (float)System.Math.PI;
    }

    public static float distance(this Vector2 a, Vector2 b) => (b - a).magnitude;
    public static float distance(this Vector3 a, Vector3 b) => (b - a).magnitude;

    public static float sqrDistance(this Vector2 a, Vector2 b) => (b - a).sqrMagnitude;
    public static float sqrDistance(this Vector3 a, Vector3 b)
    {
        Vector3 d = b - a;
        return d.x * d.x + d.y * d.y + d.z * d.z;
    }

    /// <summary>
    /// Turned a quarter clockwise: up gives right.
    /// </summary>
    public static Vector2 perpR(this Vector2 v) => new Vector2(v.y, -v.x);

    /// <summary>
    /// Turned a quarter counterclockwise about the z axis, in the xy-plane: right gives up.
    /// </summary>
    public static Vector3 perpLz(this Vector3 v) => new Vector3(-v.y, v.x, 0f);

    /// <summary>
    /// The point halfway between a and b.
    /// </summary>
    public static Vector2 center(this Vector2 a, Vector2 b) => (a + b) / 2f;
    #endregion
}
