/*
 * Each frame, Update first applies the cheat hotkeys and then picks a render mode. It publishes
 * that mode through the static mode, deltaTime and isRegularUpdate, so other code can read them
 * without a reference to the manager. With Cytarix rendering or high quality off, every frame is
 * NORMAL and deltaTime is that frame's time alone. Otherwise frames cycle HIGHLIGHT, NORMAL,
 * SHADOW, NORMAL, and each NORMAL frame's deltaTime also includes the special frame before it.
 */
using UnityEngine;

public class CytarixManager : SingletonBehaviour<CytarixManager>
{
    [Header("State")]
    [ReadOnly] public int renderIndex = 0;
    [ReadOnly] public CytarixMode currentMode = CytarixMode.NORMAL;
    [ReadOnly] public float accumulativeDeltaTime;
    /// <summary>
    /// Time that consumers should advance by this frame; in the four-frame cycle, NORMAL frames
    /// carry two frames' worth.
    /// </summary>
    public static float deltaTime { get; private set; }
    public static bool isRegularUpdate { get; private set; }
    public static CytarixMode mode { get; private set; }

    [Header("Editor")]
    public bool disableDuringEditing = true;
    public bool usingHighQuality = true;

    #region Manager
    protected override void OnDestroying() { }
    protected override void OnEnabling() { } 
    protected override void OnInitialize() { }
    private void Update()
    {
        UpdateEnabled();
        UpdateMode();
        // Copies the static flag into the inspector field so hotkey changes show up there.
        usingHighQuality = useHighQuality;
    }
    #endregion

    #region Editor
    public static bool useHighQuality = true;
    static bool _disableDuringEditing = false;
    private void UpdateEditor()
    {
        _disableDuringEditing = disableDuringEditing;
    }
    #endregion

    #region Enabled
    static bool _cytarixRenderingEnabled = true;
    public static bool cytarixRenderingEnabled => _cytarixRenderingEnabled;
    public void SetHighQualityEnabled(bool enabled) {
        useHighQuality = enabled;
    }
    /// <summary>
    /// Only works while cheats are enabled. Ctrl+K switches Cytarix rendering and Ctrl+Shift+K
    /// switches high quality; checking Shift keeps one key release from firing both.
    /// </summary>
    private void UpdateEnabled() {
        if(!CheatManager.cheatsEnabled) { return; }
        if(Input.GetKey(KeyCode.LeftControl) && !Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.K)) {
            _cytarixRenderingEnabled = !_cytarixRenderingEnabled;
        }
        if(Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift) && Input.GetKeyUp(KeyCode.K)) {
            useHighQuality = !useHighQuality;
        }
    }
    #endregion

    #region Controller

    #region Update
    void UpdateMode() {
        if(!cytarixRenderingEnabled) {
            ResetDeltaTime();
            AddDeltaTime(Time.deltaTime);
            SetMode(CytarixMode.NORMAL);
            return;
        }
        
        if(!useHighQuality) {
            ResetDeltaTime();
            AddDeltaTime(Time.deltaTime);
            SetMode(CytarixMode.NORMAL);
            return;
        }

        // Trace with 16 ms frames: index 1 resets to 16 ms (HIGHLIGHT), 2 adds to 32 ms (NORMAL),
        // 3 resets to 16 ms (SHADOW), 0 adds to 32 ms (NORMAL), so regular updates lose no time to
        // the special frames.
        renderIndex = (renderIndex + 1) % 4;
        if(renderIndex == 0) {
            AddDeltaTime(Time.deltaTime);
            SetMode(CytarixMode.NORMAL);
        } else if(renderIndex == 1) {
            ResetDeltaTime();
            AddDeltaTime(Time.deltaTime);
            SetMode(CytarixMode.HIGHLIGHT);
        } else if(renderIndex == 2) {
            AddDeltaTime(Time.deltaTime);
            SetMode(CytarixMode.NORMAL);
        } else if(renderIndex == 3) {
            ResetDeltaTime();
            AddDeltaTime(Time.deltaTime);
            SetMode(CytarixMode.SHADOW);
        }
    }
    void SetMode(CytarixMode mode) {
        currentMode = mode;
        CytarixManager.mode = mode;
        isRegularUpdate = (mode == CytarixMode.NORMAL);
    }
    /// <summary>
    /// Reset and add both keep the inspector copy equal to the static value.
    /// </summary>
    void ResetDeltaTime() {
        deltaTime = 0;
        accumulativeDeltaTime = deltaTime;
    }
    void AddDeltaTime(float time) {
        deltaTime += time;
        accumulativeDeltaTime = deltaTime;
    }
    #endregion
    #endregion
}
