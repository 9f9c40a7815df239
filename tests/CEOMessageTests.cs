using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The CEO's word and interventions, from scenario 1 of the shipped collection (a message when 4
/// high priority TEU are missing; interventions for every product), and the news.
/// </summary>
public class CEOMessageTests
{
    [Fact]
    public void GoodsLeftAtNorthBringTheCEOsWordAndThenHisTrucks()
    {
        using var scene = new TestScene(1);
        GameSimulation simulation = scene.simulation;
        var messages = new List<CEOMessageState>();
        simulation.Events.onCEOMessageAvailable += message => messages.Add(message);
        // Port to North only: 4 TEU a week, weeks 1 to 3, are left at North, expected on Thursday.
        TestScene.Sign(simulation.State.GetOrderStates().Single(o => o.Order.productTypeEnum == ProductType.HighPriority),
            simulation.State.GetProviderByID("North Line Trucking"), Weekday.Monday);

        scene.PlayUntilRoundEnd(5 * 7);

        // Once, on the Friday after the first 4 TEU were due; then each week's goods are trucked
        // home on the Sunday of the following week (week 3's would be after the round's end).
        Assert.Equal(3, messages.Count);
        Assert.Equal("Where are our goods?", messages[0].GetMessageTitle());
        Assert.Equal(4, messages[0].MissingTEU);
        Assert.Equal(new Date(1, Weekday.Friday), messages[0].RetrievalDate);
        Assert.Equal(new[] { new Date(2, Weekday.Sunday), new Date(3, Weekday.Sunday) }, messages.Skip(1).Select(m => m.RetrievalDate));
        Assert.Equal("I moved 4 TEU myself", messages[1].GetMessageTitle());
        Assert.Equal("4 TEU were left waiting at North, so I had them trucked to Desti.\nPlease arrange the whole route next time.", messages[1].GetMessageBody());

        ProductStats high = scene.stats.productStats[ProductType.HighPriority];
        Assert.Equal(2, high.shipmentsLate);
        Assert.Equal(1, high.shipmentsMissing);
        // 3 weeks of 4 TEU at 90 and 40 CO2 to North; 600 and 80 CO2 per intervention.
        Assert.Equal(3 * 4 * 90 + 2 * 600, simulation.Scoring.Cost);
        Assert.Equal(3 * 4 * 40 + 2 * 80, simulation.Scoring.CO2);
        Assert.Equal(simulation.Scoring.Cost, high.costs);
    }

    [Fact]
    public void NewsArrivesOnTheMondayOfItsWeek()
    {
        const string collection = @"{ ""versionName"": ""Test"",
            ""providers"": [ { ""name"": ""Road Direct"", ""ID"": ""RD"", ""shortName"": ""RD"", ""route"": ""PortToDestiDirect"", ""communicationLevel"": 1, ""departureDays"": { ""monday"": true },
                ""arrivalSchedule"": [ { ""daysUnderwayToShow"": 1, ""baseCost"": 10, ""simulationOptions"": [ { ""modality"": ""Truck"", ""daysUnderwayBase"": 1, ""weight"": 100 } ] } ],
                ""routeCO2"": [ { ""edge"": ""PortToDesti"", ""modality"": ""Truck"", ""CO2"": 1 } ], ""iconID"": ""Icon03"" } ],
            ""scenarios"": [ { ""general"": { ""name"": ""News"", ""message"": """", ""roundEndWeek"": 3, ""roundEndDay"": ""Monday"", ""workloadTimeScale"": 1.0, ""dayDurationSeconds"": 10.0 },
                ""providerIDs"": [ ""RD"" ], ""orders"": [], ""incidents"": [], ""updates"": [], ""ceoMessages"": [], ""ceoInterventions"": [],
                ""newsItems"": [ { ""week"": 2, ""source"": ""Port News"", ""title"": ""Later"", ""body"": """" }, { ""week"": 1, ""source"": ""Port News"", ""title"": ""Sooner"", ""body"": """" } ] } ] }";
        using var scene = new TestScene(1, collection);
        GameSimulation simulation = scene.simulation;
        var news = new List<string>();
        simulation.Events.onNewsItemAvailable += item => news.Add(simulation.Clock.Date + " " + item.title);

        scene.PlayUntilRoundEnd(4 * 7);

        Assert.Equal(new[] { "1-Monday Sooner", "2-Monday Later" }, news);
    }
}
