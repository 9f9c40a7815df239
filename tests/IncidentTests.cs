/*
 * Tests how incidents change a running scenario: a provider switching modality or trucking when
 * its route is hindered, a blockade holding a shipment, a delay adding days, whether an incident
 * lies on a contract's route, and a join helper. Scenario JSON is put together from the Providers
 * constant and the Collection and Incident builders, then run through a TestScene. Its events and
 * statistics are checked against worked costs, CO2 and dates.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Incidents met at launch and under way: a switch of modality, trucking, a blockade and a delay.
/// </summary>
public class IncidentTests
{
    // Via South by train (weight 80) or barge (20), with the last mile and trucking in case of
    // hindrance (40 per TEU); and a direct truck of one day.
    const string Providers = @"""providers"": [
          { ""name"": ""Rail South"", ""ID"": ""RS"", ""shortName"": ""RS"", ""route"": ""PortToDestiViaSouth"", ""communicationLevel"": 2, ""departureDays"": { ""monday"": true }, ""daysUnderwayLastMileToShow"": 1,
            ""arrivalSchedule"": [ { ""daysUnderwayToShow"": 2, ""baseCost"": 10, ""simulationOptions"": [ { ""modality"": ""Train"", ""daysUnderwayBase"": 2, ""daysUnderwayLastMile"": 1, ""weight"": 80 }, { ""modality"": ""Barge"", ""daysUnderwayBase"": 2, ""daysUnderwayLastMile"": 1, ""weight"": 20 } ] } ],
            ""routeCO2"": [ { ""edge"": ""PortToSouth"", ""modality"": ""Train"", ""CO2"": 3 }, { ""edge"": ""PortToSouth"", ""modality"": ""Barge"", ""CO2"": 2 }, { ""edge"": ""PortToSouth"", ""modality"": ""Truck"", ""CO2"": 9 }, { ""edge"": ""SouthToDesti"", ""modality"": ""Truck"", ""CO2"": 1 } ],
            ""costLastMile"": 5, ""costTruckingInCaseOfHindrance"": 40, ""iconID"": ""Icon04"" },
          { ""name"": ""Road Direct"", ""ID"": ""RD"", ""shortName"": ""RD"", ""route"": ""PortToDestiDirect"", ""communicationLevel"": 1, ""departureDays"": { ""monday"": true },
            ""arrivalSchedule"": [ { ""daysUnderwayToShow"": 1, ""baseCost"": 10, ""simulationOptions"": [ { ""modality"": ""Truck"", ""daysUnderwayBase"": 1, ""weight"": 100 } ] } ],
            ""routeCO2"": [ { ""edge"": ""PortToDesti"", ""modality"": ""Truck"", ""CO2"": 1 } ], ""iconID"": ""Icon03"" } ]";

    /// <summary>
    /// Wraps orders, incidents and status updates into a one-scenario collection with both
    /// providers, a round end on Monday of week 3 and a 10 s day; the parts are pasted in as raw
    /// JSON, so each one must already be valid JSON.
    /// </summary>
    static string Collection(string orders, string incidents, string updates)
    {
        return @"{ ""versionName"": ""Test"", " + Providers + @",
            ""scenarios"": [ { ""general"": { ""name"": ""Incidents"", ""message"": """", ""roundEndWeek"": 3, ""roundEndDay"": ""Monday"", ""workloadTimeScale"": 1.0, ""dayDurationSeconds"": 10.0 },
            ""providerIDs"": [ ""RS"", ""RD"" ], ""orders"": [ " + orders + @" ], ""incidents"": [ " + incidents + @" ], ""newsItems"": [], ""updates"": [ " + updates + @" ],
            ""ceoMessages"": [], ""ceoInterventions"": [] } ] }";
    }

    /// <summary>
    /// Builds an incident that is active for the single given week on one route edge, for the
    /// listed modalities; the doubled braces in the interpolated string come out as literal JSON
    /// braces.
    /// </summary>
    static string Incident(string id, int week, int daysDelay, bool blocks, string edge, params string[] modalities)
    {
        return $@"{{ ""ID"": ""{id}"", ""weekActivate"": {week}, ""weekDeactivate"": {week}, ""daysDelay"": {daysDelay}, ""blocksTraffic"": {(blocks ? "true" : "false")},
            ""modalities"": [ {string.Join(", ", modalities.Select(m => $@"{{ ""modality"": ""{m}"" }}"))} ], ""edges"": [ {{ ""routeEdge"": ""{edge}"" }} ] }}";
    }

    [Fact]
    public void SynchroAvoidsAHinderedModalityAndTruckingTakesOverWhenAllAreHindered()
    {
        // The update fills the placeholders in its titles; the expected titles below show the
        // avoided and chosen modality and the trucking note, with no delay.
        string updates = @"{ ""incidentID"": ""RAIL"", ""providerIDs"": [ ""RS"" ], ""ifNoDelayTitle"": ""No news"", ""ifSynchroNoDelayTitle"": ""{AVOIDED_MODALITY} to {CHOSEN_MODALITY}"" },
            { ""incidentID"": ""FLOOD"", ""providerIDs"": [ ""RS"" ], ""ifDelayedTitle"": ""Late by {DAYS_DELAYED}"", ""ifTruckingNoDelayTitle"": ""Trucked"" }";
        using var scene = new TestScene(1, Collection(
            @"{ ""productType"": ""HighPriority"", ""weeklyTEU"": 2, ""weekAnnounce"": 0, ""weekActivate"": 1, ""weekDeactivate"": 2, ""dayAvailable"": ""Monday"", ""dayExpected"": ""Saturday"" }",
            Incident("RAIL", 1, 3, false, "PortToSouth", "Train") + ", " + Incident("FLOOD", 2, 3, false, "PortToSouth", "Train", "Barge"),
            updates));
        GameSimulation simulation = scene.simulation;
        var launched = new List<Modality>();
        var titles = new List<string>();
        // Only departures from the port are kept, so the last-mile leg from South adds nothing to
        // the list.
        simulation.Events.onShipmentDeparted += (shipment, from, to) => { if (from == Location.Port) launched.Add(shipment.Modality); };
        simulation.Events.onStatusUpdateAvailable += update => titles.Add(update.GetUpdateTitle());
        // The contract is signed for Monday, the departure day of Rail South, with the last-mile
        // and trucking options that the costs below depend on.
        TestScene.Sign(simulation.State.GetOrderStates().Single(), simulation.State.GetProviderByID("Rail South"), Weekday.Monday,
            ContractOption.IncludingLastMile, ContractOption.TruckingInCaseOfHindrance);

        scene.PlayUntilRoundEnd(3 * 7);

        // Week 1 avoids the train, week 2 finds both hindered and trucks to South; neither is late
        // and the track and trace provider told of both at once.
        Assert.Equal(new[] { Modality.Barge, Modality.Truck }, launched);
        Assert.Equal(new[] { "Train to Barge", "Trucked" }, titles);
        ProductStats high = scene.stats.productStats[ProductType.HighPriority];
        Assert.Equal(2, high.shipmentsOnTime);
        Assert.Equal(1, high.truckingTriggered);
        // 2 TEU at 10 + 5 a week; trucking adds 2 x (40 - 15). Barge 2 and truck 9 to South, 1
        // for the last mile.
        Assert.Equal(2 * 15 + 2 * 15 + 2 * 25, simulation.Scoring.Cost);
        // CO2 is 6 in week 1 and 20 in week 2, 26 in all.
        Assert.Equal(2 * (2 + 1) + 2 * (9 + 1), simulation.Scoring.CO2);
    }

    [Fact]
    public void ABlockadeHoldsAShipmentUntilItEndsAndADelayAddsItsDays()
    {
        using var scene = new TestScene(1, Collection(
            @"{ ""productType"": ""MediumPriority"", ""weeklyTEU"": 1, ""weekAnnounce"": 0, ""weekActivate"": 1, ""weekDeactivate"": 2, ""dayAvailable"": ""Monday"", ""dayExpected"": ""Wednesday"" }",
            Incident("BLOCK", 1, 0, true, "PortToDesti", "Truck") + ", " + Incident("JAM", 2, 2, false, "PortToDesti", "Truck"), ""));
        GameSimulation simulation = scene.simulation;
        var arrivals = new List<Date>();
        var delays = new List<int>();
        var gameLog = new List<string>();
        // Every line Unity logs is kept, so the incident log lines can be counted afterwards.
        Application.LogCallback keep = (line, stack, type) => gameLog.Add(line);
        simulation.Events.onShipmentArrived += (shipment, from, to) => arrivals.Add(simulation.Clock.Date);
        simulation.Events.onShipmentDelayedA += (contract, incident, shipment, days) => delays.Add(days);
        TestScene.Sign(simulation.State.GetOrderStates().Single(), simulation.State.GetProviderByID("Road Direct"), Weekday.Monday);

        // The handler is removed in finally because logMessageReceived is static and would
        // otherwise keep gathering lines into later tests.
        Application.logMessageReceived += keep;
        try
        {
            simulation.Clock.UnPauseClock();
            // Twelve frames of 10 s are twelve days at the scenario's 10 s day length.
            for (int day = 0; day < 12; day++)
                Host.Frame(10f);
            // Week 1, Friday: the one-day trip of Monday is still held at the port.
            Shipment held = simulation.State.GetShipments().Single();
            Assert.False(held.IsMoving);
            Assert.Equal(Location.Port, held.Location);
            scene.PlayUntilRoundEnd(3 * 7);
        }
        finally
        {
            Application.logMessageReceived -= keep;
        }

        // Free from Sunday on, it arrives on Monday; the jam makes week 2's Tuesday a Thursday.
        Assert.Equal(new[] { new Date(2, Weekday.Monday), new Date(2, Weekday.Thursday) }, arrivals);
        // Only one delay, of 2 days, is raised, from the jam; the blockade has daysDelay 0 and
        // adds no entry.
        Assert.Equal(new[] { 2 }, delays);
        // Both shipments arrive after the Wednesday they are expected, so both count as late.
        Assert.Equal(2, scene.stats.productStats[ProductType.MediumPriority].shipmentsLate);
        // The game's log tells of each incident's start and end once.
        Assert.Equal(2, gameLog.Count(line => line.StartsWith("GameEventLogger.LogIncidentStarted")));
        Assert.Equal(2, gameLog.Count(line => line.StartsWith("GameEventLogger.LogIncidentEnded")));
    }

    [Fact]
    public void AnIncidentOnlyOnTheOtherSideOfThePortLeavesAContractViaSouthAlone()
    {
        // Only the providers are parsed, by wrapping them in braces as a ScenarioCollection;
        // Preprocess runs before the provider goes into a contract, as it does for the incidents
        // below.
        Provider railSouth = JsonUtility.FromJson<ScenarioCollection>("{ " + Providers + " }").providers[0];
        railSouth.Preprocess();
        // An empty Order is enough here; the two incidents differ only in their edge.
        var contract = new ContractState(new OrderState(new Order()), new ProviderState(railSouth));
        Incident north = JsonUtility.FromJson<Incident>(Incident("NORTH", 1, 2, false, "PortToNorth", "Train"));
        Incident south = JsonUtility.FromJson<Incident>(Incident("SOUTH", 1, 2, false, "PortToSouth", "Train"));
        north.Preprocess();
        south.Preprocess();

        // Both leave from the port by train, but only the south one lies on the route.
        Assert.False(north.AffectsContract(contract));
        Assert.True(south.AffectsContract(contract));
    }

    [Fact]
    public void JoinFromALaterStartTakesTheRemainingItems()
    {
        // Starting at index 1 skips Barge and joins the rest with the separator.
        Assert.Equal("Train, Truck", new List<Modality> { Modality.Barge, Modality.Train, Modality.Truck }.Join(", ", 1));
    }
}
