/*
 * Plays a list of music clips through one AudioSource in order and starts again from the first
 * clip after the last. When shufflePlay is set, the list is reshuffled at each start and each
 * wrap. Update eases the source volume toward volumeTarget and moves to the next clip once the
 * source stops while the player counts as playing. Start begins playback only when the settings
 * manager has music enabled and playOnStart is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MusicPlayer : SingletonBehaviour<MusicPlayer>
{
	public bool playOnStart = true;

    [Header("Settings")]
    public bool shufflePlay;

    [Header("State")]
    [ReadOnly, SerializeField]
    bool isPlaying;
    [ReadOnly, SerializeField]
    int currentIndex = 0;
    /// <summary>
    /// Update fades the source toward this value each frame, so with the default of 0 playback
    /// fades to silence until SetMusicEnabled(true) sets 0.2.
    /// </summary>
    public float volumeTarget = 0f;

    [Header("References")]
    public List<AudioClip> music = new List<AudioClip>();
    public AudioSource musicSource;

    protected override void OnInitialize()
    {
        
    }

    protected override void OnEnabling()
    {
        
    }

    protected override void OnDestroying()
    {
        
    }

    void Start()
    {
     	if (SingletonBehaviour<SettingsManager>.Get().music.enabled && playOnStart)
            Play();
    }

    /*
     * Returns true if the MusicPlayer is playing
     */
    public bool IsPlaying()
    {
        return isPlaying;
    }

    /*
     * Starts playing the music-player
     */
    public void Play()
    {
        if (!isPlaying)
        {
            isPlaying = true;

            if (shufflePlay)
            {
                music.Shuffle();
            }

            currentIndex = 0;
            musicSource.clip = music[currentIndex];
            musicSource.Play();
        }
    }

    /*
     * Plays the next track
     */
    public void Next()
    {
        if (isPlaying)
        {
            currentIndex++;

            if (currentIndex >= music.Count)
            {
                currentIndex = 0;

                if (shufflePlay)
                {
                    music.Shuffle();
                }
            }

            musicSource.clip = music[currentIndex];
            musicSource.Play();
        }
    }

    /*
     * Stops the track
     */
    public void Stop()
    {
        if (isPlaying)
        {
            isPlaying = false;
            musicSource.Stop();
        }
    }

    /*
     * Toggles whether or not the music is playing
     */
    public void Toggle()
    {
        if (isPlaying)
        {
            Stop();
        }
        else
        {
            Play();
        }
    }

    public void SetMusicEnabled(bool enabled)
    {
        this.volumeTarget = (enabled ? 0.2f : 0f);

        if(enabled)
        {
            // The volume jumps straight to the target, and Stop then Play restarts from the first
            // clip even if music was already playing.
            musicSource.volume = volumeTarget;

            Stop();
            Play();
        }
    }

    void Update()
    {
        musicSource.volume += (volumeTarget - musicSource.volume) * Timeg.safeDelta(3f);

        // isPlaying records that playback was requested, so a clip that ends on its own triggers
        // Next instead of stopping the player.
        if(isPlaying && !musicSource.isPlaying)
        {
            Next();
        }
    }
}
