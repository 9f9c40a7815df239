using UnityEngine;

/// <summary>
/// Shorthands on UnityEngine.Random.
/// </summary>
public static class Randomg
{
    private static int temporarySeed = 0;
    private static int returnSeed;

    /// <summary>
    /// Between 0 and max.
    /// </summary>
    public static float Range(float max) => Random.Range(0f, max);
    public static float Range(float min, float max) => Random.Range(min, max);
    /// <summary>
    /// max is exclusive: Range(0, 3) gives 0, 1 or 2.
    /// </summary>
    public static int Range(int min, int max) => Random.Range(min, max);
    public static Vector2 Range(Vector2 min, Vector2 max) => new Vector2(Random.Range(min.x, max.x), Random.Range(min.y, max.y));
    public static float Range01() => Random.Range(0f, 1f);
    public static bool Boolean() => Random.Range(0, 2) == 0;

    /// <summary>
    /// From -max to max, both included.
    /// </summary>
    public static int Symmetrical(int max) => Random.Range(-max, max + 1);
    public static float Symmetrical(float amplitude) => Random.Range(-amplitude, amplitude);
    public static float Symmetrical(float mean, float amplitude) => mean + Symmetrical(amplitude);

    /// <summary>
    /// Draws from a seed of its own until ReturnFromTemporarySeed, so the draws in between are the
    /// same in every session whatever the main sequence did before. The seed moves on with every
    /// use.
    /// </summary>
    public static void UseTemporarySeed()
    {
        // One draw from the main sequence seeds its continuation, so it stays repeatable too.
        returnSeed = Random.Range(int.MinValue, int.MaxValue);
        Random.InitState(temporarySeed++);
    }

    public static void ReturnFromTemporarySeed()
    {
        Random.InitState(returnSeed);
    }
}
