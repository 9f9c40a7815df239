using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SFXButton : MonoBehaviour
{

    [Header("Forward Settings")]
    [Range(0, 1)] public float fwVolume = 1f; // The forward volume for the clip
    public float fwDelay; // The forward delay of all the clips
    public float fwChildDelay; // The forward child delay

    public bool fwRandomPitch; // Will the forward clips have random pitch?
    public List<AudioClip> fwClips; // The list of audio clips that are forwarded

    void OnMouseEnter()
    {
        Debug.Log("button!");
        // Restarts the sequence, so entering again cancels a pending sound rather than stacking a
        // second one.
        this.StopAllCoroutines();
        this.StartCoroutine(popSequence());
    }

    IEnumerator popSequence()
    {
        // Staggers by sibling position; for example a delay of 0.1, a child delay of 0.05 and
        // index 2 give 0.2 s.
        float delay = this.fwDelay + transform.GetSiblingIndex() * this.fwChildDelay;

        yield return new WaitForSeconds(delay);

        if (fwRandomPitch)
        {
            SFXManager.PlayPitchyRandom(fwClips, fwVolume);
        }
        else
        {
            SFXManager.PlayRandom(fwClips, SFXManager.Get().baseVolume * fwVolume, 1f, 0f);
        }
    }
}
