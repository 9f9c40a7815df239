/*
 * Steps the game's audio components through Host.Frame and checks their state: the music playlist
 * and its fade, a shuffled start, pooled sound effects and the hover sound, and the low-pass and
 * fade-out effects. The class is itself the ISFXListener, so heard logs each callback in order,
 * and every test starts with a Pool.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

public class AudioTests : ScratchDirectory, ISFXListener
{
	readonly List<string> heard = new List<string>();

	public AudioTests()
	{
		new GameObject("Pool").AddComponent<Pool>();
	}

	public void OnSFXStart(AudioSource source) => heard.Add("start");
	public void OnSFXUpdate(AudioSource source, float time) => heard.Add("update");
	public void OnSFXEnd(AudioSource source) => heard.Add("end");

	[Fact]
	public void MusicPlaysThePlaylistInOrderAndRestartsWhenSwitchedOn()
	{
		PlayerPrefs.SetInt("music", 1);
		new GameObject("SettingsManager").AddComponent<SettingsManager>();
		MusicPlayer player = new GameObject("MusicPlayer").AddComponent<MusicPlayer>();
		player.musicSource = player.gameObject.AddComponent<AudioSource>();
		AudioClip first = new AudioClip(), second = new AudioClip();
		player.music = new List<AudioClip> { first, second };
		Host.Frame(0.1f);
		Assert.Same(first, player.musicSource.clip);

		// Stopping the source acts as the clip ending: the next frame moves on, wrapping from the
		// last clip to the first.
		player.musicSource.Stop();
		Host.Frame(0.1f);
		Assert.Same(second, player.musicSource.clip);
		player.musicSource.Stop();
		Host.Frame(0.1f);
		Assert.Same(first, player.musicSource.clip);
		player.Next();

		player.SetMusicEnabled(false);
		// Fifty frames of 0.1 s fade the volume to almost nothing while the clip keeps playing.
		for (int i = 0; i < 50; i++)
			Host.Frame(0.1f);
		Assert.True(player.musicSource.volume < 0.001f);
		Assert.True(player.IsPlaying());

		// Turning music back on sets volume 0.2 at once and restarts from the first clip, though
		// Next had moved on.
		player.SetMusicEnabled(true);
		Assert.Equal(0.2f, player.musicSource.volume);
		Assert.Same(first, player.musicSource.clip);
	}

	[Fact]
	public void ShuffledPlaylistCanStartWithTheTrackThatWasFirst()
	{
		MusicPlayer player = new GameObject("MusicPlayer").AddComponent<MusicPlayer>();
		player.musicSource = player.gameObject.AddComponent<AudioSource>();
		player.shufflePlay = true;
		player.music = new List<AudioClip> { new AudioClip(), new AudioClip() };
		// The test passes if any of up to 50 shuffled plays starts with the clip that was at index
		// 0 just before it.
		bool kept = false;
		for (int i = 0; i < 50 && !kept; i++)
		{
			AudioClip first = player.music[0];
			player.Play();
			kept = ReferenceEquals(first, player.musicSource.clip);
			player.Stop();
		}
		Assert.True(kept);
	}

	[Fact]
	public void SoundEffectPlaysOnAPooledSourceThatIsReused()
	{
		SFXManager sfx = new GameObject("SFXManager").AddComponent<SFXManager>();
		sfx.isPlayingThreshold = 0.5f;
		AudioClip knock = new AudioClip();

		SFXManager.Play(knock, this);
		// Sound effects start switched off, so this Play gives no callbacks.
		Assert.Empty(heard);

		sfx.SetSFXEnabled(true);
		SFXManager.Play(knock, this);
		AudioSource source = Assert.Single(UnityEngine.Object.FindObjectsOfType<PoolableObject>()).GetComponent<AudioSource>();
		Assert.Same(knock, source.clip);
		Assert.Equal(0.8f, source.volume);
		Host.Frame(0.1f);
		source.Stop();
		Host.Frame(0.1f);
		Assert.Equal(new[] { "start", "update", "end" }, heard);

		// With isPlayingThreshold 0.5 and only 0.2 s of frames since the last play, this repeat is
		// skipped; after the 0.5 s frame, 0.7 s have passed and it plays on the same pooled
		// source.
		SFXManager.Play(knock, this, true);
		Assert.False(source.isPlaying);
		Host.Frame(0.5f);
		SFXManager.Play(knock, this, true);
		Assert.True(source.isPlaying);

		source.Stop();
		Host.Frame(0.1f);
		heard.Clear();
		SFXManager.PlayPitchy(knock);
		Assert.True(source.isPlaying);
		Host.Frame(0.1f);
		Assert.Empty(heard);
	}

	[Fact]
	public void ButtonSoundPlaysWhileThePointerRestsOverIt()
	{
		SFXManager sfx = new GameObject("SFXManager").AddComponent<SFXManager>();
		sfx.SetSFXEnabled(true);
		SFXButton button = new GameObject("button").AddComponent<SFXButton>();
		button.fwDelay = 0.2f;
		button.fwClips = new List<AudioClip> { new AudioClip() };

		// As Unity sends them while the pointer rests over the button: OnMouseEnter on the first
		// frame, OnMouseOver on every frame.
		for (int frame = 0; frame < 5; frame++)
		{
			foreach (string message in frame == 0 ? new[] { "OnMouseEnter", "OnMouseOver" } : new[] { "OnMouseOver" })
				typeof(SFXButton).GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(button, null);
			Host.Frame(0.1f);
		}
		// Five frames of 0.1 s outlast the 0.2 s fwDelay, so one pooled source is playing the
		// hover clip.
		Assert.True(Assert.Single(UnityEngine.Object.FindObjectsOfType<PoolableObject>()).GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void LowPassAndFadeOutConverge()
	{
		AudioEffects effects = new GameObject("AudioEffects").AddComponent<AudioEffects>();
		effects.lowPass = effects.gameObject.AddComponent<AudioLowPassFilter>();
		effects.lowPassEffectModifier = AnimationCurve.Linear(0f, 0f, 1f, 1f);

		effects.SetLowPass(0.5f);
		effects.FadeOut();
		for (int i = 0; i < 40; i++)
			Host.Frame(0.1f);
		Assert.True(effects.lowPass.enabled);
		// The linear curve maps 0.5 to 0.5, so the cutoff settles at half the 22000 reached after
		// disabling: 11000.
		Assert.Equal(11000f, effects.lowPass.cutoffFrequency, 1f);
		Assert.True(AudioListener.volume < 0.001f);

		effects.DisableLowPass();
		for (int i = 0; i < 40; i++)
			Host.Frame(0.1f);
		Assert.False(effects.lowPass.enabled);
		Assert.Equal(22000f, effects.lowPass.cutoffFrequency, 1f);
	}
}
