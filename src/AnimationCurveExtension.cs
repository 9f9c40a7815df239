/*
 * Extension methods that reset an AnimationCurve to a preset easing shape running from (0,0) to
 * (1,1). Each method first strips every existing key and then adds two to four fresh keyframes, so
 * the result never depends on what the curve held before. Keyframe(time, value) leaves both
 * tangents at zero, while the four-argument form sets the in and out tangents; steep end tangents
 * and extra middle keys decide how sharply the curve accelerates, decelerates, dips or overshoots.
 * The "Out" presets mirror the "In" presets: a key at (t, v) becomes one at (1 - t, 1 - v).
 */
using UnityEngine;

public static class AnimationCurveExtension
{
    public static void setEaseIn(this AnimationCurve v)
    {
        // Removing key 0 until none are left empties the curve, so the AddKey calls below build
        // the whole shape instead of mixing with old keys.
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f);
        // A flat start and a 2.5 tangent at the end make progress slow at first and fast near t =
        // 1.
        Keyframe k1 = new Keyframe(1f, 1f, 2.5f, 2.5f);
        v.AddKey(k0);
        v.AddKey(k1);
    }
    public static void setEaseInModerate(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f);
        // The middle key holds progress at 0.12 by t = 0.6, so most of the rise happens in the
        // last 40% and arrives with a tangent of 4.
        Keyframe k1 = new Keyframe(0.6f, 0.12f, 0.62f, 0.62f);
        Keyframe k2 = new Keyframe(1f, 1f, 4f, 4f);
        v.AddKey(k0);
        v.AddKey(k1);
        v.AddKey(k2);
    }
    public static void setEaseInStrong(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f);
        // Progress is only 0.04 at t = 0.7, so nearly everything happens in the last 30% and ends
        // on a 9 tangent.
        Keyframe k1 = new Keyframe(0.7f, 0.04f, 0.17f, 0.17f);
        Keyframe k2 = new Keyframe(1f, 1f, 9f, 9f);
        v.AddKey(k0);
        v.AddKey(k1);
        v.AddKey(k2);
    }

    public static void setEaseInBouncy(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f);
        // The shape matches setEaseIn with a steeper end tangent of 4 instead of 2.5.
        Keyframe k1 = new Keyframe(1f, 1f, 4f, 4f);
        v.AddKey(k0);
        v.AddKey(k1);
    }
    public static void setEaseInStrongBouncy(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f);
        // The middle key at value -0.025 with a negative tangent makes the curve dip slightly
        // below zero before it rises.
        Keyframe k1 = new Keyframe(0.58f, -0.025f, -0.1f, -0.1f);
        Keyframe k2 = new Keyframe(1f, 1f, 6.5f, 6.5f);
        v.AddKey(k0);
        v.AddKey(k1);
        v.AddKey(k2);
    }

    public static void setEaseOut(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        // Mirror of setEaseIn: the 2.5 tangent sits at the start, so motion is fast first and
        // flattens out at t = 1.
        Keyframe k0 = new Keyframe(0f, 0f, 2.5f, 2.5f);
        Keyframe k1 = new Keyframe(1f, 1f);
        v.AddKey(k0);
        v.AddKey(k1);
    }
    public static void setEaseOutModerate(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f, 4f, 4f);
        // Mirror of (0.6, 0.12): 1 - 0.6 = 0.4 and 1 - 0.12 = 0.88, so 88% of the progress happens
        // in the first 40% of the time.
        Keyframe k1 = new Keyframe(0.4f, 0.88f, 0.62f, 0.62f);
        Keyframe k2 = new Keyframe(1f, 1f);
        v.AddKey(k0);
        v.AddKey(k1);
        v.AddKey(k2);
    }
    public static void setEaseOutStrong(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f, 9f, 9f);
        // Mirror of (0.7, 0.04): by t = 0.3 the curve is already at 0.96.
        Keyframe k1 = new Keyframe(0.3f, 0.96f, 0.17f, 0.17f);
        Keyframe k2 = new Keyframe(1f, 1f);
        v.AddKey(k0);
        v.AddKey(k1);
        v.AddKey(k2);
    }

    public static void setEaseOutBouncy(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        // The same as setEaseOut but with a start tangent of 4.
        Keyframe k0 = new Keyframe(0f, 0f, 4f, 4f);
        Keyframe k1 = new Keyframe(1f, 1f);
        v.AddKey(k0);
        v.AddKey(k1);
    }
    public static void setEaseOutStrongBouncy(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f, 6.5f, 6.5f);
        // The middle key at 1.025 overshoots the end value, then the curve settles back to 1.
        Keyframe k1 = new Keyframe(0.42f, 1.025f, -0.1f, -0.1f);
        Keyframe k2 = new Keyframe(1f, 1f);
        v.AddKey(k0);
        v.AddKey(k1);
        v.AddKey(k2);
    }

    public static void setEaseInOut(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        // With zero tangents at both ends the curve is a plain S shape that eases in and out.
        Keyframe k0 = new Keyframe(0f, 0f);
        Keyframe k1 = new Keyframe(1f, 1f);
        v.AddKey(k0);
        v.AddKey(k1);
    }

    public static void setEaseInOutStrong(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f);
        // The flat-tangent keys at 0.35 and 0.65 hold the value near 0 and near 1, so the
        // transition is squeezed into the middle 30% of the time.
        Keyframe k1 = new Keyframe(0.35f, 0.02f, 0.15f, 0.15f);
        Keyframe k2 = new Keyframe(0.65f, 0.98f, 0.15f, 0.15f);
        Keyframe k3 = new Keyframe(1f, 1f);
        v.AddKey(k0);
        v.AddKey(k1);
        v.AddKey(k2);
        v.AddKey(k3);
    }
    public static void setEaseInOutModerate(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f);
        // The keys sit wider apart than in setEaseInOutStrong (0.25 and 0.75), so the rise is
        // spread over the middle half.
        Keyframe k1 = new Keyframe(0.25f, 0.015f, 0.15f, 0.15f);
        Keyframe k2 = new Keyframe(0.75f, 0.985f, 0.15f, 0.15f);
        Keyframe k3 = new Keyframe(1f, 1f);
        v.AddKey(k0);
        v.AddKey(k1);
        v.AddKey(k2);
        v.AddKey(k3);
    }

    public static void setEaseInOutBouncy(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f);
        // The middle keys use zero tangents at -0.05 and 1.05, so the curve dips below 0 early and
        // overshoots 1 late.
        Keyframe k1 = new Keyframe(0.2f, -0.05f);
        Keyframe k2 = new Keyframe(0.8f, 1.05f);
        Keyframe k3 = new Keyframe(1f, 1f);
        v.AddKey(k0);
        v.AddKey(k1);
        v.AddKey(k2);
        v.AddKey(k3);
    }

    public static void setEaseInOutStrongBouncy(this AnimationCurve v)
    {
        while (v.keys.Length != 0)
        {
            v.RemoveKey(0);
        }
        Keyframe k0 = new Keyframe(0f, 0f);
        // The negative tangents at the dip and overshoot keys give a smaller dip and overshoot
        // than setEaseInOutBouncy.
        Keyframe k1 = new Keyframe(0.35f, -0.02f, -0.14f, -0.14f);
        Keyframe k2 = new Keyframe(0.65f, 1.02f, -0.14f, -0.14f);
        Keyframe k3 = new Keyframe(1f, 1f);
        v.AddKey(k0);
        v.AddKey(k1);
        v.AddKey(k2);
        v.AddKey(k3);
    }
}
