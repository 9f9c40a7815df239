/*
 * Tests the order in which GameClock raises pause, week, day, evening and day-end events through
 * GameEvents. Each handler writes a line into raised, in call order. The clock is driven by Host
 * frames. The tests cover normal running, one frame long enough to span several days, and a paused
 * clock that is moved by hand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameClockTests : IDisposable
{
    readonly GameEvents events;
    readonly GameClock clock;
    readonly List<string> raised = new List<string>();

    public GameClockTests()
    {
        Host.Reset();
        events = new GameObject("GameEvents").AddComponent<GameEvents>();
        clock = new GameObject("GameClock").AddComponent<GameClock>();

        events.onPauseChanged += paused => raised.Add("paused " + paused);
        events.onWeekStarted += week => raised.Add("week " + week);
        events.onDayStarted += date => raised.Add("day " + date);
        events.onEveningStarted += date => raised.Add("evening " + date);
        events.onDayEnded += date => raised.Add("end " + date);
    }

    public void Dispose()
    {
        Host.Reset();
    }

    [Fact]
    public void AWeekRunsEveningDayEndAndNextDayInOrder()
    {
        clock.SetDayDuration(1f);
        clock.UnPauseClock();
        // The list is cleared after unpausing, yet the first frame still adds week 0 and Monday,
        // so the start is announced on a frame and not when the clock is created.
        raised.Clear();

        // 28 frames of 0.25 s make 7 s, which is seven one-second days, ending on the Monday of
        // week 1.
        for (int frame = 0; frame < 7 * 4; frame++)
            Host.Frame(0.25f);

        var expected = new List<string> { "week 0", "day 0-Monday" };
        var date = new Date(0, Weekday.Monday);
        // Each day closes with its evening and then its end; a new week is announced before the
        // new day only when the date rolls onto Monday.
        for (int day = 0; day < 7; day++)
        {
            expected.Add("evening " + date);
            expected.Add("end " + date);
            date = Date.AddDaysToDate(date, 1);
            if (date.day == Weekday.Monday)
                expected.Add("week " + date.week);
            expected.Add("day " + date);
        }
        Assert.Equal(expected, raised);
        Assert.Equal(new Date(1, Weekday.Monday), clock.Date);
    }

    [Fact]
    public void ALongFrameSkipsNoEveningAndNoDay()
    {
        clock.SetDayDuration(10f);
        clock.TimeScale = 20f;
        clock.UnPauseClock();
        raised.Clear();

        // 1.25 s at 20x of a 10 s day is two and a half days.
        Host.Frame(1.25f);

        Assert.Equal(new[] {
            "week 0", "day 0-Monday",
            "evening 0-Monday", "end 0-Monday", "day 0-Tuesday",
            "evening 0-Tuesday", "end 0-Tuesday", "day 0-Wednesday",
            "evening 0-Wednesday" }, raised);
        // Wednesday's evening has already been raised at half the day, and no day end follows it.
        Assert.Equal(0.5f, clock.DayProgress);
    }

    [Fact]
    public void APausedClockAnnouncesTheStartButStandsStill()
    {
        // The clock starts paused, so the two 5 s frames only announce week 0 and Monday and add
        // no progress.
        Assert.True(clock.StartsPaused());
        Host.Frame(5f);
        Host.Frame(5f);
        Assert.Equal(new[] { "week 0", "day 0-Monday" }, raised);
        Assert.Equal(0f, clock.DayProgress);

        // Only a change is announced.
        clock.UnPauseClock();
        clock.UnPauseClock();
        clock.PauseClock();
        Host.Frame(5f);
        Assert.Equal(0f, clock.DayProgress);

        // The console's day still moves a paused clock, evening first.
        clock.StartNextDay();
        Assert.Equal(new[] { "week 0", "day 0-Monday", "paused False", "paused True",
            "evening 0-Monday", "end 0-Monday", "day 0-Tuesday" }, raised);
    }
}
