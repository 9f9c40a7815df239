/*
 * Extension methods on int, short, byte, float and double for bit tests and edits, min/max/clamp,
 * range mapping, rounding and number formatting. Most are standalone one-liners, but several build
 * on each other: maximize and minimize call max and min, map calls percent, and the string
 * formatters call roundInt and GetCulture. Float mapping clamps through percent and scales like
 * interpolate, while normalize is the unclamped variant. Every string formatter here uses one
 * cached Dutch culture.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class PrimitiveExtenstion
{

    /// <summary>
    /// Cached culture, created on the first GetCulture call and reused for every later format.
    /// </summary>
    static CultureInfo cult;
    /// <summary>
    /// Returns the nl-NL culture, so formatted numbers use '.' to group thousands and ',' for
    /// decimals.
    /// </summary>
    static CultureInfo GetCulture()
    {
        if (cult == null) cult = new CultureInfo("nl-NL");
        if (cult == null) cult = new CultureInfo("en-EN", false);
        return cult;
    }


    #region Int

    /// <summary>
    /// Floors the base-2 logarithm and adds one: 8 gives log 3, so 4 bits; 7 gives log about 2.81,
    /// floored to 2, so 3 bits.
    /// </summary>
    public static int bitsNeeded(this int b)
    {
        return (floorInt(Mathf.Log(b, 2))) + 1;
    }
    /// <summary>
    /// Is bit at position on?
    /// </summary>
    public static bool getBit(this int b, int position)
    {
        // Shifts a single 1 to position and masks with it: for b = 6 (binary 110), position 1 is
        // on and position 0 is off.
        return (b & (1 << position)) != 0;
    }

    /// <summary>
    /// Is bit at position on?
    /// </summary>
    public static bool getBit(this short b, int position)
    {
        return (b & (1 << position)) != 0;
    }

    /// <summary>
    /// Is bit at position on?
    /// </summary>
    public static bool getBit(this byte b, int position)
    {
        return (b & (1 << position)) != 0;
    }
    


    /// <summary>
    /// Results are cast back to byte, so only positions 0 to 7 can change the value.
    /// </summary>
    public static byte setBit(this byte b, int position, bool state) { if (!state) { return b.setBit0(position); } else { return b.setBit1(position); } }
    public static byte setBit1(this byte b, int position) => (byte)(b | (1 << position));
    public static byte setBit0(this byte b, int position) => (byte)(b & ~(1 << position));



    /// <summary>
    /// Set bit at position on or off (off for state = false)
    /// </summary>
    public static int setBit(this int b, int position, bool state) { if (!state) { return setBit0(b, position); } else { return setBit1(b, position); } }

    /// <summary>
    /// Turn bit at position on
    /// </summary>
    public static int setBit1(this int b, int position) => b | (1 << position);

    /// <summary>
    /// Turn bit at position off
    /// </summary>
    public static int setBit0(this int b, int position) => b & ~(1 << position);

    /// <summary>
    /// Writes the larger of the two into other, so repeated calls keep a running maximum: with
    /// other = 3, 5.maximize(ref other) leaves other at 5.
    /// </summary>
    public static void maximize(this int main, ref int other) => other = max(main, other);
    public static void minimize(this int main, ref int other) => other = min(main, other);

    public static int max(this int main, int other) { if (main > other) return main; else return other; }
    public static int min(this int main, int other) { if (main < other) return main; else return other; }
    public static int clamp(this int main, int min, int max) { if (main < min) return min; if (main > max) return max; else return main; }
    public static int abs(this int main) { if (main > 0) return main; else return -main; }
    /// <summary>
    /// Only values above zero give 1; zero and negatives give -1.
    /// </summary>
    public static int sign(this int main) { if (main > 0) return 1; else return -1; }

    /// <summary>
    /// percent is an int factor, not a fraction: 0 returns main, 1 returns target, and 2 goes twice
    /// the distance.
    /// </summary>
    public static int lerp(this int main, int target, int percent) => main + (target - main) * percent;
    public static int mutate(this int main, int max) => main + Randomg.Symmetrical(max);

    public static string toFormattedString(this int number)
    {
        // Format n0 adds group separators and no decimals; with the Dutch culture, 1234567 becomes
        // 1.234.567.
        return number.ToString("n0", GetCulture());
    }



    #endregion



    #region Float

    /// <summary>
    /// Works whichever bound is larger: for 5 between 10 and 0 the first branch tests 5 &gt; 0, and
    /// for 5 between 0 and 10 the second branch tests 5 &lt; 10. A value equal to other2 always
    /// gives false.
    /// </summary>
    public static bool isBetween(this float main, float other1, float other2) { if (main < other1) return main > other2; else return main < other2; }
    /// <summary>
    /// Both ends are exclusive: a difference of exactly range does not count as approximate.
    /// </summary>
    public static bool isApproximately(this float main, float other, float range) => main < other + range && main > other - range;
    public static bool isApproximately(this float main, float other) => Mathf.Abs(main - other) < 0.00001f;
    public static void maximize(this float main, ref float other) => other = max(main, other);
    public static void minimize(this float main, ref float other) => other = min(main, other);



    /// <summary>
    /// Unclamped: 15 in 10..20 gives 0.5, while 25 gives 1.5.
    /// </summary>
    public static float normalize(this float value, float min, float max) => (value - min) / (max - min);
    /// <summary>
    /// Clamps through percent, then scales into the target range: 15 from 10..20 into 0..100 gives
    /// 50, and 25 is capped at 100.
    /// </summary>
    public static float map(this float value, float fromMin, float fromMax, float toMin, float toMax) => toMin + value.percent(fromMin, fromMax) * (toMax - toMin);
    public static float normalize(this float value, float max) => (value) / (max);

    public static float percent(this float value, float min, float max) => Mathf.Clamp01((value - min) / (max - min));
    public static float percent(this float value, float max) => Mathf.Clamp01((value) / (max));

    /// <summary>
    /// Inverse of the three-argument normalize: 0.5 over 10..20 gives 15. The Vector and Color
    /// overloads apply the same formula per component without clamping.
    /// </summary>
    public static float interpolate(this float value, float min, float max) => value * (max - min) + min;
    public static Vector2 interpolate(this float value, Vector2 min, Vector2 max) => value * (max - min) + min;
    public static Vector3 interpolate(this float value, Vector3 min, Vector3 max) => value * (max - min) + min;
    public static Color interpolate(this float value, Color min, Color max) => value * (max - min) + min;

    public static float max(this float main, float other) { if (main > other) return main; else return other; }
    public static float min(this float main, float other) { if (main < other) return main; else return other; }
    public static float clamp(this float main, float min, float max) { if (main < min) return min; if (main > max) return max; else return main; }
    /// <summary>
    /// The lower bound is fixed at 0; the parameterless overload also fixes the upper bound at 1.
    /// </summary>
    public static float clamp(this float main, float max) { if (main < 0) return 0; if (main > max) return max; else return main; }
    public static float clamp(this float main) { if (main < 0) return 0; if (main > 1) return 1; else return main; }
    public static float abs(this float main) { if (main > 0) return main; else return -main; }
    public static float sign(this float main) { if (main > 0) return 1; else return -1; }

    public static float floor(this float main) => Mathf.Floor(main);
    public static float ceil(this float main) => Mathf.Ceil(main);
    public static float round(this float main) => Mathf.Round(main);

    /// <summary>
    /// Rounds down: 2.7 gives 2 and -2.7 gives -3.
    /// </summary>
    public static int floorInt(this float main) => (int)Mathf.Floor(main);
    public static int ceilInt(this float main) => (int)Mathf.Ceil(main);
    /// <summary>
    /// Mathf.RoundToInt sends halves to the even integer, so 2.5 gives 2; the double roundInt below
    /// sends halves upward instead.
    /// </summary>
    public static int roundInt(this float main) => Mathf.RoundToInt(main);

    public static float lerp(this float main, float target, float percent) => main + (target - main) * percent;
    /// <summary>
    /// Adds whatever Randomg.Symmetrical returns for max; the int and double overloads do the same.
    /// </summary>
    public static float mutate(this float main, float max) => main + (Randomg.Symmetrical(max));

    public static string toNumberString(this float number, int decimals = 0)
    {
        // Zero decimals rounds first and uses format d, which has no group separators: 1234.6
        // gives 1235, whereas toFormattedString would give 1.235.
        if (decimals == 0) return roundInt(number).ToString("d", GetCulture());
        // Other counts use format n with that many decimals: 1234.5 with one decimal gives
        // 1.234,5.
        return number.ToString("n" + decimals, GetCulture());
    }

    #endregion

    #region Double

    public static void maximize(this double main, ref double other) => other = max(main, other);
    public static void minimize(this double main, ref double other) => other = min(main, other);

    public static double normalize(this double value, double min, double max) => (value - min) / (max - min);
    public static double normalize(this double value, double max) => (value) / (max);

    /// <summary>
    /// Clamps with explicit comparisons rather than Mathf.Clamp01, so the result stays in 0..1
    /// without narrowing to float.
    /// </summary>
    public static double percent(this double value, double min, double max) { if (value < min) return 0; if (value > max) return 1; return (value - min) / (max - min); }
    public static double percent(this double value, double max) { if (value < 0) return 0; if (value > max) return 1; return (value) / (max); }

    public static double interpolate(this double value, double min, double max) => value * (max - min) + min;

    public static double max(this double main, double other) { if (main > other) return main; else return other; }
    public static double min(this double main, double other) { if (main < other) return main; else return other; }
    public static double clamp(this double main, double min, double max) { if (main < min) return min; if (main > max) return max; else return main; }
    public static double clamp(this double main, double max) { if (main < 0) return 0; if (main > max) return max; else return main; }
    public static double clamp(this double main) { if (main < 0) return 0; if (main > 1) return 1; else return main; }
    public static double abs(this double main) { if (main > 0) return main; else return -main; }
    public static double sign(this double main) { if (main > 0) return 1; else return -1; }

    public static double floor(this double main) => Math.Floor(main);
    public static double ceil(this double main) => Math.Ceiling(main);
    public static double round(this double main) => Math.Round(main);

    public static int floorInt(this double main) => (int)Math.Floor(main);
    public static int ceilInt(this double main) => (int)Math.Ceiling(main);
    /// <summary>
    /// Halves round toward positive infinity: 2.5 gives 3, and -2.5 gives -2 because -2.5 minus its
    /// floor of -3 is 0.5.
    /// </summary>
    public static int roundInt(this double main) { if (main - Math.Floor(main) >= 0.5) return ceilInt(main); else return floorInt(main); }

    public static double lerp(this double main, double target, double percent) => main + (target - main) * percent;
    /// <summary>
    /// max is narrowed to float for the call, and the result is added as a double.
    /// </summary>
    public static double mutate(this double main, double max) => main + (Randomg.Symmetrical((float)max));

    public static string toNumberString(this double number, int decimals = 0)
    {
        // Uses the double roundInt above, so 2.5 prints 3 where the float version prints 2.
        if (decimals == 0) return roundInt(number).ToString("d", GetCulture());
        return number.ToString("n" + decimals, GetCulture());
    }

    #endregion

}
