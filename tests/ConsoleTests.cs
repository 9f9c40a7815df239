/*
 * Drives the game's console commands through SmartConsole.ExecuteLine and checks both the text
 * they log and the simulation state they change. Each test instance builds its own scene from the
 * shipped collection with two incidents spliced in, adds the GameConsoleCommands component and
 * subscribes to Unity's log. Dispose unsubscribes before it disposes the scene. Type clears the
 * log before each line, so each answer holds only the output of that one line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Lines typed in the console, on scenario 1 of the shipped collection given two incidents, handed
/// to the game's commands as the start program hands them.
/// </summary>
public class ConsoleTests : IDisposable
{
    /// <summary>
    /// Replaces the collection's empty incidents array with two incidents. A storm delays trains
    /// and barges on PortToSouth by 2 days in weeks 0 to 1. A strike blocks trucks on PortToNorth
    /// and NorthToDesti in week 0 only.
    /// </summary>
    const string Incidents = @"""incidents"": [
        { ""ID"": ""STORM"", ""weekActivate"": 0, ""weekDeactivate"": 1, ""daysDelay"": 2, ""modalities"": [ { ""modality"": ""Train"" }, { ""modality"": ""Barge"" } ], ""edges"": [ { ""routeEdge"": ""PortToSouth"" } ] },
        { ""ID"": ""STRIKE"", ""weekActivate"": 0, ""weekDeactivate"": 0, ""blocksTraffic"": true, ""modalities"": [ { ""modality"": ""Truck"" } ], ""edges"": [ { ""routeEdge"": ""PortToNorth"" }, { ""routeEdge"": ""NorthToDesti"" } ] } ]";

    /// <summary>
    /// string.Replace changes every occurrence of the empty array and leaves the text as it was if
    /// there is none, in which case the incidents command would list nothing.
    /// </summary>
    readonly TestScene scene = new TestScene(1, File.ReadAllText(Path.Combine("Data", "ScenarioCollection.json")).Replace(@"""incidents"": []", Incidents));
    readonly List<string> logged = new List<string>();

    public ConsoleTests()
    {
        new GameObject("GameConsoleCommands").AddComponent<GameConsoleCommands>();
        Application.logMessageReceived += Record;
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Record;
        scene.Dispose();
    }

    /// <summary>
    /// Only the message text is kept; the stack trace and log type are dropped.
    /// </summary>
    void Record(string condition, string stackTrace, LogType type) => logged.Add(condition);

    /// <summary>
    /// Returns the lines logged by this one command joined with newlines, or an empty string if it
    /// logged nothing.
    /// </summary>
    string Type(string line)
    {
        logged.Clear();
        SmartConsole.ExecuteLine(line);
        return string.Join("\n", logged);
    }

    [Fact]
    public void CommandsDriveTheClockSignContractsAndPlayTheRound()
    {
        GameClock clock = scene.simulation.Clock;
        GameState state = scene.simulation.State;

        Type("unpause");
        Assert.False(clock.IsPaused);
        Type("pause");
        Assert.True(clock.IsPaused);
        // One day from Monday of week 0 leaves the clock on Tuesday.
        Type("day");
        Assert.Equal("Week: 0, Day: Tuesday", Type("time"));
        // The order of the listing is not checked: sorting puts the weeks 0-0 strike before the
        // weeks 0-1 storm.
        Assert.Equal(new[] { "Incident: weeks 0-0, modalities Truck, route PortToNorth, NorthToDesti, 0 days delay, blocks traffic: True",
            "Incident: weeks 0-1, modalities Train, Barge, route PortToSouth, 2 days delay, blocks traffic: False" },
            Type("incidents").Split('\n').OrderBy(line => line));
        Type("settimescale 2");
        Assert.Equal(2f, clock.TimeScale);
        Assert.Equal("Time scale is 2", Type("gettimescale"));
        // A non-numeric scale is ignored and the previous value of 2 stays.
        Type("settimescale fast");
        Assert.Equal(2f, clock.TimeScale);

        Assert.Equal(4, Type("providers").Split('\n').Length);
        Assert.StartsWith("01 | Order: Me", Type("orders").Split('\n')[1]);
        // Options are found anywhere in the line, in any case.
        Assert.StartsWith("Adding a new contract. Order: 1. Provider: South Rail Link.\n", Type("contract 1 rail Insurance lastmile"));
        // 'rail' picked South Rail Link by substring; trucking was not typed, so that option stays
        // off.
        ContractState contract = state.GetOrderByIndex(1).GetContracts().Single();
        Assert.Equal(ContractStatus.Active, contract.Status);
        Assert.Equal(state.GetProviderBySubstring("South"), contract.ProviderState);
        Assert.True(contract.IsOptionChecked(ContractOption.InsuranceAgainstLateArrival));
        Assert.True(contract.IsOptionChecked(ContractOption.IncludingLastMile));
        Assert.False(contract.IsOptionChecked(ContractOption.TruckingInCaseOfHindrance));
        // With one contract signed, the listing is exactly that contract's ToString.
        Assert.Equal(contract.ToString(), Type("contracts"));

        // Typed days play the round to its end; the next scenario waits behind the licence.
        while (scene.stats == null)
            Type("day");
        // scene.stats stays null until the round ends, so the loop above types days until then.
        Assert.Contains("GameEventLogger.LogRoundEnded", logged);
        Assert.StartsWith("Cost: " + scene.simulation.Scoring.Cost + ",", Type("score"));
        Assert.NotEqual(0, scene.simulation.Scoring.Cost);
        // The answer starts with the echoed command, then the licence refusal, then the console's
        // own fallback message.
        Assert.Equal("scenario next\nTried loading new scenario with ID 2, but failed because licence was invalid.\nAccess denied: no valid licence.\n"
            + "Could not load next scenario. The current scenario is the last?", Type("scenario next"));
    }

    [Fact]
    public void WrongArgumentsAreAnsweredAndChangeNothing()
    {
        // Each bad line is answered with a message and, as the empty contracts listing below
        // shows, signs nothing.
        Assert.Equal("Not enough arguments", Type("contract 0"));
        Assert.Equal("Order index 3 not found", Type("contract 3 rail"));
        Assert.Equal("Provider with substring nobody not found", Type("contract 0 nobody"));
        Assert.Empty(Type("contracts"));
        // The bare scenario command echoes itself and reports index 1.
        Assert.Equal("scenario\nCurrent scenario index is 1", Type("scenario"));
        Assert.EndsWith("Argument not a number or a valid command", Type("scenario first"));
        Assert.Equal("Unknown command: 'quit'", Type("quit"));
    }

    [Fact]
    public void CheatsToggleByCommandAndByKeysAndShowTheirInstructions()
    {
        CheatManager cheats = new GameObject("CheatManager").AddComponent<CheatManager>();
        // The empty line between the two instructions is dropped from the answer below.
        cheats.newLineSeparatedCheatInstructions = "Ctrl+E: end the round\n\nCtrl+S: show the report";
        Host.Frame(0f);
        // cheatsEnabled is static and outlives a test, so the test works from whatever value it
        // finds and restores it at the end.
        bool before = CheatManager.cheatsEnabled;

        string[] answers = { Type("cheats"), Type("cheats") };
        Assert.Equal(before, CheatManager.cheatsEnabled);
        // Sorting makes the check independent of which state the first toggle produced.
        Assert.Equal(new[] { "Cheats disabled!", "Cheats enabled!\nCtrl+E: end the round\nCtrl+S: show the report" }, answers.OrderBy(a => a));

        Input.SetKey(KeyCode.LeftControl, true);
        Input.SetKey(KeyCode.LeftShift, true);
        Input.SetKey(KeyCode.LeftAlt, true);
        Input.SetKey(KeyCode.C, true);
        // While all four keys are held the flag is unchanged; it flips on the frame after C is
        // released.
        Host.Frame(0f);
        Assert.Equal(before, CheatManager.cheatsEnabled);
        Input.SetKey(KeyCode.C, false);
        Host.Frame(0f);
        Assert.Equal(!before, CheatManager.cheatsEnabled);
        // Toggles back so the static flag is left as this test found it.
        Type("cheats");
    }
}
