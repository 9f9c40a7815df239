/*
 * Tutorial popup window that shows while the popup text is one of up to five configured tutorial
 * tags, and hides for any other text or when the popup closes. The shown flag records visibility,
 * so Pop and Unpop are issued only when it actually changes.
 */
using UnityEngine;

public class TutorialWindow : MonoBehaviour
{
    /// <summary>
    /// Each slot is filtered to TUTORIAL_ tags and defaults to LocalizationTag.NONE, so an unused
    /// slot would match a NONE text.
    /// </summary>
    [EnumSubmenus(1, "_", null, null, sublevels = 2, filter = "TUTORIAL_", defaultValue = LocalizationTag.NONE)]
    public LocalizationTag tutorialTag1;
    [EnumSubmenus(1, "_", null, null, sublevels = 2, filter = "TUTORIAL_", defaultValue = LocalizationTag.NONE)]
    public LocalizationTag tutorialTag2;
    [EnumSubmenus(1, "_", null, null, sublevels = 2, filter = "TUTORIAL_", defaultValue = LocalizationTag.NONE)]
    public LocalizationTag tutorialTag3;
    [EnumSubmenus(1, "_", null, null, sublevels = 2, filter = "TUTORIAL_", defaultValue = LocalizationTag.NONE)]
    public LocalizationTag tutorialTag4;
    [EnumSubmenus(1, "_", null, null, sublevels = 2, filter = "TUTORIAL_", defaultValue = LocalizationTag.NONE)]
    public LocalizationTag tutorialTag5;

    [ReadOnly]
    public bool shown;

    // Use this for initialization
    void Start()
    {
        Transition.PopStart(this, "window");
    }

    public void OnPopupClose()
    {
        if (shown)
        {
            Transition.Unpop(this, "window");
            shown = false;
        }
    }

    public void OnPopupText(LocalizationTag localizationTag)
    {
        // The five comparisons are chained with OR, so the result is true if any slot equals the
        // given tag.
        bool localizationTagIsTutorial = false;
        localizationTagIsTutorial = localizationTagIsTutorial || (tutorialTag1 == localizationTag);
        localizationTagIsTutorial = localizationTagIsTutorial || (tutorialTag2 == localizationTag);
        localizationTagIsTutorial = localizationTagIsTutorial || (tutorialTag3 == localizationTag);
        localizationTagIsTutorial = localizationTagIsTutorial || (tutorialTag4 == localizationTag);
        localizationTagIsTutorial = localizationTagIsTutorial || (tutorialTag5 == localizationTag);

        // The window changes only on a state change: a tutorial tag while hidden pops it, a
        // non-tutorial tag while shown unpops it, and the other two cases do nothing.
        if (localizationTagIsTutorial && !shown)
        {
            Transition.Pop(this, "window");
            shown = true;
        }
        else if (!localizationTagIsTutorial && shown)
        {
            Transition.Unpop(this, "window");
            shown = false;
        }
    }
}
