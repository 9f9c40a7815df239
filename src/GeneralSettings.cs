/*
 * Keeps app-wide toggles on a singleton component and pushes them to the engine. Start applies the
 * sleep, cursor and run-in-background settings. Update polls keys every frame: Escape quits, and
 * when cheats are enabled, other keys pause the editor and rescale game time. The static setters
 * write both the singleton field and the engine setting, so they need the instance to exist.
 */
using UnityEngine;

public class GeneralSettings : SingletonBehaviour<GeneralSettings> {
    public bool screenCanSleep;
    public bool showCursor = true;
    public bool quitOnUnfocus;
    public bool runInBackground = true;
    public bool quitOnEscape = true;
    public bool pauseEditorOnP = true;
    
    public bool crashReportingDevelopment = true;
    public bool crashReportingLive = true;
    [Header("Unity Game Performance")]
    public bool crashReportingEditor = false;

    #region internal

    protected override void OnInitialize() {}
    protected override void OnEnabling() {}
    protected override void OnDestroying() {}

    #endregion

    void CustomAwake() {
        
    }
    
    // Use this for initialization
    void Start() {
        SetScreenCanSleep(screenCanSleep);
        ShowCursor(showCursor);
        SetRunInBackground(runInBackground);
    }

    void OnApplicationPause(bool value) {
        // The engine passes true when the app loses focus or is backgrounded; the app quits then
        // only if quitOnUnfocus is set.
        if (quitOnUnfocus && value) { //  was paused aka ALT-TABed or home button
            Application.Quit();
        }
    }

    // Update is called once per frame
    void Update() {
        if (quitOnEscape && Input.GetKeyUp(KeyCode.Escape)) {
            Application.Quit();
        }
        if (CheatManager.cheatsEnabled) {
            if (pauseEditorOnP && Input.GetKeyDown(KeyCode.P)) {
                Debug.Break();
            }
            //  PageUp/PageDown speeds/slows time by a factor of 1.25
            if (Input.GetKeyUp(KeyCode.PageUp)) {
                // Repeated presses compound: two PageUp presses from 1 give 1.5625, and Home
                // resets to 1.
                Time.timeScale *= 1.25f;
            }
            if (Input.GetKeyUp(KeyCode.PageDown)) {
                Time.timeScale /= 1.25f;
            }
            if (Input.GetKeyUp(KeyCode.Home)) {
                Time.timeScale = 1;
            }
            if (Input.GetKeyUp(KeyCode.End)) {
                // End steps the time scale up to 10, then 25, then 50, whichever comes next above
                // the current value. For example, 12 jumps to 25, and at 50 or more nothing
                // changes.
                if (Time.timeScale < 10f) { Time.timeScale = 10f; }
                else if (Time.timeScale < 25f) { Time.timeScale = 25f; }
                else if (Time.timeScale < 50f) { Time.timeScale = 50f; }
            }
        }
    }

    public static void SetScreenCanSleep(bool screenCanSleep) {
        instance.screenCanSleep = screenCanSleep;
        // SystemSetting lets the device follow its own sleep timeout; NeverSleep keeps the screen
        // on.
        Screen.sleepTimeout = screenCanSleep ? SleepTimeout.SystemSetting : SleepTimeout.NeverSleep;
    }

    public static void ShowCursor(bool showCursor) {
        instance.showCursor = showCursor;
        Cursor.visible = showCursor;
    }
    
    public static void SetRunInBackground(bool runInBackground) {
        instance.runInBackground = runInBackground;
        Application.runInBackground = runInBackground;
    }
}
