/*
 * Checks that desk seconds are booked per product and that the day clock slows while counting
 * lasts. The first test drives counting through console commands, and the second through the
 * watches screen stack, with Host.Frame advancing time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Desk time in the tutorial, whose clock runs at 0.75 while workload counts (10 s days).
/// </summary>
public class WorkloadTests
{
    [Fact]
    public void ConsoleWorkloadCountsDeskSecondsAndSlowsTheClockUntilEveryRequestStops()
    {
        using var scene = new TestScene(0);
        new GameObject("GameConsoleCommands").AddComponent<GameConsoleCommands>();
        GameSimulation simulation = scene.simulation;
        var counting = new List<bool>();
        simulation.Events.onCountingWorkloadChanged += isCounting => counting.Add(isCounting);
        // The clock is still paused here, so this second adds no day progress.
        Host.Frame(1f);
        simulation.Clock.UnPauseClock();

        SmartConsole.ExecuteLine("startw");
        SmartConsole.ExecuteLine("startw");
        // Two starts need two stops. At 0.75 speed, these 2 s give 0.15 of a day, and the next 2
        // s, after only one stop, reach 0.3.
        Host.Frame(2f);
        SmartConsole.ExecuteLine("stopw");
        Host.Frame(2f);
        Assert.Equal(0.3f, simulation.Clock.DayProgress, 4);
        SmartConsole.ExecuteLine("stopw");
        // Counting has stopped, so the clock runs at full speed: 2 s of a 10 s day adds 0.2, for
        // 0.5.
        Host.Frame(2f);

        Assert.Equal(0.5f, simulation.Clock.DayProgress, 4);
        // The repeated start and the first stop raise no event.
        Assert.Equal(new List<bool> { true, false }, counting);
        Assert.Equal(4f, simulation.Scoring.scoreByProduct[ProductType.HighPriority].workload, 4);
        Assert.Equal(4f, simulation.Scoring.Workload, 4);

        // Still counting when the round ends: the count stops, and later requests are ignored.
        SmartConsole.ExecuteLine("startw");
        simulation.EndRound();
        SmartConsole.ExecuteLine("startw");
        Host.Frame(2f);
        Assert.False(simulation.IsCountingWorkload);
        Assert.Equal(4f, scene.stats.productStats[ProductType.HighPriority].deskTime);
    }

    [Fact]
    public void WatchesBookTheWorkOfTheScreenOnTopAndOfTheOneBelowWhenOnlyTimeIsShown()
    {
        using var scene = new TestScene(0);
        GameObject watchesObject = new GameObject("WatchesUI");
        // Kept inactive until its references are set, so its enable-time setup sees them.
        watchesObject.SetActive(false);
        WatchesUI watches = watchesObject.AddComponent<WatchesUI>();
        watches.simulation = scene.simulation;
        watches.workloadText = new GameObject("workload").AddComponent<Text>();
        watches.dayText = new GameObject("day").AddComponent<Text>();
        watches.clockPointer = new GameObject("pointer").transform;
        watchesObject.SetActive(true);
        Dictionary<ProductType, GameScoring.ProductScore> score = scene.simulation.Scoring.scoreByProduct;

        // A time-only entry on an empty stack counts nothing.
        watches.ShowTime();
        Host.Frame(1f);
        watches.Close();
        Assert.Equal(0f, scene.simulation.Scoring.Workload);

        watches.StartWorkload(ProductType.MediumPriority);
        // Time shown over MediumPriority books this second to MediumPriority.
        watches.ShowTime();
        Host.Frame(1f);
        watches.StartWorkload(ProductType.None);
        Host.Frame(1f);
        // Closing the None screen leaves time on top again, so the next second makes
        // MediumPriority 2.
        watches.Close();
        Host.Frame(1f);
        watches.Kill();
        Host.Frame(1f);

        Assert.Equal(2f, score[ProductType.MediumPriority].workload, 4);
        Assert.Equal(1f, score[ProductType.None].workload, 4);
        Assert.False(scene.simulation.IsCountingWorkload);
        Assert.False(watches.currentlyWorkloading);
        // Kill stops counting, so the total stays 2 + 1 seconds.
        Assert.Equal("00:03", watches.workloadText.text);
    }
}
