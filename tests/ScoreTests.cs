/*
 * Plays a one-scenario collection with KpiUI and three ReliabilityKPI bars built by hand. It
 * checks that the cost, CO2, workload and reliability shown on the board, and the line printed by
 * the score console command, all follow Scoring. KpiUI is wired while inactive so its fields are
 * set before it starts. onCostChanged deltas are summed to show that every cost change was
 * announced, and log messages are captured until after the score command.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The score as the KPI board and the console `score` line show it, over a round of the collection
/// below.
/// </summary>
public class ScoreTests
{
    // A train from Port to North leaving on Mondays, trucking at 80 per TEU against its 50, and
    // daily trucks on from North at 20. Week 1 delays trains to North by two days.
    const string TestCollection = @"{ ""versionName"": ""Test"",
        ""providers"": [ { ""name"": ""Rail North"", ""ID"": ""RAIL"", ""shortName"": ""RAIL"", ""route"": ""PortToNorth"", ""communicationLevel"": 0,
            ""departureDays"": { ""monday"": true, ""tuesday"": false, ""wednesday"": false, ""thursday"": false, ""friday"": false, ""saturday"": false, ""sunday"": false },
            ""daysUnderwayLastMileToShow"": 0,
            ""arrivalSchedule"": [ { ""daysUnderwayToShow"": 1, ""baseCost"": 50, ""simulationOptions"": [ { ""modality"": ""Train"", ""daysUnderwayBase"": 1, ""daysUnderwayLastMile"": 0, ""weight"": 100 } ] } ],
            ""routeCO2"": [ { ""edge"": ""PortToNorth"", ""modality"": ""Train"", ""CO2"": 10 }, { ""edge"": ""PortToNorth"", ""modality"": ""Truck"", ""CO2"": 30 } ],
            ""costLastMile"": -1, ""costTruckingInCaseOfHindrance"": 80, ""costInsuranceAgainstLateDelivery"": -1, ""iconID"": ""Icon01"", ""weekActivate"": 0 },
          { ""name"": ""Trucks Desti"", ""ID"": ""TRUCK"", ""shortName"": ""TRUCK"", ""route"": ""NorthToDesti"", ""communicationLevel"": 0,
            ""departureDays"": { ""monday"": true, ""tuesday"": true, ""wednesday"": true, ""thursday"": true, ""friday"": true, ""saturday"": true, ""sunday"": true },
            ""daysUnderwayLastMileToShow"": 0,
            ""arrivalSchedule"": [ { ""daysUnderwayToShow"": 1, ""baseCost"": 20, ""simulationOptions"": [ { ""modality"": ""Truck"", ""daysUnderwayBase"": 0, ""daysUnderwayLastMile"": 1, ""weight"": 100 } ] } ],
            ""routeCO2"": [ { ""edge"": ""NorthToDesti"", ""modality"": ""Truck"", ""CO2"": 5 } ],
            ""costLastMile"": -1, ""costTruckingInCaseOfHindrance"": -1, ""costInsuranceAgainstLateDelivery"": -1, ""iconID"": ""Icon02"", ""weekActivate"": 0 } ],
        ""scenarios"": [ { ""general"": { ""name"": ""Score"", ""message"": """", ""roundEndWeek"": 2, ""roundEndDay"": ""Monday"", ""workloadTimeScale"": 1.0, ""dayDurationSeconds"": 10.0 },
            ""providerIDs"": [ ""RAIL"", ""TRUCK"" ],
            ""orders"": [ { ""productType"": ""HighPriority"", ""weeklyTEU"": 2, ""weekAnnounce"": 0, ""weekActivate"": 0, ""weekDeactivate"": 1, ""dayAvailable"": ""Monday"", ""dayExpected"": ""Friday"" },
                { ""productType"": ""LowPriority"", ""weeklyTEU"": 1, ""weekAnnounce"": 0, ""weekActivate"": 0, ""weekDeactivate"": 1, ""dayAvailable"": ""Monday"", ""dayExpected"": ""Friday"" } ],
            ""incidents"": [ { ""ID"": ""RAILWORKS"", ""weekActivate"": 1, ""weekDeactivate"": 1, ""daysDelay"": 2, ""blocksTraffic"": false, ""modalities"": [ { ""modality"": ""Train"" } ], ""edges"": [ { ""routeEdge"": ""PortToNorth"" } ] } ],
            ""newsItems"": [], ""updates"": [], ""ceoMessages"": [], ""ceoInterventions"": [] } ] }";

    static ReliabilityKPI Bar(string name)
    {
        // Gives a bar the fields it needs: an Image for the product icon and a frame 200 wide,
        // against which the bar's fill width is scaled.
        ReliabilityKPI bar = new GameObject(name).AddComponent<ReliabilityKPI>();
        bar.productType = bar.gameObject.AddComponent<Image>();
        bar.reliabilityBar = new GameObject("bar").AddComponent<RectTransform>();
        bar.reliabilityFrame = new GameObject("frame").AddComponent<RectTransform>();
        bar.reliabilityFrame.sizeDelta = new Vector2(200, 20);
        return bar;
    }

    [Fact]
    public void KpiBoardAndConsoleFollowEveryScoreChangeOfTheRound()
    {
        using var scene = new TestScene(1, TestCollection);
        GameSimulation simulation = scene.simulation;
        new GameObject("GameConsoleCommands").AddComponent<GameConsoleCommands>();
        IconManager icons = new GameObject("IconManager").AddComponent<IconManager>();
        // Four empty sprites so the large product icon list can be indexed.
        icons.productIconsLarge.AddRange(new Sprite[4]);
        GameObject kpiObject = new GameObject("KpiUI");
        kpiObject.SetActive(false);
        KpiUI kpi = kpiObject.AddComponent<KpiUI>();
        kpi.costField = new GameObject("cost").AddComponent<Text>();
        kpi.co2Field = new GameObject("co2").AddComponent<Text>();
        kpi.workloadField = new GameObject("workload").AddComponent<Text>();
        kpi.highPrioReliability = Bar("high");
        kpi.midPrioReliability = Bar("mid");
        kpi.lowPrioReliability = Bar("low");
        kpi.gameScoring = simulation.Scoring;
        kpiObject.SetActive(true);

        int announcedCost = 0;
        simulation.Events.onCostChanged += (oldCost, newCost) => announcedCost += newCost - oldCost;
        var lines = new List<string>();
        Application.LogCallback log = (condition, stackTrace, type) => lines.Add(condition);
        Application.logMessageReceived += log;

        foreach (OrderState order in simulation.State.GetOrderStates())
        {
            bool high = order.Order.productTypeEnum == ProductType.HighPriority;
            // The high priority order takes the rail with trucking in case of hindrance, which the
            // week-1 railworks trigger. The low priority order has no option and stays on the
            // delayed train. Both continue by truck from North on Wednesday.
            TestScene.Sign(order, simulation.State.GetProviderByID("Rail North"), Weekday.Monday,
                high ? new[] { ContractOption.TruckingInCaseOfHindrance } : new ContractOption[0]);
            TestScene.Sign(order, simulation.State.GetProviderByID("Trucks Desti"), Weekday.Wednesday);
        }
        // Desk time before the clock starts: 65 seconds.
        SmartConsole.ExecuteLine("startw");
        Host.Frame(65f);
        SmartConsole.ExecuteLine("stopw");
        scene.PlayUntilRoundEnd(3 * 7);
        SmartConsole.ExecuteLine("score");
        Application.logMessageReceived -= log;

        // Two weeks of 2 + 1 TEU by train at 50, and on by truck at 20. In week 1 the high priority
        // train turns to trucks, at 30 more and 30 CO2 per TEU; the low priority one comes two days
        // late to North and misses its truck.
        Assert.Equal(3 * 50 + 3 * 20 + 2 * 30 + 3 * 50 + 2 * 20, simulation.Scoring.Cost);
        Assert.Equal(simulation.Scoring.Cost, announcedCost);
        Assert.Equal("460", kpi.costField.text);
        // 125 = 30 + 15 from week 0 (3 TEU by train at 10 and by truck at 5), plus 60 + 10 + 10
        // from week 1 (2 TEU trucked at 30, 1 TEU by train at 10, 2 TEU on by truck at 5).
        Assert.Equal("125", kpi.co2Field.text);
        Assert.Equal("01:05", kpi.workloadField.text);
        Assert.Equal(200f, kpi.highPrioReliability.reliabilityBar.sizeDelta.x, 3);
        // Each fill is the frame's 200 scaled by reliability: the full width for high priority and
        // three quarters of it for low.
        Assert.Equal(150f, kpi.lowPrioReliability.reliabilityBar.sizeDelta.x, 3);
        // The console prints the same cost and CO2 as the board, and the workload in seconds.
        Assert.Contains("Cost: 460, CO2: 125, Reliability: 1337, Workload: 65", lines);
    }
}
