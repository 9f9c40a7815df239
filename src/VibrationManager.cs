using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Using the vibration library support from Unity can be somewhat cumbersome.
/// The <code>VibrationManager</code> attempts to simplify this with a utility wrapper
/// that only expects to be used like <code>VibrationManager.Vibrate()</code>.
/// 
/// Since this vibration manager uses native calls, this will only work on Android
/// phones. In the editor or on the standalone it will call <code>Handheld.Vibrate()</code>.
/// 
/// Vibration on Android requires special permissions. Make sure you check the
/// <code>VIBRATE</code> permission in your project's player settings.
/// </summary>
public class VibrationManager : MonoBehaviour {
    /// <summary>
    /// A vibration queued for Time.time at or after its time. The base type means the default short
    /// vibration.
    /// </summary>
    public class VibrationJob {
        public float time;
    }
    public class LengthyVibrationJob : VibrationJob {
        public long ms;
    }
    public class PatternedVibrationJob : VibrationJob {
        public long[] pattern;
        public int repeat;
    }
    List<VibrationJob> vibrationJobs = new List<VibrationJob>();

    private static FakeAndroidJavaClass unityPlayer;
    private static FakeAndroidJavaObject currentActivity;
    private static FakeAndroidJavaObject vibrator;
    private static bool initialized;
    private static bool success = false;
    private static bool quit = false;
    public bool useFallback;
    
    private static VibrationManager instance;
    
    private void Awake()
    {
        // The newest Awake replaces the static instance.
        instance = this;
        this.CustomAwake();
    }
    
    //  creates an instance if necessary, returns instance
    public static VibrationManager Get() {
        if (instance == null) {
            instance = FindObjectOfType<VibrationManager>();
        }
        if (instance == null) {
            GameObject go = new GameObject();
            go.name = "VibrationManager";
            instance = go.AddComponent<VibrationManager>();
        }
        return instance;
    }

    void OnDestroy() { //  just in case
        if (instance == this)
            instance = null;
    }

    private void CustomAwake() {
        Initialize();
        // With neither a native vibrator nor the fallback, every later delayed call and Update is
        // skipped for good.
        if (!success && !useFallback) { //  on Android or Editor or else: on different device
            quit = true;
        }
    }

    private static void Initialize()
    {
        if (initialized) { //  only initialize once
            return;
        }

        // Set before the attempt, so a failure is never retried. success becomes true only if
        // every lookup returned non-null or an exception was caught.
        initialized = true;
        try {
            unityPlayer = new FakeAndroidJavaClass("com.unity3d.player.UnityPlayer");
            if (unityPlayer == null) {
                return;
            }
            
            currentActivity = unityPlayer.GetStatic<FakeAndroidJavaObject>("currentActivity");
            if (currentActivity == null) { 
                return;
            }

            vibrator = currentActivity.Call<FakeAndroidJavaObject>("getSystemService", "vibrator");
            if (vibrator == null) {
                return;
            }
        } catch (Exception e) {
            Debug.Log("Could not load Android vibrator: " + e);
        }

        success = true;
    }

    private void Update() {
        if (quit) {
            return;
        }
        // RemoveAt(i) without stepping i back skips the job that follows a removed one until the
        // next frame.
        for (int i = 0; i < vibrationJobs.Count; i++) {
            if (vibrationJobs[i].time <= Time.time) {
                Vibrate(vibrationJobs[i]);
                vibrationJobs.RemoveAt(i);
            }
        }
    }

    private static void Vibrate(VibrationJob job) {
        if (job is LengthyVibrationJob) {
            Vibrate((job as LengthyVibrationJob).ms);
        }
        else if (job is PatternedVibrationJob) {
            PatternedVibrationJob patternJob = job as PatternedVibrationJob;
            Vibrate(patternJob.pattern, patternJob.repeat);
        }
        else {
            Vibrate();
        }
    }

    /// <summary>
    /// Cause the device to vibrate for a short amount of time. If a device doesn't
    /// have the vibrator, this method will do nothing.
    /// </summary>
    public static void Vibrate() {
        Initialize();
        // success alone is not enough; the native call also needs isAndroid, which is always false
        // here, so only the fallback branch can run.
        if (isAndroid() && success) {
            vibrator.Call("vibrate");
        }
        else if (instance == null || instance.useFallback)
        {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// These require an existing instance and do not create one; call Get first, or a null instance
    /// throws.
    /// </summary>
    public static void DelayedVibrate(float delay) {
        if (quit) {
            return;
        }
        instance.vibrationJobs.Add(new VibrationJob {
            time = Time.time + delay
        });
    }

    public static void DelayedVibrate(float delay, long milliseconds) {
        if (quit) {
            return;
        }
        instance.vibrationJobs.Add(new LengthyVibrationJob {
            ms = milliseconds,
            time = Time.time + delay
        });
    }

    /// <summary>
    /// The repeat count is passed through unchanged; the delay is measured in scaled game time.
    /// </summary>
    public static void DelayedVibrate(float delay, long[] pattern, int repeat = 1) {
        if (quit) {
            return;
        }
        instance.vibrationJobs.Add(new PatternedVibrationJob {
            pattern = pattern,
            repeat = repeat,
            time = Time.time + delay
        });
    }
    
    /// <summary>
    /// Cause the device to Vibrate for milliseconds time. If a device doesn't
    /// have the vibrator, this method will do nothing.
    /// </summary>
    /// <param name="milliseconds">Vibration time in milliseconds.</param>
    public static void Vibrate(long milliseconds) {
        Initialize();
        if (isAndroid() && success) {
            vibrator.Call("vibrate", milliseconds);
        }
        else if (instance == null || instance.useFallback)
        {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// Vibrate with a given pattern.
    /// 
    /// For more information on the pattern format:
    /// http://developer.android.com/reference/android/os/Vibrator.html#vibrate(long[], int)
    /// </summary>
    /// <param name="pattern">Pattern of Vibration to perform.</param>
    /// <param name="repeat">How many times to repeat, or -1 for no repeat.</param>
    public static void Vibrate(long[] pattern, int repeat = 1) {
        Initialize();
        if (isAndroid() && success) {
            vibrator.Call("vibrate", pattern, repeat);
        }
        else if (instance == null || instance.useFallback)
        {
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// Determine if the device safely supports vibrations.
    /// </summary>
    /// <returns>True if the device has a vibrator.</returns>
    public static bool HasVibrator() {
        // Always false here.
        return isAndroid();
    }

    /// <summary>
    /// Immediately cancel any currently running vibration.
    /// </summary>
    public static void Cancel() {
        Initialize();
        if (isAndroid() && success) {
            vibrator.Call("cancel");
        }
    }

    /// <summary>
    /// Always returns false, so every native branch in this class is skipped.
    /// </summary>
    private static bool isAndroid() {
        return false;
    }
}

public class FakeAndroidJavaClass {
    public FakeAndroidJavaClass(string p) {
    }

    internal FakeAndroidJavaObject GetStatic<T1>(string p) {
        return null;
    }
}

public class FakeAndroidJavaObject {
    internal FakeAndroidJavaObject Call<T1>(string p1, string p2) {
        return null;
    }

    internal void Call(string p) {
    }

    internal void Call(string p, long milliseconds) {
    }

    internal void Call(string p, long[] pattern, int repeat) {
    }

    internal T Call<T>(string p) {
        return default(T);
    }
}
