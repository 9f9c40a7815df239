/*
 * Plays one round in which providers report a week 1 traffic jam. Status updates arrive through
 * the onStatusUpdateAvailable event, either as soon as a provider's shipment is caught
 * (communication level 1) or only when RequestUpdateFromProvider is called for a level 0 provider.
 * The first test signs one contract with the automatic provider and one with the manual provider.
 * It then steps the clock by whole days and reads titles, bodies and retrieval dates off each
 * update received. The second test builds a StatusUpdate by hand to check which title a copied
 * StatusUpdateContext selects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Status updates about an incident, from providers that send them (communication level 1) and
/// from providers that must be phoned (level 0).
/// </summary>
public class StatusUpdateTests
{
    // Three direct trucks: automatic, manual, and an automatic one that carries nothing. A jam on
    // their road in week 1 adds two days to a one-day trip.
    const string Collection = @"{ ""versionName"": ""Test"",
        ""providers"": [
          { ""name"": ""Auto Direct"", ""ID"": ""AUT"", ""shortName"": ""AUT"", ""route"": ""PortToDestiDirect"", ""communicationLevel"": 1, ""departureDays"": { ""monday"": true },
            ""arrivalSchedule"": [ { ""daysUnderwayToShow"": 1, ""baseCost"": 10, ""simulationOptions"": [ { ""modality"": ""Truck"", ""daysUnderwayBase"": 1, ""weight"": 100 } ] } ],
            ""routeCO2"": [ { ""edge"": ""PortToDesti"", ""modality"": ""Truck"", ""CO2"": 1 } ], ""iconID"": ""Icon01"" },
          { ""name"": ""Manual Direct"", ""ID"": ""MAN"", ""shortName"": ""MAN"", ""route"": ""PortToDestiDirect"", ""communicationLevel"": 0, ""departureDays"": { ""monday"": true },
            ""arrivalSchedule"": [ { ""daysUnderwayToShow"": 1, ""baseCost"": 10, ""simulationOptions"": [ { ""modality"": ""Truck"", ""daysUnderwayBase"": 1, ""weight"": 100 } ] } ],
            ""routeCO2"": [ { ""edge"": ""PortToDesti"", ""modality"": ""Truck"", ""CO2"": 1 } ], ""iconID"": ""Icon02"" },
          { ""name"": ""Idle Direct"", ""ID"": ""IDL"", ""shortName"": ""IDL"", ""route"": ""PortToDestiDirect"", ""communicationLevel"": 1, ""departureDays"": { ""monday"": true },
            ""arrivalSchedule"": [ { ""daysUnderwayToShow"": 1, ""baseCost"": 10, ""simulationOptions"": [ { ""modality"": ""Truck"", ""daysUnderwayBase"": 1, ""weight"": 100 } ] } ],
            ""routeCO2"": [ { ""edge"": ""PortToDesti"", ""modality"": ""Truck"", ""CO2"": 1 } ], ""iconID"": ""Icon03"" } ],
        ""scenarios"": [ { ""general"": { ""name"": ""Updates"", ""message"": """", ""roundEndWeek"": 2, ""roundEndDay"": ""Monday"", ""workloadTimeScale"": 1.0, ""dayDurationSeconds"": 10.0 },
            ""providerIDs"": [ ""AUT"", ""MAN"", ""IDL"" ],
            ""orders"": [ { ""productType"": ""HighPriority"", ""weeklyTEU"": 2, ""weekAnnounce"": 0, ""weekActivate"": 1, ""weekDeactivate"": 1, ""dayAvailable"": ""Monday"", ""dayExpected"": ""Wednesday"" },
                          { ""productType"": ""MediumPriority"", ""weeklyTEU"": 2, ""weekAnnounce"": 0, ""weekActivate"": 1, ""weekDeactivate"": 1, ""dayAvailable"": ""Monday"", ""dayExpected"": ""Wednesday"" } ],
            ""incidents"": [ { ""ID"": ""JAM"", ""weekActivate"": 1, ""weekDeactivate"": 1, ""daysDelay"": 2, ""blocksTraffic"": false, ""modalities"": [ { ""modality"": ""Truck"" } ], ""edges"": [ { ""routeEdge"": ""PortToDesti"" } ] } ],
            ""newsItems"": [],
            ""updates"": [ { ""incidentID"": ""JAM"", ""providerIDs"": [ ""AUT"", ""MAN"", ""IDL"" ], ""ifNoDelayTitle"": ""On time"", ""ifDelayedTitle"": ""Late by {DAYS_DELAYED}"", ""ifDelayedBody"": ""A jam{CR}on the road"",
                ""incidentResolvedTitle"": ""Road clear"", ""incidentResolvedBody"": """" } ],
            ""ceoMessages"": [], ""ceoInterventions"": [] } ] }";

    [Fact]
    public void ProvidersSendUpdatesOrAwaitACallWithTheirPlaceholdersFilled()
    {
        using var scene = new TestScene(1, Collection);
        GameSimulation simulation = scene.simulation;
        var received = new List<StatusUpdateState>();
        // Each update is recorded by reference, so calling a provider twice can be checked for
        // returning the same object.
        simulation.Events.onStatusUpdateAvailable += update => received.Add(update);
        ProviderState auto = simulation.State.GetProviderByID("Auto Direct"), manual = simulation.State.GetProviderByID("Manual Direct");
        TestScene.Sign(simulation.State.GetOrderStates().Single(o => o.Order.productTypeEnum == ProductType.HighPriority), auto, Weekday.Monday);
        TestScene.Sign(simulation.State.GetOrderStates().Single(o => o.Order.productTypeEnum == ProductType.MediumPriority), manual, Weekday.Monday);
        // Only the manual provider's contract is needed, because level 0 updates are fetched per
        // contract and provider.
        ContractState manualContract = simulation.State.GetContracts().Single(c => c.ProviderState == manual);

        // Nothing to tell before the jam.
        Assert.False(simulation.State.RequestUpdateFromProvider(manualContract, manual));
        // Each 10 s frame is one scenario day, because the collection sets dayDurationSeconds to
        // 10.
        simulation.Clock.UnPauseClock();
        for (int day = 0; day < 8; day++)
            Host.Frame(10f);

        // Week 1, Tuesday: the automatic provider told of the jam as its truck left on Monday;
        // two days later than the one day shown.
        StatusUpdateState opening = Assert.Single(received);
        // Only the automatic provider reported on its own; the manual provider's update is still
        // waiting for a call.
        Assert.Same(auto.Provider, opening.StatusUpdate.Provider);
        // The {DAYS_DELAYED} placeholder is filled with the jam's daysDelay of 2 together with its
        // unit.
        Assert.Equal("Late by 2 days", opening.GetUpdateTitle());
        // The {CR} placeholder becomes a newline.
        Assert.Equal("A jam\non the road", opening.GetUpdateBody());
        // The retrieval date is the Monday departure of the caught truck, not the day the test
        // reads it.
        Assert.Equal(new Date(1, Weekday.Monday), opening.GetRetrievalDate());

        // The manual provider tells on the phone, and tells the same again when called again.
        Assert.True(simulation.State.RequestUpdateFromProvider(manualContract, manual));
        Assert.True(simulation.State.RequestUpdateFromProvider(manualContract, manual));
        // Three entries: the automatic opening update plus one for each of the two calls.
        Assert.Equal(3, received.Count);
        // The repeated call hands over the same StatusUpdateState rather than making a new one.
        Assert.Same(received[1], received[2]);
        Assert.Equal("Late by 2 days", received[1].GetUpdateTitle());
        // A fetched update is dated to the day of the call, Tuesday, not to the departure.
        Assert.Equal(new Date(1, Weekday.Tuesday), received[1].GetRetrievalDate());
        Assert.Contains(manualContract, received[1].AffectedContracts);

        // The jam ends on Sunday: only the automatic provider sends its closing word; the idle
        // one, which carried nothing through the jam, sends none.
        scene.PlayUntilRoundEnd(7);
        StatusUpdateState closing = received.Last();
        // Exactly one update came in over the rest of the week: the automatic provider's closing
        // message.
        Assert.Equal(4, received.Count);
        Assert.Same(auto.Provider, closing.StatusUpdate.Provider);
        Assert.Equal(StatusUpdateType.ClosingMessage, closing.StatusUpdateType);
        Assert.Equal("Road clear", closing.GetUpdateTitle());
        Assert.Equal(new Date(1, Weekday.Sunday), closing.GetRetrievalDate());

        // The manual provider's closing word also has to be fetched by a call.
        Assert.True(simulation.State.RequestUpdateFromProvider(manualContract, manual));
        Assert.Equal("Road clear", received.Last().GetUpdateTitle());
        Assert.Same(manual.Provider, received.Last().StatusUpdate.Provider);
        // No contract was signed with the idle provider, so although the update lists it, no
        // update ever comes from it.
        Assert.DoesNotContain(received, update => update.StatusUpdate.Provider.ID == "IDL");
    }

    [Fact]
    public void ACopiedContextTakesTheBlockadeAndOnlyTheAvoidedModalitiesOfItsSource()
    {
        // The template sets only a delayed title and a synchromodal no-delay title, so the title
        // returned shows which case the context selects.
        var update = new StatusUpdate(new StatusUpdateTemplate { ifDelayedTitle = "Blocked", ifSynchroNoDelayTitle = "Switched" }, null, null);
        var blocked = new StatusUpdateContext { trafficBlocked = true };
        var context = new StatusUpdateContext();
        // Train is avoided before the copy, which on its own would select the "Switched" title.
        context.avoidedModalities.Add(Modality.Train);

        // CopyFrom replaces the avoided modalities with the source's empty set and carries over
        // the blockade.
        context.CopyFrom(blocked);

        // "Blocked" shows that the blockade came across and the Train entry did not survive the
        // copy.
        Assert.Equal("Blocked", update.GetTitle(context, StatusUpdateType.OpeningMessage));
    }
}
