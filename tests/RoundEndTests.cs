/*
 * Plays tutorial rounds through TestScene and checks what the end of a round leaves behind: a
 * single onRoundEnded event, a paused clock on the round-end date, and the JSON report and session
 * log under Output. SignHighPriorityOrder contracts the high priority order to both tutorial
 * providers, so the round has shipments to report. OutputFile asserts exactly one match for
 * collection 1.0 and scenario 0, so a second report with that name fails the test.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The end of a tutorial round, its report and the session log, as LoggedEvents writes them under
/// Output/ (the tutorial belongs to the shipped collection, named 1.0).
/// </summary>
public class RoundEndTests
{
    static string OutputFile(string extension) =>
        Assert.Single(Directory.GetFiles("Output", "*_1.0_scenario0." + extension, SearchOption.AllDirectories));

    static void SignHighPriorityOrder(GameSimulation simulation)
    {
        GameState state = simulation.State;
        OrderState order = state.GetOrderStates().First(o => o.Order.productTypeEnum == ProductType.HighPriority);
        // The Tuesday and Wednesday departures chosen here reappear in the session-log test as the
        // contract's schedule and a Wednesday arrival at North.
        TestScene.Sign(order, state.GetProviderByID("Tutorial LSP #1"), Weekday.Tuesday);
        TestScene.Sign(order, state.GetProviderByID("Tutorial LSP #2"), Weekday.Wednesday);
    }

    [Fact]
    public void RoundEndsOnceWithTheClockStoppedAndItsReportWritten()
    {
        using var scene = new TestScene(0);
        GameSimulation simulation = scene.simulation;
        int ended = 0;
        simulation.Events.onRoundEnded += (scenario, state, stats) => ended++;
        SignHighPriorityOrder(simulation);

        scene.PlayUntilRoundEnd(5 * 7);
        // The extra 10-second frame and the explicit EndRound come after the round has already
        // ended, and the count of 1 shows that neither ends it again.
        Host.Frame(10f);
        simulation.EndRound();

        Assert.Equal(1, ended);
        Assert.True(simulation.Clock.IsPaused);
        Assert.Equal(scene.roundEndDate, simulation.Clock.Date);
        string report = OutputFile("json");
        // The report sits in a folder whose name, followed by an underscore, also starts the
        // report's file name.
        Assert.StartsWith(Path.GetFileName(Path.GetDirectoryName(report)) + "_", Path.GetFileName(report));
        JObject json = JObject.Parse(File.ReadAllText(report));
        Assert.Equal("1.0", (string)json["versionName"]);
        Assert.Equal(0, (int)json["scenario"]["scenarioID"]);
        // General desk work has no column of its own in the report.
        JObject products = (JObject)json["roundStats"]["productStats"];
        Assert.Equal(new[] { "HighPriority", "MediumPriority", "LowPriority" }, products.Properties().Select(p => p.Name));
        // The report's per-product numbers are checked against the RoundStats the scene captured,
        // and its total cost against the live Scoring cost.
        ProductStats high = scene.stats.productStats[ProductType.HighPriority];
        Assert.Equal(high.shipmentsOnTime, (int)products["HighPriority"]["shipmentsOnTime"]);
        Assert.Equal(high.shipmentsLate, (int)products["HighPriority"]["shipmentsLate"]);
        Assert.Equal(scene.stats.totalStats.costs, (int)json["roundStats"]["totalStats"]["costs"]);
        Assert.Equal(simulation.Scoring.Cost, scene.stats.totalStats.costs);
    }

    [Fact]
    public void CtrlEEndsTheRoundOnlyWithCheatsOn()
    {
        using var scene = new TestScene(0);
        new GameObject("GameConsoleCommands").AddComponent<GameConsoleCommands>();
        new GameObject("CheatManager").AddComponent<CheatManager>();
        // One frame lets the console commands and cheat manager start. The console's cheats toggle
        // then switches cheats off if they began on, and the state is restored at the end.
        Host.Frame(0f);
        bool cheatsBefore = CheatManager.cheatsEnabled;
        if (cheatsBefore)
            SmartConsole.ExecuteLine("cheats");

        // Holds left control and runs a frame after E goes down and another after it comes up, so
        // the press and the release fall in separate frames.
        void PressCtrlE()
        {
            Input.SetKey(KeyCode.LeftControl, true);
            Input.SetKey(KeyCode.E, true);
            Host.Frame(0f);
            Input.SetKey(KeyCode.E, false);
            Host.Frame(0f);
            Input.SetKey(KeyCode.LeftControl, false);
        }

        PressCtrlE();
        // With cheats off the key press ends nothing, so scene.stats is still null.
        Assert.Null(scene.stats);
        SmartConsole.ExecuteLine("cheats");
        PressCtrlE();
        if (!cheatsBefore)
            SmartConsole.ExecuteLine("cheats");

        // With cheats on the round ends at once, on Monday of week 0, and the report still counts
        // the round's three orders.
        Assert.Equal(new Date(0, Weekday.Monday), scene.roundEndDate);
        Assert.True(scene.simulation.Clock.IsPaused);
        Assert.Equal(3, (int)JObject.Parse(File.ReadAllText(OutputFile("json")))["roundStats"]["totalStats"]["totalOrders"]);
    }

    [Fact]
    public void SessionLogMirrorsTheConsoleUntilTheReportAndEventsAreFiled()
    {
        using var scene = new TestScene(0);
        GameSimulation simulation = scene.simulation;
        new GameObject("GameConsoleCommands").AddComponent<GameConsoleCommands>();
        SignHighPriorityOrder(simulation);
        // The test command logs a warning and an error, and the log must show both.
        SmartConsole.ExecuteLine("test");

        scene.PlayUntilRoundEnd(5 * 7);
        // This message is logged after the report is written. The check on the log's last two
        // lines shows that it never reached the file.
        Debug.Log("after the report");

        string[] log = File.ReadAllLines(OutputFile("log"));
        Assert.Equal("Log | GameEventLogger.LogRoundStarted | ", log[0]);
        Assert.Contains("Log | GameEventLogger.LogContractConfirmed: Contract - Provider: Tutorial LSP #1, Order: HighPriority x 5, Status: Active, Schedule: Tuesday, 1 days | ", log);
        Assert.Contains("Warning | warning test | ", log);
        // An error carries its stack trace, over the lines that follow.
        int error = System.Array.FindIndex(log, line => line.StartsWith("Error | error test | "));
        Assert.Contains("GameConsoleCommands.Test", string.Join("\n", log.Skip(error).Take(4)));
        Assert.Contains(log, line => line.StartsWith("Log | GameEventLogger.LogShipmentArrived: Shipment North Desti"));
        // The round's end pauses the clock, and then the report ends the log.
        Assert.Equal(new[] { "Log | GameEventLogger.LogRoundEnded | ", "Log | GameEventLogger.LogPauseChanged: True | " }, log.TakeLast(2));

        // Each logged event is filed by its kind and stamped with the game's date.
        JObject json = JObject.Parse(File.ReadAllText(OutputFile("json")));
        JToken confirmed = json["playerActions"].First;
        Assert.Equal("PlayerAction_ContractConfirmed", (string)confirmed["eventName"]);
        // The confirmation is dated Monday, the day it was signed, not its Tuesday schedule. The
        // provider is filed as LSP1.
        Assert.Equal("LSP1", (string)confirmed["providerID"]);
        Assert.Equal("Monday", (string)confirmed["simulationWeekdayName"]);
        // Two player actions, one for each contract signed by SignHighPriorityOrder.
        Assert.Equal(2, json["playerActions"].Count());
        Assert.All(json["simulationEvents"], e => Assert.StartsWith("SimEvent_", (string)e["eventName"]));
        // Tuesday's shipment reaches North a day later.
        JToken arrived = json["simulationEvents"].First(e => (string)e["eventName"] == "SimEvent_ShipmentArrived");
        Assert.Equal("North", (string)arrived["toLocation"]);
        // The week and weekday are stored as numbers next to the weekday's name. The arrival falls
        // in week 1.
        Assert.Equal(new[] { 1, (int)Weekday.Wednesday }, new[] { (int)arrived["simulationWeek"], (int)arrived["simulationWeekday"] });
        Assert.Equal("Wednesday", (string)arrived["simulationWeekdayName"]);
        Assert.All(json["scoreMutations"], e => Assert.StartsWith("ScoreChange_", (string)e["eventName"]));
    }

    [Fact]
    public void NextSessionsReportHoldsOnlyItsOwnEvents()
    {
        using var scene = new TestScene(0);
        SignHighPriorityOrder(scene.simulation);
        scene.simulation.EndRound();

        // A second session is set for scenario 1 of the same collection and written out. Its empty
        // lists show that events from the ended round do not carry over into it.
        LoggedEvents.Get().SetScenario("1.0", ScenarioImporter.scenarios[1]);
        LoggedEvents.Get().WriteToFile();

        JObject json = JObject.Parse(File.ReadAllText(Assert.Single(Directory.GetFiles("Output", "*_1.0_scenario1.json", SearchOption.AllDirectories))));
        Assert.Empty(json["playerActions"]);
        Assert.Empty(json["simulationEvents"]);
        Assert.Empty(json["scoreMutations"]);
    }
}
