/*
 * Runs the scripted tutorial for scenario 0 by turning each step report into a sequence of
 * localized popup messages. A caller passes the step it reached to HandleTutorialStep. Only a
 * report for the current step shows messages, and accepting the popup applies that step's side
 * effects, advances currentTutorialStep by one and passes the new step to TutorialHelperUI. Some
 * steps pause, resume or speed up the game clock or toggle order letter notifications, and Start
 * swaps the playlist to the tutorial track. The speed-up runs as a coroutine that waits for a
 * target game date.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : SingletonBehaviour<TutorialManager>
{
    [ReadOnly]
    public TutorialStep currentTutorialStep;
    public AudioClip tutorialMusic;

    /// <summary>
    /// When true, the message popup is force-accepted right after it is shown, so the step advances
    /// without the player confirming.
    /// </summary>
    bool skipText = false;

    protected override void OnDestroying()
    {
    }

    protected override void OnEnabling()
    {
    }

    protected override void OnInitialize()
    {
    }

    // Use this for initialization
    void Start()
    {
        // The playlist is replaced by the single tutorial track, but playback is not started here;
        // the Step01 accept handler calls Play.
        if (isTutorial)
        {
            if (MusicPlayer.Get().IsPlaying())
            {
                MusicPlayer.Get().Stop();
            }
            MusicPlayer.Get().music.Clear();
            MusicPlayer.Get().music.Add(tutorialMusic);
        }
    }

    public bool isTutorial
    {
        // Scenario ID 0 counts as the tutorial; any other ID turns off all tutorial handling in
        // this class.
        get { return ScenarioImporter.scenarioID == 0; }
    }

    public bool IsTutorialStep(TutorialStep step)
    {
        // Both conditions must hold, so outside the tutorial a matching step still does nothing.
        return isTutorial && currentTutorialStep == step;
    }

    /// <summary>
    /// A report that does not match the current step is ignored, so early, late or repeated reports
    /// neither show messages nor advance the tutorial.
    /// </summary>
    public void HandleTutorialStep(TutorialStep step)
    {
        if (!IsTutorialStep(step))
            return;

        List<LocalizationTag> tags = new List<LocalizationTag>();

        // Each step maps to an ordered list of message tags shown in sequence; a step without a
        // case falls to default and leaves the list empty.
        switch (currentTutorialStep)
        {
            case TutorialStep.Step01_Intro:
                tags.Add(LocalizationTag.TUTORIAL_1INTRO_1);
                tags.Add(LocalizationTag.TUTORIAL_1INTRO_2);
                tags.Add(LocalizationTag.TUTORIAL_1INTRO_3);
                tags.Add(LocalizationTag.TUTORIAL_1INTRO_4);
                tags.Add(LocalizationTag.TUTORIAL_1INTRO_5);
                break;
            case TutorialStep.Step02_Laptop:
                tags.Add(LocalizationTag.TUTORIAL_2LAPTOP_1);
                tags.Add(LocalizationTag.TUTORIAL_2LAPTOP_2);
                break;
            case TutorialStep.Step03_Cardbox:
                tags.Add(LocalizationTag.TUTORIAL_3CARDBOX_1);
                tags.Add(LocalizationTag.TUTORIAL_3CARDBOX_2);
                break;
            case TutorialStep.Step04_KPI:
                tags.Add(LocalizationTag.TUTORIAL_4KPI_1);
                tags.Add(LocalizationTag.TUTORIAL_4KPI_2);
                tags.Add(LocalizationTag.TUTORIAL_4KPI_3);
                tags.Add(LocalizationTag.TUTORIAL_4KPI_4);
                tags.Add(LocalizationTag.TUTORIAL_4KPI_5);
                tags.Add(LocalizationTag.TUTORIAL_4KPI_6);
                tags.Add(LocalizationTag.TUTORIAL_4KPI_7);
                break;
            case TutorialStep.Step05_Newspaper:
                tags.Add(LocalizationTag.TUTORIAL_5NEWSPAPER_1);
                tags.Add(LocalizationTag.TUTORIAL_5NEWSPAPER_2);
                tags.Add(LocalizationTag.TUTORIAL_5NEWSPAPER_3);
                break;
            case TutorialStep.Step06_Mail:
                tags.Add(LocalizationTag.TUTORIAL_6NEWSPAPER_1);
                tags.Add(LocalizationTag.TUTORIAL_6PHONE_1);
                tags.Add(LocalizationTag.TUTORIAL_6PHONE_2);
                tags.Add(LocalizationTag.TUTORIAL_6LETTER_1);
                tags.Add(LocalizationTag.TUTORIAL_6LETTER_2);
                break;
            case TutorialStep.Step07_OrderBanner:
                tags.Add(LocalizationTag.TUTORIAL_7ORDERBANNER_1);
                tags.Add(LocalizationTag.TUTORIAL_7ORDERBANNER_2);
                tags.Add(LocalizationTag.TUTORIAL_7ORDERBANNER_3);
                tags.Add(LocalizationTag.TUTORIAL_7ORDERBANNER_4);
                tags.Add(LocalizationTag.TUTORIAL_7TIME_1);
                tags.Add(LocalizationTag.TUTORIAL_7TIME_2);
                tags.Add(LocalizationTag.TUTORIAL_7TIME_3);
                tags.Add(LocalizationTag.TUTORIAL_7TIME_4);
                tags.Add(LocalizationTag.TUTORIAL_7SIGN_1);
                break;
            case TutorialStep.Step08_Sign1st:
                tags.Add(LocalizationTag.TUTORIAL_8SIGN_1);
                break;
            case TutorialStep.Step09_ContractBanner:
                tags.Add(LocalizationTag.TUTORIAL_9CONTRACTBANNER_1);
                tags.Add(LocalizationTag.TUTORIAL_9CONTRACTBANNER_2);
                tags.Add(LocalizationTag.TUTORIAL_9CONTRACTBANNER_3);
                tags.Add(LocalizationTag.TUTORIAL_9CONTRACTBANNER_4);
                tags.Add(LocalizationTag.TUTORIAL_9CONTRACTBANNER_5);
                tags.Add(LocalizationTag.TUTORIAL_9CONTRACTBANNER_6);
                tags.Add(LocalizationTag.TUTORIAL_9CONTRACTBANNER_7);
                tags.Add(LocalizationTag.TUTORIAL_9CONTRACTBANNER_8);
                tags.Add(LocalizationTag.TUTORIAL_9CONTRACTBANNER_9);
                tags.Add(LocalizationTag.TUTORIAL_9CONTRACTBANNER_10);
                break;
            case TutorialStep.Step10_Signed2nd:
                tags.Add(LocalizationTag.TUTORIAL_10LASTMILE_1);
                break;
            case TutorialStep.Step11_DeliveryTooLate:
                tags.Add(LocalizationTag.TUTORIAL_11LATE_1);
                tags.Add(LocalizationTag.TUTORIAL_11LATE_2);
                tags.Add(LocalizationTag.TUTORIAL_11LATE_3);
                tags.Add(LocalizationTag.TUTORIAL_11LATE_4);
                break;
            case TutorialStep.Step12_StatusUpdateRequest:
                tags.Add(LocalizationTag.TUTORIAL_12STATUSREQUEST_1);
                break;
            case TutorialStep.Step13_StartPractise:
                tags.Add(LocalizationTag.TUTORIAL_13CONTINUEPRACTISE_1);
                tags.Add(LocalizationTag.TUTORIAL_13CONTINUEPRACTISE_2);
                tags.Add(LocalizationTag.TUTORIAL_13CONTINUEPRACTISE_3);
                break;
            case TutorialStep.Step14_BecomeMasterShipper:
                tags.Add(LocalizationTag.TUTORIAL_14MASTERSHIPPER_1);
                tags.Add(LocalizationTag.TUTORIAL_14MASTERSHIPPER_2);
                break;
            default:
                break;
        }

        // With no messages nothing is shown and no accept listener is set, so the step does not
        // advance, because advancing happens only in that listener.
        if (tags.Count > 0)
        {
            // Step01 pauses the clock and disables order letter notifications; the notifications
            // return when Step05 is accepted and the clock runs again when Step10 is accepted.
            if (currentTutorialStep == TutorialStep.Step01_Intro)
            {
                GameClock.Get().PauseClock();
            }
            if (currentTutorialStep == TutorialStep.Step01_Intro)
            {
                OrderLettersUI.Get().SetNotificationEnabled(false);
            }
            // Step11 pauses the clock and resets the time scale to 1, ending the speed-up that
            // started after Step10; the clock runs again when Step13 is accepted.
            if (currentTutorialStep == TutorialStep.Step11_DeliveryTooLate)
            {
                GameClock.Get().PauseClock();
                GameClock.Get().TimeScale = 1.0f;
            }

            // Hotspots stay hidden while a message is up; the accept handler then shows the
            // hotspot for the next step.
            TutorialHelperUI.Get().HideTutorialHotspots();

            PopupUI.Get().ShowMessages(tags);
            // The delegate reads currentTutorialStep when it runs, not when it is registered. The
            // step only changes inside this handler, so it is still the step that produced these
            // messages.
            PopupUI.Get().SetOnAcceptListener(delegate
            {
                if (currentTutorialStep == TutorialStep.Step01_Intro)
                {
                    MusicPlayer.Get().Play();
                }
                if (currentTutorialStep == TutorialStep.Step05_Newspaper)
                {
                    OrderLettersUI.Get().SetNotificationEnabled(true);
                }
                if (currentTutorialStep == TutorialStep.Step10_Signed2nd)
                {
                    GameClock.Get().UnPauseClock();
                    // Time runs at scale 20 until week 1, day 2 is reached and then at scale 5;
                    // see SpeedupToSequence.
                    SpeedupTo(1, 2, 20f, 5f);
                }
                if (currentTutorialStep == TutorialStep.Step13_StartPractise)
                {
                    GameClock.Get().UnPauseClock();
                }

                // The ++ on the enum moves to the next underlying TutorialStep value, so the step
                // order comes from the enum's declaration order.
                currentTutorialStep++;
                TutorialHelperUI.Get().OnTutorialStep(currentTutorialStep);
            });
            // The force-accept comes after the listener is registered, so the step-advancing
            // handler is already in place.
            if (skipText)
            {
                PopupUI.Get().HackyForceAccept();
            }
        }
    }

    /// <summary>
    /// Runs as a coroutine on this behaviour, so it stops if the object is deactivated or destroyed
    /// before the target date.
    /// </summary>
    void SpeedupTo(int week, int day, float scaleDuring, float scaleAfter)
    {
        StartCoroutine(SpeedupToSequence(week, day, scaleDuring, scaleAfter));
    }

    /// <summary>
    /// Applies the first scale, then polls once per frame until the encoded date reaches
    /// week*10+day, and then applies the second scale. For week 1, day 2 the target is 12; a date
    /// in week 1 with day value 1 encodes to 11, so the loop keeps waiting.
    /// </summary>
    IEnumerator<YieldInstruction> SpeedupToSequence(int week, int day, float scaleDuring, float scaleAfter)
    {
        GameClock.Get().TimeScale = scaleDuring;
        while (TransformDate(GameClock.Get().Date) < week * 10 + day)
        {
            yield return null;
        }
        GameClock.Get().TimeScale = scaleAfter;
    }

    /// <summary>
    /// Encodes a date as week*10 plus the day's integer value, so week 2 day 3 gives 23; ordering
    /// holds only while day values stay below 10.
    /// </summary>
    private int TransformDate(Date date)
    {
        return date.week * 10 + (int) date.day;
    }
}
