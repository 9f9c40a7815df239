using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    public void StartLoadsTheCollectionAndTheLicenceRefusesScenarioZero()
    {
        Program.Run(new StringReader("orders"));

        Assert.Equal("Tutorial", ScenarioImporter.scenarios[0].general.name);
        Assert.Equal(2, ScenarioImporter.scenarios.Count);
        Assert.True(File.Exists("Data/ScenarioCollection.check.txt"));
        // The menu has no simulation, so no round is set up there either.
        Assert.Contains("Scenario initialization aborted because simulation, game events or logged events were not set up", logged);
        Assert.Contains("Tried loading new scenario with ID 0, but failed because licence was invalid.", logged);
        Assert.Contains("Access denied: no valid licence.", logged);
        Assert.DoesNotContain("GameEventLogger.LogRoundStarted", logged);
        Assert.Equal("Unknown command: 'orders'", logged.Last());
        Assert.False(Directory.Exists("Output"));
    }
}
