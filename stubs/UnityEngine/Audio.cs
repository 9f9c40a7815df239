// Stand-in for the Unity engine's audio types (UnityEngine: AudioClip, AudioSource, AudioListener, AudioLowPassFilter), written for this project: holders that play nothing.
namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        internal AudioSource() { }
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public float time { get; private set; }
        public bool isPlaying { get; private set; }

        // Without a clip there is nothing to play, as in Unity.
        public void Play() { time = 0; isPlaying = clip != null; }
        public void Stop() { time = 0; isPlaying = false; }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1;
    }

    public class AudioLowPassFilter : Behaviour
    {
        internal AudioLowPassFilter() { }
        public float cutoffFrequency { get; set; } = 5000;
    }
}
