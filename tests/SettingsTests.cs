/*
 * Checks that SettingsManager's toggles reach the objects listening to them and outlast a restart.
 * It also checks that IOBits starts whole bytes on a byte boundary after a partial byte.
 * BuildScene wires everything while the manager's object is inactive, then activates it.
 * Host.Reset followed by a second BuildScene plays a restart, so values that differ from the start
 * values after it must have been kept by the manager.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class SettingsTests : ScratchDirectory
{
	SettingsManager settings;
	SettingButton musicButton;
	SettingButton sfxButton;
	SFXManager sfx;

	/// <summary>
	/// GetField returns null for a name that does not match, so a mistyped name fails later as a
	/// NullReferenceException on GetValue or SetValue.
	/// </summary>
	static FieldInfo SettingField(string name)
	{
		return typeof(SettingsManager.Setting).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
	}

	static void Listen(SettingsManager.Setting setting, UnityAction<bool> listener)
	{
		((UnityEventBool)SettingField("onSetState").GetValue(setting)).AddListener(listener);
	}

	/// <summary>
	/// Wired as the scene's inspector does, before the manager wakes: music starts on; each button
	/// toggles its setting, and the music button shows the music setting's state; the sound effects
	/// setting switches the SFXManager.
	/// </summary>
	void BuildScene()
	{
		GameObject settingsObject = new GameObject("SettingsManager");
		settingsObject.SetActive(false);
		settings = settingsObject.AddComponent<SettingsManager>();
		SettingField("startValueBuild").SetValue(settings.music, true);
		musicButton = new GameObject("MusicButton").AddComponent<SettingButton>();
		musicButton.doToggleSetting.AddListener(settings.ToggleMusic);
		Listen(settings.music, musicButton.SetState);
		sfxButton = new GameObject("SFXButton").AddComponent<SettingButton>();
		sfxButton.doToggleSetting.AddListener(settings.ToggleSFX);
		sfx = new GameObject("SFXManager").AddComponent<SFXManager>();
		Listen(settings.sfx, sfx.SetSFXEnabled);
		settingsObject.SetActive(true);
	}

	[Fact]
	public void ToggledSettingsAreToldAndKeptAcrossARestart()
	{
		BuildScene();
		Assert.True(musicButton.state);
		Assert.False(sfx.sfxEnabled);

		musicButton.Toggle();
		sfxButton.Toggle();
		Assert.False(musicButton.state);
		Assert.True(sfx.sfxEnabled);

		Host.Reset();
		BuildScene();
		Assert.False(settings.music.enabled);
		Assert.False(musicButton.state);
		Assert.True(sfx.sfxEnabled);
		// High quality was never toggled in either run, so it stays off.
		Assert.False(settings.highQuality.enabled);
	}

	[Fact]
	public void BytesWrittenAfterASingleBitLandInTheNextByte()
	{
		IOBits bits = new IOBits();
		bits.WriteBits(1, 1);
		// The byte after the single bit starts a new byte, giving 0x01 then 0xAB rather than a
		// shifted pattern.
		bits.WriteBytes(new byte[] { 0xAB });
		Assert.Equal(new byte[] { 0x01, 0xAB }, bits.ToBytes());

		// ResetPointer rewinds to the start, so the reads mirror the writes in the same order.
		bits.ResetPointer();
		Assert.Equal(1, bits.ReadBits(1));
		Assert.Equal(new byte[] { 0xAB }, bits.ReadBytes(1));
	}
}
