/*
 * Callbacks for a sound effect's start, timed updates and end on an AudioSource.
 */
using UnityEngine;

public interface ISFXListener
{
    void OnSFXStart(AudioSource source);
    void OnSFXUpdate(AudioSource source, float time);
    void OnSFXEnd(AudioSource source);
}
