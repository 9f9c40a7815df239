using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start program as a player runs it: typed lines fed to Program.Run, in a scratch working
/// directory holding a copy of the shipped Data/.
/// </summary>
public class StartTests : ScratchDirectory
{
    readonly List<string> logged = new List<string>();

    public StartTests()
    {
        TestScene.ForgetCollection();
        File.Copy(Path.Combine(previousDirectory, "Data", "ScenarioCollection.json"), Path.Combine(workDirectory, "Data", "ScenarioCollection.json"));
        Application.logMessageReceived += Record;
    }

    public override void Dispose()
    {
        Application.logMessageReceived -= Record;
        base.Dispose();
        TestScene.ForgetCollection();
    }

    void Record(string condition, string stackTrace, LogType type) => logged.Add(condition);

    [Fact]
    public void TypedLinesPlayTheTutorialToItsReportAndKeepTheLicenceCheck()
    {
        // The clock starts paused: each "day" is one day. Week 4 Monday, the tutorial's end, is
        // 28 days after week 0 Monday.
        var typed = new List<string> { "contract 0 #1", "contract 0 #2" };
        typed.AddRange(Enumerable.Repeat("day", 4 * 7));
        typed.AddRange(new[] { "score", "scenario 1", "hello" });

        Program.Run(new StringReader(string.Join("\n", typed)));

        Assert.Contains("GameEventLogger.LogRoundStarted", logged);
        Assert.Equal(2, logged.Count(l => l.StartsWith("GameEventLogger.LogContractConfirmed: Contract - Provider: Tutorial LSP #")));
        Assert.Contains(logged, l => l.StartsWith("GameEventLogger.LogShipmentArrived: Shipment North Desti"));
        Assert.Contains("GameEventLogger.LogRoundEnded", logged);
        Assert.Contains(logged, l => l.StartsWith("Cost: ") && !l.StartsWith("Cost: 0,"));
        Assert.Contains("Tried loading new scenario with ID 1, but failed because licence was invalid.", logged);
        Assert.Contains("Could not load scenario 1", logged);
        Assert.Equal("Unknown command: 'hello'", logged.Last());

        // The round's report: the tutorial of the collection named 1.0, its TEU carried by both
        // providers.
        string report = Assert.Single(Directory.GetFiles("Output", "*_1.0_scenario0.json", SearchOption.AllDirectories));
        Assert.StartsWith(Path.GetFileName(Path.GetDirectoryName(report)) + "_", Path.GetFileName(report));
        JObject json = JObject.Parse(File.ReadAllText(report));
        Assert.Equal("Tutorial", (string)json["scenario"]["general"]["name"]);
        JToken high = json["roundStats"]["productStats"]["HighPriority"];
        Assert.Equal(1, (int)high["providerUsedCount"]["LSP1"]);
        Assert.Equal(1, (int)high["providerUsedCount"]["LSP2"]);
        Assert.True((int)high["teuOnTime"] + (int)high["teuLate"] > 0);
        Assert.True(File.Exists(Path.ChangeExtension(report, "log")));
    }
}
