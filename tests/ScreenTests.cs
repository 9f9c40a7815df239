/*
 * Builds WatchesUI, NewspaperUI and OrderLettersUI on inactive objects, sets the fields they use,
 * then activates them, and plays the shipped scenario 1 frame by frame. Along the way it checks
 * the newspaper's desk sprite, its removal from Wednesday, the desk time spent reading it, and the
 * order letters that appear. A last test checks one BannerTrackTraceStatus transition.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Screens built in code with only the fields their code touches, as a scene would hold them,
/// around scenario 1 of the shipped collection: news in week 0, two orders announced in week 0 and
/// one in week 1.
/// </summary>
public class ScreenTests
{
    /// <summary>
    /// The object is created inactive so a test can set the component's fields before its start-up
    /// code runs on SetActive(true).
    /// </summary>
    static T Inactive<T>(string name) where T : Component
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject.AddComponent<T>();
    }

    static Text NewText(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    [Fact]
    public void NewspaperAndOrderLettersFollowTheRoundAndTheNewspaperTakesDeskTime()
    {
        using var scene = new TestScene(1);
        new GameObject("TutorialManager").AddComponent<TutorialManager>();
        WatchesUI watches = Inactive<WatchesUI>("WatchesUI");
        watches.simulation = scene.simulation;
        watches.workloadText = NewText("workload");
        watches.dayText = NewText("day");
        watches.clockPointer = new GameObject("pointer").transform;
        watches.gameObject.SetActive(true);

        Sprite unread = new Sprite(), read = new Sprite();
        NewspaperUI newspaper = Inactive<NewspaperUI>("NewspaperUI");
        newspaper.canvasGroups = new[] { newspaper.gameObject.AddComponent<CanvasGroup>() };
        newspaper.newspaperOnDesk = new GameObject("paper on desk").AddComponent<Image>();
        newspaper.newNewspaperSprite = unread;
        newspaper.readNewspaperSprite = read;
        newspaper.newsTitle = NewText("title");
        newspaper.newsBody = NewText("body");
        newspaper.newsSource = NewText("source");
        newspaper.newsWeek = NewText("week");
        newspaper.hideNewspaperFrom = Weekday.Wednesday;
        newspaper.gameObject.SetActive(true);

        // The letter serves as OrderLettersUI's prefab. Its logo and sticker lists hold four empty
        // sprites so they can be indexed by product type.
        OrderLetter letter = new GameObject("letter").AddComponent<OrderLetter>();
        letter.productTypeLogo = letter.gameObject.AddComponent<Image>();
        letter.productTypeSticker = new GameObject("sticker").AddComponent<Image>();
        letter.productTypeLogos = new List<Sprite>(new Sprite[4]);
        letter.productTypeStickers = new List<Sprite>(new Sprite[4]);
        OrderLettersUI letters = Inactive<OrderLettersUI>("OrderLettersUI");
        letters.orderPrefab = letter;
        letters.letterNotification = new GameObject("notification").AddComponent<AlphaLooper>();
        letters.gameObject.SetActive(true);

        // Week 0, Monday: the news and the first two orders arrive while the clock waits.
        Host.Frame(1f);
        Assert.True(newspaper.newspaperActive);
        Assert.Same(unread, newspaper.newspaperOnDesk.sprite);
        Assert.Equal(2, letters.activeLetters.Count);
        Assert.True(letters.letterNotification.playing);
        Assert.Contains(letters.activeLetters, l => l.order.productTypeEnum == ProductType.HighPriority && l.transform.parent == letters.transform);

        newspaper.Open();
        // Two seconds with the paper open count as desk work under ProductType.None. Counting
        // stops on Close, so the next two seconds add nothing.
        Host.Frame(2f);
        newspaper.Close();
        Host.Frame(2f);
        Assert.Equal("A NEW QUARTER", newspaper.newsTitle.text);
        // The week line ends with the current calendar year from DateTime.Now.
        Assert.Equal("WEEK 0 " + DateTime.Now.Year, newspaper.newsWeek.text);
        Assert.Equal(2f, scene.simulation.Scoring.scoreByProduct[ProductType.None].workload, 4);
        Assert.False(scene.simulation.IsCountingWorkload);
        Assert.Same(read, newspaper.newspaperOnDesk.sprite);

        // Wednesday takes the paper off the desk; week 1 brings the last order's letter.
        scene.simulation.Clock.UnPauseClock();
        // Two 10-second frames reach Wednesday, when the paper leaves the desk. Five more bring
        // week 1 and its third letter.
        for (int day = 0; day < 2; day++)
            Host.Frame(10f);
        Assert.False(newspaper.newspaperActive);
        for (int day = 2; day < 7; day++)
            Host.Frame(10f);
        Assert.Equal(3, letters.activeLetters.Count);
    }

    [Fact]
    public void TrackTraceDayKeepsItsNorthStopsWhenThePickupThereRepeats()
    {
        // After a delivery and a pickup at North, a further pickup at North still gives
        // DeliverNorth_PickupNorth.
        BannerTrackTraceStatus status = BannerTrackTraceStatus.None.GetStatusAfterEvent(BannerTrackTraceEvent.DeliverNorth)
            .GetStatusAfterEvent(BannerTrackTraceEvent.PickupNorth);

        Assert.Equal(BannerTrackTraceStatus.DeliverNorth_PickupNorth, status.GetStatusAfterEvent(BannerTrackTraceEvent.PickupNorth));
    }
}
