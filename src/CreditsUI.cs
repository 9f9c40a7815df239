/*
 * Controls the startup logo sequence and the credits panel. Both share one set of canvas groups,
 * whose input is on while either is shown and off once it closes. OnInitialize hides the logos and
 * puts the credits container in its starting state. ShowBootupLogos is a coroutine that runs
 * logoSequence, which closes the panel before its computed end. ShouldShowBootupLogos lets the
 * caller skip the sequence in the editor or when StartEndUI.wasLoading is set, and ShowCredits and
 * CloseCredits pair the credits transition with turning the low-pass filter on and off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreditsUI : SingletonBehaviour<CreditsUI>
{
    public CanvasGroup[] canvasGroups;
    public Transform logoSequenceContainer;
    public Transform creditsContainer;
    public AlphaPopper2 popper;
    public bool skipLogosInEditor;

    public List<AudioClip> logoPops;
    public AudioClip startSound;
    public float startDelay = 0.25f;
    public float timeBetweenLogo = 0.25f;
    public float timePerLogo = 0.3f;

    protected override void OnDestroying()
    {

    }

    protected override void OnEnabling()
    {

    }

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        logoSequenceContainer.gameObject.SetActive(false);
        creditsContainer.gameObject.SetActive(true);
        Transition.PopStart(this);
        Transition.PopStart(creditsContainer);
    }

    public bool ShouldShowBootupLogos()
    {
        if (Application.isEditor && skipLogosInEditor)
        {
            Debug.LogWarning("Skipped logo animations in the editor, set 'skipLogosInEditor' to false if you want them enabled in the editor");
            return false;
        }

        return !StartEndUI.wasLoading;
    }

    public float GetLogoSequenceLength()
    {
        // Total time of the staggered logo pop: one child delay per logo, plus the rest of the
        // last logo's duration, plus the initial delay. With 4 logos, a child delay of 0.5, a
        // duration of 1 and a delay of 0.25, this is 2 + 0.5 + 0.25 = 2.75 seconds.
        return logoSequenceContainer.childCount * popper.fwChildDelay + (popper.fwDuration - popper.fwChildDelay) + popper.fwDelay;
    }

    public IEnumerator ShowBootupLogos()
    {
        gameObject.SetActive(true);
        Transition.PopEnd(this);
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
        yield return StartCoroutine(logoSequence());
    }

    public void Close()
    {
        Transition.Unpop(this);
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
    }

    private IEnumerator logoSequence()
    {
        logoSequenceContainer.gameObject.SetActive(true);
        Transition.Pop(logoSequenceContainer, "logo");
        yield return new WaitForSeconds(popper.fwDelay);
        SFXManager.Play(startSound);
        // Close runs 1.5 seconds before the computed end, and the container is deactivated 1.5
        // seconds after Close; with a length of 2.75 and a delay of 0.25, the three waits are
        // 0.25, 1.25 and 1.5.
        yield return new WaitForSeconds(GetLogoSequenceLength() - 1.5f);
        Close();
        yield return new WaitForSeconds(1.5f);
        logoSequenceContainer.gameObject.SetActive(false);
	}

    public void PlayLogoPop()
    {
        // Plays one clip chosen at random from logoPops.
        SFXManager.PlayRandom(logoPops);
    }

    public void ShowCredits()
    {
        Transition.Pop(creditsContainer);
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
        AudioEffects.Get().SetLowPass(0.3f);
    }

    public void CloseCredits()
    {
        Transition.Unpop(creditsContainer);
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        AudioEffects.Get().DisableLowPass();
    }
}
