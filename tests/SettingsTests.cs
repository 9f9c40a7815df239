using System.Reflection;
using UnityEngine;
using Xunit;

public class SettingsTests : ScratchDirectory
{
	SettingsManager settings;
	SettingButton musicButton;
	SFXManager sfx;

	static UnityEventBool Listeners(SettingsManager.Setting setting)
	{
		return (UnityEventBool)typeof(SettingsManager.Setting).GetField("onSetState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(setting);
	}

	/// <summary>
	/// Wired as the scene's inspector does, before the manager wakes: the music button shows the
	/// music setting's state; the sound effects setting switches the SFXManager. (The button's
	/// doToggleSetting, an argument-less UnityEvent, calls ToggleMusic in the scene; the stand-in's
	/// UnityEvent takes no listeners, so the test calls it.)
	/// </summary>
	void BuildScene()
	{
		GameObject settingsObject = new GameObject("SettingsManager");
		settingsObject.SetActive(false);
		settings = settingsObject.AddComponent<SettingsManager>();
		musicButton = new GameObject("MusicButton").AddComponent<SettingButton>();
		Listeners(settings.music).AddListener(musicButton.SetState);
		sfx = new GameObject("SFXManager").AddComponent<SFXManager>();
		Listeners(settings.sfx).AddListener(sfx.SetSFXEnabled);
		settingsObject.SetActive(true);
	}

	[Fact]
	public void ToggledSettingsAreToldAndKeptAcrossARestart()
	{
		BuildScene();
		Assert.False(musicButton.state);
		Assert.False(sfx.sfxEnabled);

		settings.ToggleMusic();
		settings.ToggleSFX();
		Assert.True(musicButton.state);
		Assert.True(sfx.sfxEnabled);

		Host.Reset();
		BuildScene();
		Assert.True(settings.music.enabled);
		Assert.True(musicButton.state);
		Assert.True(sfx.sfxEnabled);
		Assert.False(settings.highQuality.enabled);
	}
}
