/*
 * Shows a newspaper on the desk when a news item arrives, and a full view of it when opened. Two
 * flags hold the state: newspaperActive says an item is available, and newspaperOpened says the
 * full view is up. The desk icon is shown only while the first flag is set and the second is not.
 * The class listens to GameEvents for new items and day changes. It switches the desk sprite from
 * new to read on closing, drives tutorial steps and the watches workload, and logs opening and
 * closing whenever an item exists.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewspaperUI : SingletonBehaviour<NewspaperUI>
{
    [Header("Settings")]
    public Weekday hideNewspaperFrom;

    [Header("State")]
    [ReadOnly]
    public bool newspaperActive;
    [ReadOnly]
    public bool newspaperOpened;
    private NewsItem latestNewsItem;

    [Header("References")]
    public CanvasGroup[] canvasGroups;
    public Image newspaperOnDesk;
    public Sprite newNewspaperSprite;
    public Sprite readNewspaperSprite;
    public Text newsTitle;
    public Text newsBody;
    public Text newsSource;
    public Text newsWeek;
    [Space(20)]
    public GameSimulation simulation;

    protected override void OnDestroying()
    {

    }

    protected override void OnEnabling()
    {

    }

    protected override void OnInitialize()
    {
        gameObject.SetActive(true);
        Transition.PopStart(this);
        Transition.PopStart(newspaperOnDesk);
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        GameEvents.Get().onNewsItemAvailable += OnNewsItemAvailable;
        GameEvents.Get().onDayStarted += OnDayChanged;
    }

    private void OnDayChanged(Date date)
    {
        // Weekday values are compared by their enum order, so hideNewspaperFrom and every later
        // day withdraw the desk newspaper.
        if (date.day >= hideNewspaperFrom)
        {
            InactivateNewspaper();
        }
    }

    private void OnNewsItemAvailable(NewsItem newsItem)
    {
        // A newer item replaces the stored one, and the sprite goes back to new even if an earlier
        // item was read.
        latestNewsItem = newsItem;
        newspaperOnDesk.sprite = newNewspaperSprite;
        ActivateNewspaper();
    }

    public void InactivateNewspaper()
    {
        // Activate and Inactivate return early when already in the requested state, so repeated
        // events don't replay transitions.
        if (!newspaperActive)
        {
            return;
        }
        newspaperActive = false;
        // While the full view is open the desk icon is already hidden, so only the flag changes,
        // and Close pops the icon back if the paper is still active.
        if (!newspaperOpened)
        {
            Transition.Unpop(newspaperOnDesk);
        }
    }

    public void ActivateNewspaper()
    {
        if (newspaperActive)
        {
            return;
        }
        newspaperActive = true;
        if (!newspaperOpened)
        {
            Transition.Pop(newspaperOnDesk);
        }
    }

    private void DisplayLatestNewsIten()
    {
        // Without an item, the text fields keep whatever they showed before.
        if (latestNewsItem == null)
        {
            return;
        }
        newsTitle.text = latestNewsItem.title.ToUpper();
        newsBody.text = latestNewsItem.body;
        newsSource.text = latestNewsItem.source.ToUpper();
        // Builds "<week prefix in uppercase> <display week> <year>", taking the year from the
        // system clock rather than the game clock.
        newsWeek.text = $"{Localization.GetText(LocalizationTag.WEEK_PREFIX).ToUpper()} {GameClock.Get().GetDisplayWeek(latestNewsItem.week)} {System.DateTime.Now.Year}";
    }

    public void Close()
    {
        // Close is ignored unless the view is open, so the tutorial step and the log entry aren't
        // repeated.
        if (!newspaperOpened)
        {
            return;
        }
        Transition.Unpop(this);
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }
        newspaperOpened = false;
        newspaperOnDesk.sprite = readNewspaperSprite;
        TutorialManager.Get().HandleTutorialStep(TutorialStep.Step06_Mail);
        WatchesUI.Get().Close();
        if (newspaperActive)
        {
            Transition.Pop(newspaperOnDesk);
        }
        if (latestNewsItem != null)
        {
            LoggedEvents.Get().AddEvent(new PlayerAction_NewsClosed(latestNewsItem));
        }
    }

    public void Open()
    {
        gameObject.SetActive(true);
        Transition.Pop(this);
        foreach (var canvasGroup in canvasGroups)
        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }
        newspaperOpened = true;
        TutorialManager.Get().HandleTutorialStep(TutorialStep.Step05_Newspaper);
        // Open starts a workload with ProductType.None on WatchesUI, and Close closes WatchesUI.
        WatchesUI.Get().StartWorkload(ProductType.None);
        DisplayLatestNewsIten();
        if (newspaperActive)
        {
            Transition.Unpop(newspaperOnDesk);
        }
        if (latestNewsItem != null)
        {
            LoggedEvents.Get().AddEvent(new PlayerAction_NewsOpened(latestNewsItem));
        }

    }
}
