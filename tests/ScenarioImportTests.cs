/*
 * Builds TestScene over a two-scenario collection written inline, and checks how ScenarioImporter
 * lists it after the built-in tutorial and what its check reports say. It also checks that an
 * invalid collection is dropped, how Second's round unfolds day by day, that a scene reload reuses
 * the list already read, and that ScenarioExporter writes a file that reads back the same. Scene
 * records every log message raised while the scene is built, so tests can assert on setup warnings
 * and on the last setup message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The collection read, validated and listed by ScenarioImporter, a scenario's round set up from
/// it, and the collection written back by ScenarioExporter.
/// </summary>
public class ScenarioImportTests
{
    /// <summary>
    /// Builds a provider on the direct port-to-destination route with Monday departures and one
    /// two-day truck option at base cost 50. It takes the given ID, name and activation week, and
    /// the ID also serves as its short name.
    /// </summary>
    static string Direct(string id, string name, int weekActivate) =>
        @"{ ""name"": """ + name + @""", ""ID"": """ + id + @""", ""shortName"": """ + id + @""", ""route"": ""PortToDestiDirect"", ""communicationLevel"": 0,
            ""departureDays"": { ""monday"": true }, ""daysUnderwayLastMileToShow"": 0,
            ""arrivalSchedule"": [ { ""daysUnderwayToShow"": 2, ""baseCost"": 50, ""simulationOptions"": [ { ""modality"": ""Truck"", ""daysUnderwayBase"": 2, ""daysUnderwayLastMile"": 0, ""weight"": 100 } ] } ],
            ""routeCO2"": [ { ""edge"": ""PortToDesti"", ""modality"": ""Truck"", ""CO2"": 10 } ],
            ""costLastMile"": -1, ""costTruckingInCaseOfHindrance"": -1, ""costInsuranceAgainstLateDelivery"": -1, ""iconID"": ""Icon01"", ""weekActivate"": " + weekActivate + " }";

    // "Second" starts its late provider in week 1; its low priority order is due on Sundays; its
    // status update names a provider of the collection that the scenario does not use.
    static readonly string Collection = @"{ ""versionName"": ""Test"",
        ""providers"": [ " + Direct("EARLY", "Early Direct", 0) + ", " + Direct("LATE", "Late Direct", 1) + ", " + Direct("OTHER", "Other Direct", 0) + @" ],
        ""scenarios"": [ { ""general"": { ""name"": ""First"", ""message"": """", ""roundEndWeek"": 3, ""roundEndDay"": ""Monday"", ""workloadTimeScale"": 1.0, ""dayDurationSeconds"": 10.0 },
            ""providerIDs"": [ ""OTHER"" ],
            ""orders"": [ { ""productType"": ""MediumPriority"", ""weeklyTEU"": 1, ""weekAnnounce"": 0, ""weekActivate"": 0, ""weekDeactivate"": 2, ""dayAvailable"": ""Monday"", ""dayExpected"": ""Friday"" } ],
            ""incidents"": [], ""newsItems"": [], ""updates"": [], ""ceoMessages"": [], ""ceoInterventions"": [] },
          { ""general"": { ""name"": ""Second"", ""message"": """", ""roundEndWeek"": 2, ""roundEndDay"": ""Tuesday"", ""workloadTimeScale"": 1.0, ""dayDurationSeconds"": 5.0 },
            ""providerIDs"": [ ""EARLY"", ""LATE"" ],
            ""orders"": [ { ""productType"": ""HighPriority"", ""weeklyTEU"": 3, ""weekAnnounce"": 0, ""weekActivate"": 1, ""weekDeactivate"": 1, ""dayAvailable"": ""Monday"", ""dayExpected"": ""Friday"" },
                { ""productType"": ""LowPriority"", ""weeklyTEU"": 2, ""weekAnnounce"": 1, ""weekActivate"": 1, ""weekDeactivate"": 1, ""dayAvailable"": ""Monday"", ""dayExpected"": ""Sunday"" } ],
            ""incidents"": [ { ""ID"": ""JAM"", ""weekActivate"": 1, ""weekDeactivate"": 1, ""daysDelay"": 1, ""blocksTraffic"": false, ""modalities"": [ { ""modality"": ""Truck"" } ], ""edges"": [ { ""routeEdge"": ""PortToDesti"" } ] } ],
            ""newsItems"": [ { ""week"": 1, ""source"": ""Port News"", ""title"": ""Jam"", ""body"": ""Slow traffic."" } ],
            ""updates"": [ { ""incidentID"": ""JAM"", ""providerIDs"": [ ""EARLY"", ""OTHER"" ], ""ifDelayedTitle"": ""Delayed"", ""ifDelayedBody"": ""{DAYS_DELAYED} days late."" } ],
            ""ceoMessages"": [ { ""productType"": ""HighPriority"", ""missingTEUThreshold"": 3, ""title"": ""Where?"", ""message"": ""Late."" } ], ""ceoInterventions"": [] } ] }";

    /// <summary>
    /// Shared by every test in the class and cleared at the start of each Scene call.
    /// </summary>
    static readonly List<string> logged = new List<string>();

    static void Record(string condition, string stackTrace, LogType type) => logged.Add(condition);

    /// <summary>
    /// The scene of TestScene, with what the game logs while setting it up.
    /// </summary>
    static TestScene Scene(int scenarioIndex, string collectionJson)
    {
        logged.Clear();
        // The handler is removed in finally, so a throwing constructor does not leave it attached
        // to collect messages for later tests.
        Application.logMessageReceived += Record;
        try
        {
            return new TestScene(scenarioIndex, collectionJson);
        }
        finally
        {
            Application.logMessageReceived -= Record;
        }
    }

    [Fact]
    public void CollectionIsListedAfterTheTutorialWithItsReports()
    {
        using var scene = Scene(1, Collection);

        List<Scenario> scenarios = ScenarioImporter.scenarios;
        Assert.Equal(new[] { "Tutorial", "First", "Second" }, scenarios.Select(s => s.general.name));
        Assert.Equal(new[] { 0, 1, 2 }, scenarios.Select(s => s.scenarioID));
        // Each collection lays its scenarios one after another on the calendar.
        Assert.Equal(new[] { 0, 0, 4 }, scenarios.Select(s => s.firstWeek));
        // Second's providers come from its providerIDs in that order, and OTHER is not among them.
        Assert.Equal(new[] { "Early Direct", "Late Direct" }, scenarios[2].providers.Select(p => p.name));
        Assert.Equal("Test", ScenarioImporter.Get().versionName);
        // Every line of both check reports begins with SUCCESS when the data is valid.
        Assert.All(File.ReadAllLines("Data/TutorialScenario.check.txt"), line => Assert.StartsWith("SUCCESS: ", line));
        Assert.All(File.ReadAllLines("Data/TestScenario.check.txt"), line => Assert.StartsWith("SUCCESS: ", line));
        Assert.Contains("SUCCESS: Scenario 1 loaded without problems.", File.ReadAllLines("Data/TestScenario.check.txt"));
    }

    [Fact]
    public void InvalidCollectionIsDroppedAndTheTutorialStays()
    {
        // Setting the high priority order's weeklyTEU to 0 invalidates the whole collection. The
        // report then counts Second as scenario 1 within the file, while First still passes as
        // scenario 0.
        using var scene = Scene(0, Collection.Replace(@"""weeklyTEU"": 3", @"""weeklyTEU"": 0"));

        Assert.Equal(new[] { "Tutorial" }, ScenarioImporter.scenarios.Select(s => s.general.name));
        Assert.True(ScenarioImporter.IsTutorialLoaded);
        Assert.False(ScenarioImporter.AreScenariosLoaded);
        Assert.Equal("", ScenarioImporter.Get().versionName);
        Assert.Contains("Scenario import of Data/TestScenario.json aborted because imported data was invalid", logged);
        string[] report = File.ReadAllLines("Data/TestScenario.check.txt");
        Assert.Contains("ERROR: Scenario 1 has an order where 'weeklyTEU' <= 0. The number of weekly TEU must be positive.", report);
        Assert.Contains("SUCCESS: Scenario 0 loaded without problems.", report);
        Assert.All(File.ReadAllLines("Data/TutorialScenario.check.txt"), line => Assert.StartsWith("SUCCESS: ", line));
    }

    [Fact]
    public void RoundIsSetUpWithEveryTaskOnItsDate()
    {
        using var scene = Scene(2, Collection);
        GameSimulation simulation = scene.simulation;
        GameState state = simulation.State;
        GameEvents events = simulation.Events;

        // Only Early Direct is present at the start, because Late Direct activates in week 1.
        Assert.Equal(new[] { "Early Direct" }, state.GetProviders().Select(p => p.name));
        // Both orders start unannounced. The status update that names OTHER only logs a
        // missing-provider message and does not stop the setup.
        Assert.Equal(2, state.GetOrderStates().Count(o => o.Status == OrderStatus.Unannounced));
        Assert.Single(state.GetCEOMessages());
        Assert.Contains("Could not find provider with ID OTHER for status update", logged);
        // The last message during setup is the round-start log, so the round is already running
        // once TestScene is built.
        Assert.Equal("GameEventLogger.LogRoundStarted", logged.Last());
        Assert.Equal("Second", ScenarioImporter.Get().loadedScenario.general.name);
        // The scenario's week 0 is displayed as week 4, Second's firstWeek.
        Assert.Equal(4, simulation.Clock.GetCurrentDisplayWeek());

        var happened = new List<string>();
        // Each note carries the clock's date as week-weekday, such as 1-Monday, so the expected
        // list pins every event to its day.
        void Note(string what) => happened.Add(what + " " + simulation.Clock.Date);
        events.onProviderAdded += provider => Note("added " + provider.Provider.name);
        events.onOrderAnnounced += order => Note("announced " + order.Order.productType);
        events.onOrderActivated += order => Note("activated " + order.Order.productType);
        events.onOrderDeactivated += order => Note("deactivated " + order.Order.productType);
        events.onIncidentStarted += incident => Note("started " + incident.Incident.ID);
        events.onIncidentEnded += incident => Note("ended " + incident.Incident.ID);
        events.onNewsItemAvailable += news => Note("news " + news.title);
        int updates = 0;
        // Status updates raise no event here, so their count is sampled at each day start and
        // noted only when it changes.
        events.onDayStarted += date =>
        {
            if (state.GetStatusUpdates().Count != updates)
                Note("updates " + (updates = state.GetStatusUpdates().Count));
        };

        // Days of five seconds.
        simulation.Clock.UnPauseClock();
        // One five-second frame moves the date from Monday to Tuesday of week 0.
        Host.Frame(5f);
        Assert.Equal(new Date(0, Weekday.Tuesday), simulation.Clock.Date);
        scene.PlayUntilRoundEnd(20);

        Assert.Equal(new Date(2, Weekday.Tuesday), scene.roundEndDate);
        // Both lists are sorted, so the order of events within a day is not checked. The high
        // priority order ends on week 1 Sunday and the low priority one, due on Sundays, on the
        // following Monday. The jam's status update appears with the incident and goes when it
        // ends.
        Assert.Equal(new[] {
            "announced HighPriority 0-Monday",
            "activated HighPriority 1-Monday", "activated LowPriority 1-Monday", "added Late Direct 1-Monday", "announced LowPriority 1-Monday",
            "news Jam 1-Monday", "started JAM 1-Monday", "updates 1 1-Monday",
            "deactivated HighPriority 1-Sunday", "ended JAM 1-Sunday", "updates 0 1-Sunday",
            "deactivated LowPriority 2-Monday" }.OrderBy(s => s), happened.OrderBy(s => s));
    }

    [Fact]
    public void SceneReloadSetsUpTheChosenScenarioFromTheListReadOnce()
    {
        using var scene = Scene(2, Collection);
        // Deleting the JSON file means the reload can only use the list already read.
        File.Delete("Data/TestScenario.json");
        // Loading scene 1 is routed to Program.BuildOfficeScene, which builds the office scene and
        // its simulation anew.
        Host.onLoadScene = index => Program.BuildOfficeScene();
        // What LoadScenario does once the licence lets it through.
        SceneManager.LoadScene(1);

        // UnityEngine.Object's overloaded == reports the old simulation as destroyed by the scene
        // load.
        Assert.True(scene.simulation == null);
        GameSimulation simulation = UnityEngine.Object.FindObjectOfType<GameSimulation>();
        Assert.Equal("Second", ScenarioImporter.Get().loadedScenario.general.name);
        Assert.Equal(2, simulation.State.GetOrderStates().Count);
        Assert.Equal(3, ScenarioImporter.scenarios.Count);

        // The reloaded scene's report carries the collection's version.
        simulation.EndRound();
        // The file name carries the collection's version, Test, and the scenario ID, 2.
        string report = Assert.Single(Directory.GetFiles("Output", "*_Test_scenario2.json", SearchOption.AllDirectories));
        Assert.Contains("\"versionName\": \"Test\"", File.ReadAllText(report));
    }

    [Fact]
    public void ExportedCollectionImportsAsTheSameScenarios()
    {
        Host.Reset();
        string path = Path.GetTempFileName();
        // The temp file is filled with 100000 characters first, so the later import only works if
        // the export replaced all of that content.
        File.WriteAllText(path, new string('x', 100000));
        GameObject exporterObject = new GameObject("ScenarioExporter");
        // The object stays inactive while collection and path are set, so the exporter sees both
        // once SetActive(true) starts it. The file is written by the time it is read back below.
        exporterObject.SetActive(false);
        ScenarioExporter exporter = exporterObject.AddComponent<ScenarioExporter>();
        exporter.collection = JsonUtility.FromJson<ScenarioCollection>(Collection);
        exporter.path = path;
        exporterObject.SetActive(true);
        string exported = File.ReadAllText(path);
        File.Delete(path);

        using var scene = Scene(2, exported);
        Assert.Equal(new[] { "Tutorial", "First", "Second" }, ScenarioImporter.scenarios.Select(s => s.general.name));
        Assert.Equal(new[] { "JAM" }, ScenarioImporter.scenarios[2].incidents.Select(i => i.ID));
        Assert.Equal(2, scene.simulation.State.GetOrderStates().Count);
        Assert.Equal("Test", ScenarioImporter.Get().versionName);
        // A schedule read back from the exported file equals the one that was written.
        Assert.Equal(exporter.collection.providers[0].arrivalSchedule, ScenarioImporter.scenarios[2].providers[0].arrivalSchedule);
    }
}
