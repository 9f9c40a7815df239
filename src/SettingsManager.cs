/*
 * Keeps three on/off settings, each saved through OPrefs under its own key. When the singleton
 * initializes, each setting loads its stored value and falls back to a separate default for the
 * editor or a build. It then announces the value through its event and writes it back. The toggle
 * methods flip one setting, announce the new value and save it.
 */
using System;

using UnityEngine;
using UnityEngine.Events;

public class SettingsManager : SingletonBehaviour<SettingsManager> {
    #region Settings
    [Serializable]
    public class Setting {
        /// <summary>
        /// Set only by the constructor and used as the OPrefs key for both reading and writing.
        /// </summary>
        string key;

        [SerializeField] bool startValueBuild;
        [SerializeField] bool startValueEditor;

        [ReadOnly]
        public bool enabled;

        [SerializeField]
        UnityEventBool onSetState;

        public Setting(string key) {
            this.key = key;
        }

        public void Start() {
            var startValue = Application.isEditor ? startValueEditor : startValueBuild;
            // A stored 1 means on, and any other stored integer counts as off. The write-back just
            // below stores the default as soon as the game first runs.
            enabled = OPrefs.GetInt(key, startValue ? 1 : 0) == 1;
            onSetState.Invoke(enabled);
            OPrefs.SetInt(key, enabled ? 1 : 0);
        }

        public void Toggle() {
            enabled = !enabled;
            // Listeners hear the new state before it is saved.
            onSetState.Invoke(enabled);
            OPrefs.SetInt(key, enabled ? 1 : 0);
        }
    }

    public Setting music = new Setting("music");

    public Setting sfx = new Setting("sfx");

    public Setting highQuality = new Setting("high_quality");
    #endregion

    protected override void OnDestroying() {}

    protected override void OnEnabling() {}

    /// <summary>
    /// This runs once, through the Initialize guard, so each setting loads and announces itself a
    /// single time.
    /// </summary>
    protected override void OnInitialize() {
        music.Start();
        sfx.Start();
        highQuality.Start();
    }

    public void ToggleMusic() {
        music.Toggle();
    }

    public void ToggleSFX() {
        sfx.Toggle();
    }

    public void ToggleHighQuality() {
        highQuality.Toggle();
    }
}
