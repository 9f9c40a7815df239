/*
 * Forwards tutorial steps and hide requests to every TutorialHotspot found among its children at
 * initialization.
 */
using UnityEngine;

public class TutorialHelperUI : SingletonBehaviour<TutorialHelperUI>
{
    public TutorialHotspot[] hotspots;

    protected override void OnDestroying()
    {

    }

    protected override void OnEnabling()
    {

    }

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        // Collected once: GetComponentsInChildren without includeInactive skips hotspots on
        // inactive objects, and hotspots added later are never included.
        hotspots = GetComponentsInChildren<TutorialHotspot>();
    }

    public void HideTutorialHotspots() {
        foreach (TutorialHotspot hotspot in hotspots)
        {
            hotspot.HideTutorialHotspot();
        }
    }

    public void OnTutorialStep(TutorialStep step) {
        foreach (TutorialHotspot hotspot in hotspots)
        {
            hotspot.OnTutorialStep(step);
        }
    }
}
