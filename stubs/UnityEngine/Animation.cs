// Stand-in for the Unity engine's AnimationCurve and Keyframe (UnityEngine), written for this project: keys with tangents and Hermite evaluation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        internal float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) : this(time, value, 0, 0) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        readonly List<Keyframe> list = new List<Keyframe>();
        internal AnimationCurve() { }

        public Keyframe[] keys => list.ToArray();

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float slope = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
            var c = new AnimationCurve();
            c.AddKey(new Keyframe(timeStart, valueStart, 0, slope));
            c.AddKey(new Keyframe(timeEnd, valueEnd, slope, 0));
            return c;
        }

        // Keys stay sorted by time; a key at a time that already has one is refused (-1), as in Unity.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < list.Count && list[i].time < key.time) i++;
            if (i < list.Count && list[i].time == key.time) return -1;
            list.Insert(i, key);
            return i;
        }

        public void RemoveKey(int index) => list.RemoveAt(index);

        // Clamped outside the keys; cubic Hermite between them, using out- and in-tangents.
        public float Evaluate(float time)
        {
            if (list.Count == 0) return 0;
            if (time <= list[0].time) return list[0].value;
            if (time >= list[list.Count - 1].time) return list[list.Count - 1].value;
            int i = 1;
            while (list[i].time < time) i++;
            Keyframe a = list[i - 1], b = list[i];
            float dt = b.time - a.time, t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value; // stepped
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
                 + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
        }
    }
}
