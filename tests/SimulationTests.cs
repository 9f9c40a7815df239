using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Rounds started the editor's way: scenario 0 is the baked tutorial, scenario 1 comes from the
/// collection below.
/// </summary>
public class SimulationTests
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

    [Fact]
    public void TutorialRoundCarriesShipmentsOnContractsSignedThroughGameInput()
    {
        using var scene = new TestScene(0);
        GameSimulation simulation = scene.simulation;
        int created = 0, statusChanges = 0;
        simulation.Events.onContractCreated += contract => created++;
        simulation.Events.onContractStatusChange += (contract, oldStatus, newStatus) => statusChanges++;

        OrderState order = simulation.State.GetOrderStates().First(o => o.Order.productTypeEnum == ProductType.HighPriority);
        TestScene.Sign(order, simulation.State.GetProviderByID("Tutorial LSP #1"), Weekday.Tuesday);
        TestScene.Sign(order, simulation.State.GetProviderByID("Tutorial LSP #2"), Weekday.Wednesday);

        Assert.True(float.IsNaN(simulation.Scoring.GetProductTypeReliability(ProductType.HighPriority)));
        scene.PlayUntilRoundEnd(4 * 7 + 1);

        Assert.Equal(new Date(4, Weekday.Monday), scene.roundEndDate);
        Assert.Equal(2, created);
        Assert.Equal(2, statusChanges);
        // Weeks 1 to 3, 5 TEU each, Port to North and on to Desti; the week 1 incident makes the
        // first one late.
        Assert.Equal(2, scene.stats.productStats[ProductType.HighPriority].shipmentsOnTime);
        Assert.Equal(1, scene.stats.productStats[ProductType.HighPriority].shipmentsLate);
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
        using var scene = new TestScene(1, TestCollection);
        GameSimulation simulation = scene.simulation;
        TestScene.Sign(simulation.State.GetOrderStates().Single(), simulation.State.GetProviderByID("Insured Direct"), Weekday.Saturday,
            ContractOption.InsuranceAgainstLateArrival);

        // Agreed for Monday, blocked from Monday on; the round ends on Tuesday morning, after the
        // insurance check.
        scene.PlayUntilRoundEnd(2 * 7);

        Assert.Equal(new Date(1, Weekday.Tuesday), scene.roundEndDate);
        Assert.Equal(1, scene.stats.productStats[ProductType.HighPriority].insuranceTriggered);
        // 2 TEU at 50 + 10 insurance were charged; all but the insurance fee came back.
        Assert.Equal(2 * 10, simulation.Scoring.Cost);
    }
}
