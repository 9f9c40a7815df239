using UnityEngine;

/// <summary>
/// Vector2 constants that UnityEngine.Vector2 lacks.
/// </summary>
public static class V2
{
    public static readonly Vector2 up = new Vector2(0f, 1f);
    public static readonly Vector2 down = new Vector2(0f, -1f);
}
