using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SFXManager : SingletonBehaviour<SFXManager>
{
    public delegate void GetSFXListener(SFXMonitor listener);

    /// <summary>
    /// Clip to last real start time; IsPlaying treats a clip as playing for isPlayingThreshold
    /// seconds after that.
    /// </summary>
    static Dictionary<AudioClip, float> playing = new Dictionary<AudioClip, float>();

    public GameObject sfxBaseObject;

    public float baseVolume = 0.8f;
    public float isPlayingThreshold;

	public bool sfxEnabled;

    protected override void OnInitialize()
    {
        CustomAwake();
    }

    protected override void OnEnabling()
    {
        
    }

    protected override void OnDestroying()
    {
        
    }

    /// <summary>
    /// Builds a pooled template with an AudioSource and an SFXMonitor when none is assigned; every
    /// pooled sound needs both.
    /// </summary>
    void CustomAwake()
    {
        if (this.sfxBaseObject == null)
        {
            this.sfxBaseObject = new GameObject("SFX Base");
            this.sfxBaseObject.transform.parent = this.transform;
            this.sfxBaseObject.transform.localPosition = Vector3.zero;

            this.sfxBaseObject.AddComponent<AudioSource>();
            this.sfxBaseObject.AddComponent<SFXMonitor>();
        }
        else
        {
            if (this.sfxBaseObject.GetComponent<AudioSource>() == null || this.sfxBaseObject.GetComponent<SFXMonitor>() == null)
            {
                Debug.LogError("SFXManager: sfxBaseObject does not contain an AudioSource of SFXMonitor!");
            }
        }
    }

    public void SetSFXEnabled(bool sfxEnabled)
    {
        this.sfxEnabled = sfxEnabled;
    }

    /// <summary>
    /// Position is added to the pooled object's own position, so Vector3.zero plays a sound there.
    /// </summary>
    static AudioSource GetSoundObject(Vector3 position)
    {
        GameObject sound = Pool.get(Get().sfxBaseObject, position);
        Dump.me(sound);

        return sound.GetComponent<AudioSource>();
    }

    /*
     * PlayPitchyRandom
     * 
     * Plays a random sfx from the given list of audio-clips.
     * The pitch of this audio-clip is varied.
     */
    public static void PlayPitchyRandom(List<AudioClip> clips, float volume = 1f, float delay = 0f, bool checkPlaying = false)
    {
        PlayPitchyRandom(clips, Vector3.zero, volume, delay, checkPlaying);
    }

    /*
     * PlayPitchyRandom (vector3)
     * 
     * Plays a random sfx from the given list of audio-clips.
     * The pitch of this audio-clip is varied.
     * 3D position is added as well.
     */
    public static void PlayPitchyRandom(List<AudioClip> clips, Vector3 position, float volume = 1f, float delay = 0f, bool checkPlaying = false)
    {
        if (clips.Count == 0)
        {
            return;
        }
        else if(checkPlaying && IsPlaying(clips))
        {
            return;
        }

        PlayPitchy(clips.GetRandom(), position, volume, delay, checkPlaying);
    }

    /*
     * PlayPitchy
     * 
     * Plays a sfx from the given audio-clip.
     * The pitch of this audio-clip is varied.
     */
    public static void PlayPitchy(AudioClip clip, float volume = 1f, float delay = 0f, bool checkPlaying = false)
    {
        PlayPitchy(clip, Vector3.zero, volume, delay, checkPlaying);
    }

    /*
     * PlayPitchy (vector3)
     * 
     * Plays a sfx from the given audio-clip.
     * The pitch of this audio-clip is varied.
     * 3D position is added as well.
     */
    public static void PlayPitchy(AudioClip clip, Vector3 position, float volume = 1f, float delay = 0f, bool checkPlaying = false)
    {
        SFXManager.Get().StartCoroutine( SFXManager.Get().PlayPitchyDelayed(clip, position, volume, delay, checkPlaying) );
    }

    IEnumerator PlayPitchyDelayed(AudioClip clip, Vector3 position, float volume = 1f, float delay = 0f, bool checkPlaying = false)
    {
		// Checked before the delay, so sound turned off during the delay does not stop it.
		if (!sfxEnabled)
			yield break;
		
        // Very small delays skip the wait so the sound starts in the same frame.
        if(delay > 1e-07f)
        {
            yield return new WaitForSeconds(delay);
        }

        // Checked again after the delay because another call may have started the clip in the
        // meantime.
        if (checkPlaying && IsPlaying(clip))
        {
            yield break;
        }

        AudioSource sound = GetSoundObject(position);
        // Random pitch between 0.9 and 1.1 varies repeated sounds.
        sound.pitch = Randomg.Range(0.9f, 1.1f);
        sound.clip = clip;
        sound.volume = baseVolume * volume;
        sound.Play();
        // A pitched sound has no listener, so the one from the pooled object's last use is cleared.
        sound.GetComponent<SFXMonitor>().listener = null;

        SetPlaying(clip);
    }

    /*
     * PlayRandom
     * 
     * Plays a random sfx from the given list of audio-clips.
     * Pitch is 1f (standard).
     * Delay is 0f (no delay).
     */
    public static void PlayRandom(List<AudioClip> clips, bool checkPlaying = false)
    {
        PlayRandom(clips, Vector3.zero, SFXManager.Get().baseVolume, 1f, 0f, checkPlaying);
    }

    /*
     * PlayRandom (delay)
     * 
     * Plays a random sfx from the given list of audio-clips.
     * Pitch is 1f (standard).
     */
    public static void PlayRandom(List<AudioClip> clips, float delay, bool checkPlaying = false)
    {
        PlayRandom(clips, Vector3.zero, SFXManager.Get().baseVolume, 1f, delay, checkPlaying);
    }

    /*
     * PlayRandom (pitch & delay)
     * 
     * Plays a random sfx from the given list of audio-clips.
     */
    public static void PlayRandom(List<AudioClip> clips, float pitch, float delay, bool checkPlaying = false)
    {
        PlayRandom(clips, Vector3.zero, SFXManager.Get().baseVolume, pitch, delay, checkPlaying);
    }

    /*
     * PlayRandom (volume & pitch & delay)
     * 
     * Plays a random sfx from the given list of audio-clips.
     */
    public static void PlayRandom(List<AudioClip> clips, float volume, float pitch, float delay, bool checkPlaying = false)
    {
        PlayRandom(clips, Vector3.zero, volume, pitch, delay, checkPlaying);
    }

    /*
     * PlayRandom (vector3)
     * 
     * Plays a random sfx from the given list of audio-clips.
     * volume is passed through.
     * 3D position is added as well.
     */
    public static void PlayRandom(List<AudioClip> clips, Vector3 position, float volume, float pitch, float delay, bool checkPlaying)
    {
        if( clips.Count == 0)
        {
            return;
        }

        Play(clips.GetRandom(), position, volume, pitch, delay, checkPlaying);
    }

    /*
     * Play
     *
     * Plays the audio-clip
     * Standard settings
     * 
     * FOR DEFAULT LISTENER FUNCTIONS - CHECK 'SFXMonitor' IN UNITY EDITOR
     */
    public static void Play(AudioClip clip, ISFXListener listener, bool checkPlaying = false)
    {
        Play(clip, Vector3.zero, 1f, 0f, listener, checkPlaying);
    }


    /*
     * Play
     *
     * Plays the audio-clip
     * 
     * FOR DEFAULT LISTENER FUNCTIONS - CHECK 'SFXMonitor' IN UNITY EDITOR
     */
    public static void Play(AudioClip clip, float pitch = 1f, float delay = 0f, ISFXListener listener = null, bool checkPlaying = false)
    {
        // Position is Vector3.zero and the volume is baseVolume.
        Play(clip, Vector3.zero, pitch, delay, listener, checkPlaying);
    }

    /*
     * Play (vector3 & pitch & delay)
     * 
     * Plays the audio-clip
     * 
     * FOR DEFAULT LISTENER FUNCTIONS - CHECK 'SFXMonitor' IN UNITY EDITOR
     */
    public static void Play(AudioClip clip, Vector3 position, float pitch = 1f, float delay = 0f, ISFXListener listener = null, bool checkPlaying = false)
    {
        // Get can return null, for example during teardown, so the request is dropped then.
        if(Get() == null)
        {
            return;
        }
        Get().StartCoroutine(Get().PlayDelayed(clip, position, Get().baseVolume, pitch, delay, listener, checkPlaying));
    }

    /*
     * Play (vector3 & volume & pitch & delay)
     * 
     * Plays the audio-clip
     * 
     * FOR DEFAULT LISTENER FUNCTIONS - CHECK 'SFXMonitor' IN UNITY EDITOR
     */
    public static void Play(AudioClip clip, Vector3 position, float volume, float pitch, float delay, ISFXListener listener = null, bool checkPlaying = false)
    {
        if (Get() == null)
        {
            return;
        }
        Get().StartCoroutine(Get().PlayDelayed(clip, position, volume, pitch, delay, listener, checkPlaying));
    }


    public static void Play(AudioClip clip, Vector3 position, float volume, float pitch, float delay, bool checkPlaying)
    {
        if (Get() == null)
        {
            return;
        }
        Get().StartCoroutine(Get().PlayDelayed(clip, position, volume, pitch, delay, null, checkPlaying));
    }

    IEnumerator PlayDelayed(AudioClip clip, Vector3 position, float volume = 1f, float pitch = 1f, float delay = 0f, ISFXListener listener = null, bool checkPlaying = false)
    {
		if (!sfxEnabled)
			yield break;
		
        if (delay > 1e-07f)
        {
            yield return new WaitForSeconds(delay);
        }

        if(checkPlaying && IsPlaying(clip))
        {
            yield break;
        }

        AudioSource sound = GetSoundObject(position);
        sound.pitch = pitch;
        sound.clip = clip;
        sound.volume = volume;
        sound.Play();
        // Listener is set on every use so a pooled object does not keep the listener from its last
        // use.
        sound.GetComponent<SFXMonitor>().listener = listener;

        SetPlaying(clip);
    }

    static void SetPlaying(AudioClip clip)
    {
        if(playing == null)
        {
            return;
        }

        if (clip == null)
        {
            return;
        }

        if (!playing.ContainsKey(clip))
        {
            playing.Add(clip, 0f);
        }

        playing[clip] = Time.realtimeSinceStartup;
    }

    public static bool IsPlaying(List<AudioClip> clips)
    {
        foreach(AudioClip clip in clips)
        {
            if (IsPlaying(clip))
                return true;
        }

        return false;
    }

    public static bool IsPlaying(AudioClip clip)
    {
        // True for isPlayingThreshold seconds after the last start, whatever the clip length is.
        return playing.ContainsKey(clip) && playing[clip] > Time.realtimeSinceStartup - Get().isPlayingThreshold;
    }
}
