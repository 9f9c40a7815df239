using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does Unity's part, in code, for the menu scene (scene 0) and, once the licence lets
/// a scenario load, the office scene (scene 1); drives frames in real time, and hands each typed
/// line to the game's console commands. End of input, or Application.Quit, ends it.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Run(Console.In);
    }

    public static void Run(TextReader input)
    {
        Host.onLoadScene = index => { if (index == 1) BuildOfficeScene(); };
        BuildMenuScene();
        // As the scenario picker does: the licence decides whether the office scene is loaded.
        ScenarioImporter.LoadScenario(0);

        var lines = new BlockingCollection<string>();
        var reader = new Thread(() => { string line; while ((line = input.ReadLine()) != null) lines.Add(line); lines.CompleteAdding(); });
        reader.IsBackground = true;
        reader.Start();

        var watch = Stopwatch.StartNew();
        double last = 0;
        while (!Host.quitRequested)
        {
            double now = watch.Elapsed.TotalSeconds;
            Host.Frame((float)(now - last));
            last = now;

            if (lines.TryTake(out string typed, 15))
                SmartConsole.ExecuteLine(typed);
            else if (lines.IsCompleted)
                break;
        }
    }

    /// <summary>
    /// The part of the menu scene that the licence and the choice of a scenario need, without its
    /// screens: the importer reads the collection, and the licence manager lives across scene loads.
    /// </summary>
    public static void BuildMenuScene()
    {
        new GameObject("ScenarioImporter").AddComponent<ScenarioImporter>();
        new GameObject("LicenceManager").AddComponent<LicenceManager>();
    }

    /// <summary>
    /// One object per manager that the simulation needs, in an order in which each finds the ones
    /// it looks up when it wakes.
    /// </summary>
    public static void BuildOfficeScene()
    {
        new GameObject("GameEvents").AddComponent<GameEvents>();
        new GameObject("GameClock").AddComponent<GameClock>();
        new GameObject("GameState").AddComponent<GameState>();
        new GameObject("GameScoring").AddComponent<GameScoring>();
        new GameObject("GameSimulation").AddComponent<GameSimulation>();
        new GameObject("LoggedEvents").AddComponent<LoggedEvents>();
        new GameObject("GameEventLogger").AddComponent<GameEventLogger>();
        new GameObject("ScenarioImporter").AddComponent<ScenarioImporter>();
        new GameObject("CheatManager").AddComponent<CheatManager>();
        new GameObject("GameConsoleCommands").AddComponent<GameConsoleCommands>();
    }
}
