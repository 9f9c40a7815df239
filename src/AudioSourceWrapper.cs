/*
 * Forwards clip, pitch, volume and play calls to the AudioSource on the same GameObject. That
 * source is fetched once in Awake, so these setters rely on Awake having run.
 */
using UnityEngine;

public class AudioSourceWrapper : MonoBehaviour {
	AudioSource source;

	void Awake() {
		source = GetComponent<AudioSource>();
	}

	public void SetAudioClip(AudioClip clip) {
		source.clip = clip;
	}

	public void SetPitch(float pitch) {
		source.pitch = pitch;
	}

	public void SetVolume(float volume) {
		source.volume = volume;
	}

	public void Play() {
		source.Play();
	}
}
