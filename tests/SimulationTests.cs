using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Rounds started the editor's way: scenario 0 is the baked tutorial, scenario 1 comes from
/// Data/TestScenario.json, written here into a scratch working directory.
/// </summary>
public class SimulationTests : IDisposable
{
    // A direct truck that shows and takes two days, insured, leaving on Saturdays; a blockade on
    // its road starts on the Monday while a shipment is under way.
    const string TestCollection = @"{ ""versionName"": ""Test"",
        ""providers"": [ { ""name"": ""Insured Direct"", ""ID"": ""INS"", ""shortName"": ""INS"", ""route"": ""PortToDestiDirect"", ""communicationLevel"": 0,
            ""departureDays"": { ""monday"": false, ""tuesday"": false, ""wednesday"": false, ""thursday"": false, ""friday"": false, ""saturday"": true, ""sunday"": false },
            ""daysUnderwayLastMileToShow"": 0,
            ""arrivalSchedule"": [ { ""daysUnderwayToShow"": 2, ""baseCost"": 50, ""simulationOptions"": [ { ""modality"": ""Truck"", ""daysUnderwayBase"": 2, ""daysUnderwayLastMile"": 0, ""weight"": 100 } ] } ],
            ""routeCO2"": [ { ""edge"": ""PortToDesti"", ""modality"": ""Truck"", ""CO2"": 10 } ],
            ""costLastMile"": -1, ""costTruckingInCaseOfHindrance"": -1, ""costInsuranceAgainstLateDelivery"": 10, ""iconID"": ""Icon01"", ""weekActivate"": 0 } ],
        ""scenarios"": [ { ""general"": { ""name"": ""Insurance"", ""message"": """", ""roundEndWeek"": 1, ""roundEndDay"": ""Tuesday"", ""workloadTimeScale"": 1.0, ""dayDurationSeconds"": 10.0 },
            ""providerIDs"": [ ""INS"" ],
            ""orders"": [ { ""productType"": ""HighPriority"", ""weeklyTEU"": 2, ""weekAnnounce"": 0, ""weekActivate"": 0, ""weekDeactivate"": 1, ""dayAvailable"": ""Saturday"", ""dayExpected"": ""Sunday"" } ],
            ""incidents"": [ { ""ID"": ""BLOCKADE"", ""weekActivate"": 1, ""weekDeactivate"": 1, ""daysDelay"": 0, ""blocksTraffic"": true, ""modalities"": [ { ""modality"": ""Truck"" } ], ""edges"": [ { ""routeEdge"": ""PortToDesti"" } ] } ],
            ""newsItems"": [], ""updates"": [], ""ceoMessages"": [], ""ceoInterventions"": [] } ] }";

    readonly string previousDirectory = Directory.GetCurrentDirectory();
    readonly string workDirectory = Path.Combine(Path.GetTempPath(), "simulation-tests-" + Guid.NewGuid().ToString("N"));
    RoundStats stats;
    Date roundEndDate;

    public SimulationTests()
    {
        Host.Reset();
        Directory.CreateDirectory(Path.Combine(workDirectory, "Data"));
        File.WriteAllText(Path.Combine(workDirectory, "Data", "TestScenario.json"), TestCollection);
        Directory.SetCurrentDirectory(workDirectory);
        Application.isEditor = true;
        ForgetCollection();
    }

    public void Dispose()
    {
        Host.Reset();
        ForgetCollection();
        Directory.SetCurrentDirectory(previousDirectory);
        Directory.Delete(workDirectory, true);
    }

    /// <summary>
    /// The collection is read once per process; forgetting it lets a scene read it afresh and take
    /// its own editorInitialScenarioIndex, as a new start of the game would.
    /// </summary>
    static void ForgetCollection()
    {
        typeof(ScenarioImporter).GetField("collectionFirstTimeLoaded", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        ScenarioImporter.scenarios.Clear();
    }

    GameSimulation StartScene(int scenarioIndex)
    {
        new GameObject("GameEvents").AddComponent<GameEvents>();
        new GameObject("GameClock").AddComponent<GameClock>();
        new GameObject("GameState").AddComponent<GameState>();
        new GameObject("GameScoring").AddComponent<GameScoring>();
        GameSimulation simulation = new GameObject("GameSimulation").AddComponent<GameSimulation>();
        new GameObject("LoggedEvents").AddComponent<LoggedEvents>();
        // GameEventLogger is left out: it prints a fresh draft, and ContractState.ToString throws
        // while the draft has no schedule.

        // Set before it is enabled, as the editor's inspector would.
        GameObject importer = new GameObject("ScenarioImporter");
        importer.SetActive(false);
        importer.AddComponent<ScenarioImporter>().editorInitialScenarioIndex = scenarioIndex;
        importer.SetActive(true);

        simulation.Events.onRoundEnded += (scenario, state, roundStats) =>
        {
            stats = roundStats;
            roundEndDate = simulation.Clock.Date;
        };
        simulation.Clock.UnPauseClock();
        return simulation;
    }

    static void Sign(OrderState order, ProviderState provider, Weekday departureDay, params ContractOption[] options)
    {
        ContractState contract = GameInput.CreateDraftContract(order, provider);
        contract.SetDepartureDay(departureDay);
        contract.SetSchedule(provider.Provider.arrivalSchedule[0]);
        foreach (ContractOption option in options)
            contract.CheckOption(option);
        GameInput.ConfirmContract(contract);
    }

    /// <summary>
    /// One frame is one day of the scenario (10 s days).
    /// </summary>
    void PlayUntilRoundEnd(int maxDays)
    {
        for (int day = 0; day < maxDays && stats == null; day++)
            Host.Frame(10f);
    }

    [Fact]
    public void TutorialRoundCarriesShipmentsOnContractsSignedThroughGameInput()
    {
        GameSimulation simulation = StartScene(0);
        int created = 0, statusChanges = 0;
        simulation.Events.onContractCreated += contract => created++;
        simulation.Events.onContractStatusChange += (contract, oldStatus, newStatus) => statusChanges++;

        OrderState order = simulation.State.GetOrderStates().First(o => o.Order.productTypeEnum == ProductType.HighPriority);
        Sign(order, simulation.State.GetProviderByID("Tutorial LSP #1"), Weekday.Tuesday);
        Sign(order, simulation.State.GetProviderByID("Tutorial LSP #2"), Weekday.Wednesday);

        Assert.True(float.IsNaN(simulation.Scoring.GetProductTypeReliability(ProductType.HighPriority)));
        PlayUntilRoundEnd(4 * 7 + 1);

        Assert.Equal(new Date(4, Weekday.Monday), roundEndDate);
        Assert.Equal(2, created);
        Assert.Equal(2, statusChanges);
        // Weeks 1 to 3, 5 TEU each, Port to North and on to Desti; the week 1 incident makes the
        // first one late.
        Assert.Equal(2, stats.productStats[ProductType.HighPriority].shipmentsOnTime);
        Assert.Equal(1, stats.productStats[ProductType.HighPriority].shipmentsLate);
        Assert.Equal(OrderStatus.Completed, order.Status);
        Assert.Equal(3 * (5 * 100 + 5 * 100), simulation.Scoring.Cost);
        Assert.Equal(3 * (5 * 2 + 5 * 20), simulation.Scoring.CO2);
        Assert.Equal(2f / 3f, simulation.Scoring.GetProductTypeReliability(ProductType.HighPriority), 4);
        // Low priority was never carried: expected, nothing arrived.
        Assert.Equal(0f, simulation.Scoring.GetProductTypeReliability(ProductType.LowPriority));
    }

    [Fact]
    public void InsurancePaysOutForAShipmentLateWithNoIncidentRecorded()
    {
        GameSimulation simulation = StartScene(1);
        Sign(simulation.State.GetOrderStates().Single(), simulation.State.GetProviderByID("Insured Direct"), Weekday.Saturday,
            ContractOption.InsuranceAgainstLateArrival);

        // Agreed for Monday, blocked from Monday on; the round ends on Tuesday morning, after the
        // insurance check.
        PlayUntilRoundEnd(2 * 7);

        Assert.Equal(new Date(1, Weekday.Tuesday), roundEndDate);
        Assert.Equal(1, stats.productStats[ProductType.HighPriority].insuranceTriggered);
        // 2 TEU at 50 + 10 insurance were charged; all but the insurance fee came back.
        Assert.Equal(2 * 10, simulation.Scoring.Cost);
    }
}
