/*
 * Shows a tutorial indicator and turns on its blocker objects only while the current tutorial step
 * equals hotstopForStep, and hides both otherwise. The hotspotActive flag makes showing and hiding
 * idempotent, so repeated step notices never pop or unpop the indicator twice.
 */
using UnityEngine;

public class TutorialHotspot : MonoBehaviour
{
    public TutorialStep hotstopForStep;
    public GameObject[] blockers;

    [ReadOnly]
    public bool hotspotActive;

    private void Awake()
    {
        // The flag and the blockers start hidden, matching the indicator being reset to its pop
        // start state.
        hotspotActive = false;
        foreach (GameObject blocker in blockers)
        {
            blocker.SetActive(false);
        }
        Transition.PopStart(this, "indicator");
    }

    public void HideTutorialHotspot()
    {
        if (hotspotActive == true)
        {
            hotspotActive = false;
            foreach (GameObject blocker in blockers)
            {
                blocker.SetActive(false);
            }
            Transition.Unpop(this, "indicator");
        }
    }

    public void ShowTutorialHotspot()
    {
        if (hotspotActive == false)
        {
            hotspotActive = true;
            foreach (GameObject blocker in blockers)
            {
                blocker.SetActive(true);
            }
            Transition.Pop(this, "indicator");
        }
    }

    /// <summary>
    /// Any step other than hotstopForStep hides this hotspot, so only that one step keeps it
    /// visible.
    /// </summary>
    public void OnTutorialStep(TutorialStep step)
    {
        if (step == hotstopForStep)
        {
            ShowTutorialHotspot();
        }
        else
        {
            HideTutorialHotspot();
        }
    }
}
