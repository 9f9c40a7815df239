/*
 * Checks a loaded scenario collection for configuration errors. It writes one ERROR line for each
 * problem and one SUCCESS line for each clean provider or scenario, and returns false if any check
 * failed. Providers are checked first and their IDs are gathered, then each scenario is checked
 * against those IDs and against its own incidents, so the provider pass has to run before the
 * scenario pass. No failed check stops the run, so a single call reports every problem it detects.
 * The boolean says whether the collection as a whole passed, while the text names the entries at
 * fault.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Holds only the static check and keeps no state between calls.
/// </summary>
public class ValidationUtils
{


    /// <summary>
    /// Every message goes to writer, which is not closed here. A null collection yields one error
    /// and a false result.
    /// </summary>
    public static bool ValidateScenarioCollection(ScenarioCollection scenarioCollection, StreamWriter writer)
    {
        // Starts true and is only ever set to false, so one failing check anywhere makes the
        // result false.
        bool valid = true;
        // Holds the IDs of providers that have one, and is shared by every scenario below:
        // scenarios and status updates may name only these.
        List<string> providerIDs = new List<string>();

        // Validate the contents of the actual files
        if (scenarioCollection != null)
        { 
            // With no providers this list stays empty, but the scenario checks still run, so every
            // providerID a scenario lists is reported as well.
            if (scenarioCollection.providers.Count > 0)
            {


                foreach (var p in scenarioCollection.providers)
                {
                    // Tracks this provider alone and decides whether its SUCCESS line is printed.
                    bool thisProviderIsValid = true;
                    // A null entry gets one error and skips every other check for that provider.
                    if (p == null)
                    {
                        writer.WriteLine("ERROR: A provider did not load correctly.");
                        valid = false;
                        thisProviderIsValid = false;
                    }
                    else
                    {
                        // A missing name is reported, but the checks go on, and later messages
                        // print the name as empty.
                        if (p.name == null || p.name == "")
                        {
                            writer.WriteLine("ERROR: A provider has no name.");
                            valid = false;
                            thisProviderIsValid = false;
                        }


                        if (p.ID == null || p.ID == "")
                        {
                            writer.WriteLine("ERROR: LSP {0} has an invalid ID.", p.name);
                            valid = false;
                            thisProviderIsValid = false;
                        }
                        else
                        {
                            // Only a present ID goes into the list, so a reference to an empty ID
                            // fails the lookups below.
                            providerIDs.Add(p.ID);
                        }

                        // Both schedules need at least one day, or the provider is reported for
                        // each empty one.
                        if (p.GetDepartureDays().Count <= 0)
                        {
                            writer.WriteLine("ERROR: LSP {0} has no departure days.", p.name);
                            valid = false;
                            thisProviderIsValid = false;
                        }

                        if (p.GetArrivalDays().Count <= 0)
                        {
                            writer.WriteLine("ERROR: LSP {0} has no arrival days.", p.name);
                            valid = false;
                            thisProviderIsValid = false;
                        }

                        // A negative number of last-mile days fails only when the last-mile option
                        // is available for this provider.
                        if (p.daysUnderwayLastMileToShow < 0 && p.IsOptionAvailable(ContractOption.IncludingLastMile))
                        {
                            writer.WriteLine("ERROR: LSP {0} has a negative number of last mile days.", p.name);
                            valid = false;
                            thisProviderIsValid = false;
                        }

                        // Groups routes for the costLastMile rules below, where a negative
                        // costLastMile means last mile is not offered. Direct, truck-only and
                        // last-mile-only routes must have it negative, and the two full routes via
                        // North or South must have it at 0 or more. For example, a PortToNorth
                        // provider with costLastMile 0 fails, while -1 passes.
                        bool lastMileOnly = p.routeEnum == RouteType.NorthToDesti || p.routeEnum == RouteType.SouthToDesti;
                        bool truckOnly = p.routeEnum == RouteType.PortToNorth || p.routeEnum == RouteType.PortToSouth;
                        bool entireRouteWithLastMile = p.routeEnum == RouteType.PortToDestiViaNorth || p.routeEnum == RouteType.PortToDestiViaSouth;


                        if (p.routeEnum == RouteType.PortToDestiDirect && p.costLastMile >= 0)
                        {
                            writer.WriteLine("ERROR: LSP {0} travels directly from port to desti, which isn't considered a last mile. Therefore, set its cost as 'baseCost' and set 'costLastMile' to -1.", p.name, p.routeEnum);
                            valid = false;
                            thisProviderIsValid = false;
                        }
                        if (truckOnly && p.costLastMile >= 0)
                        {
                            writer.WriteLine("ERROR: LSP {0} doesn't deliver last mile, only {1}. For such LSPs, set 'costLastMile' to -1 to disable the option.", p.name, p.routeEnum);
                            valid = false;
                            thisProviderIsValid = false;
                        }
                        if (lastMileOnly && p.costLastMile >= 0)
                        {
                            writer.WriteLine("ERROR: LSP {0} delivers last mile only. For such LSPs, set its cost as 'baseCost'. Set 'costLastMile' to -1 to disable the option.", p.name);
                            valid = false;
                            thisProviderIsValid = false;
                        }
                        if (entireRouteWithLastMile && p.costLastMile < 0)
                        {
                            writer.WriteLine("ERROR: LSP {0} provides last mile, thus 'costLastMile' should be >= 0. If last mile is always included, set 'costLastMile' to 0. Otherwise fill in a value.", p.name, p.routeEnum);
                            valid = false;
                            thisProviderIsValid = false;
                        }

                        // Each arrival-day entry is checked as a contract option: base cost and
                        // shown days must be 0 or more, and it needs at least one simulation
                        // option.
                        foreach (var scheduleEntry in p.GetArrivalDays())
                        {
                            if (scheduleEntry.baseCost < 0)
                            {
                                writer.WriteLine("ERROR: LSP {0}'s contract has an option with negative base cost.", p.name);
                                valid = false;
                                thisProviderIsValid = false;
                            }
                            if (scheduleEntry.daysUnderwayToShow < 0)
                            {
                                writer.WriteLine("ERROR: LSP {0}'s contract has an option for a negative amount of days.", p.name);
                                valid = false;
                                thisProviderIsValid = false;
                            }

                            if (scheduleEntry.simulationOptions.Count <= 0)
                            {
                                writer.WriteLine("ERROR: LSP {0} has no modalities configured for {1} days underway.", p.name, scheduleEntry.daysUnderwayToShow);
                                valid = false;
                                thisProviderIsValid = false;
                            }

                            // Example: an option that shows 5 days plus 2 last-mile days allows 7
                            // in total, so a simulation option of 4 + 3 passes and one of 5 + 3
                            // fails.
                            foreach (var simOption in scheduleEntry.simulationOptions)
                            {
                                // We're now comparing the days underway + days last mile, originally compared it to just days underway
                                if (simOption.daysUnderwayBase + simOption.daysUnderwayLastMile > scheduleEntry.daysUnderwayToShow + p.daysUnderwayLastMileToShow)
                                {
                                    writer.WriteLine("ERROR: LSP {0}: the contract shows {1} days underway + {2} days last mile, but {3} takes {4} + {5} in the simulation. It would always be too late.", p.name, scheduleEntry.daysUnderwayToShow, p.daysUnderwayLastMileToShow, simOption.modalityEnum.ToString(), simOption.daysUnderwayBase, simOption.daysUnderwayLastMile);
                                    valid = false;
                                    thisProviderIsValid = false;
                                }

                                // Every weight must be above 0, and a weight of exactly 0 also
                                // fails.
                                if (simOption.weight <= 0)
                                {
                                    writer.WriteLine("ERROR: LSP {0}: for {1} days underway {2} has a 'weight' of <= 0, but the weight must be positive.", p.name, scheduleEntry.daysUnderwayToShow, simOption.modalityEnum.ToString());
                                    valid = false;
                                    thisProviderIsValid = false;
                                }
                            }
                        }


                        // The route is split into its edges, and every edge must have CO2 data for
                        // each modality that can travel on it.
                        List<RouteEdge> requiredEdges = new List<RouteEdge>();
                        RouteConversion.RouteToEdges(p.routeEnum, requiredEdges);

                        HashSet<Modality> availableModalities = p.GetModalities();

                        // Edges that end at Desti need only truck CO2. Every other edge needs CO2
                        // for each modality the provider offers.
                        foreach (RouteEdge e in requiredEdges)
                        {
                            // Train CO2 values are already figured out in code and filled into the provider
                            if (e == RouteEdge.NorthToDesti ||
                                e == RouteEdge.PortToDesti ||
                                e == RouteEdge.SouthToDesti)
                            {
                                if (!p.HasCO2Usage(e, Modality.Truck))
                                {
                                    writer.WriteLine("ERROR: LSP {0} is missing CO2 specification for {1} on {2}", p.name, Modality.Truck, e);
                                    valid = false;
                                    thisProviderIsValid = false;
                                }
                            }
                            else
                            {
                                foreach (Modality m in availableModalities)
                                {
                                    if (!p.HasCO2Usage(e, m))
                                    {
                                        writer.WriteLine("ERROR: LSP {0} is missing CO2 specification for {1} on {2}", p.name, m, e);
                                        valid = false;
                                        thisProviderIsValid = false;
                                    }
                                }

                                // In case hindrance protection is provided, we need a CO2 specification for trucking anyway
                                if (!availableModalities.Contains(Modality.Truck) &&
                                    p.costTruckingInCaseOfHindrance >= 0 &&
                                    !p.HasCO2Usage(e, Modality.Truck))
                                {
                                    // Reached only when Truck is not among the offered modalities,
                                    // because otherwise the loop above has already reported a
                                    // missing truck value on this edge. Hindrance trucking counts
                                    // as offered when costTruckingInCaseOfHindrance is 0 or more.
                                    writer.WriteLine("ERROR: LSP {0} is missing CO2 specification for {1} on {2}. Required due to providing trucking in case of hindrance.", p.name, Modality.Truck, e);
                                    valid = false;
                                    thisProviderIsValid = false;
                                }
                            }
                        }


                        // Printed only if no check above failed for this provider.
                        if (thisProviderIsValid)
                        {
                            writer.WriteLine("SUCCESS: Provider {0} loaded without problems", p.name);
                        }
                    }
                }
            }
            else
            {
                writer.WriteLine("ERROR: no providers loaded");
                valid = false;
            }

            // Scenarios are checked even when the provider pass failed, so one run lists both
            // kinds of problems.
            if (scenarioCollection.scenarios.Count > 0)
            {
                // The scenario's position in the list, starting at 0 and counting failed entries.
                // Every scenario message uses it.
                int scenarioIndex = 0;
                foreach (var scenario in scenarioCollection.scenarios)
                {
                    bool thisScenarioValid = true;
                    if (scenario == null)
                    {
                        writer.WriteLine("ERROR: Scenario {0} did not load correctly", scenarioIndex);
                        valid = false;
                        thisScenarioValid = false;
                        // Counted here because the increment at the end of the else branch is
                        // never reached for a broken entry.
                        scenarioIndex++;
                    }
                    else if (scenario.general == null)
                    {
                        writer.WriteLine("ERROR: Scenario {0}'s general info did not load correctly. This indicates a missing or invalid file.", scenarioIndex);
                        valid = false;
                        thisScenarioValid = false;
                        // A missing general section is treated like a failed load, and none of the
                        // scenario's other parts are checked.
                        scenarioIndex++;
                    }
                    else
                    {

                        // Verify the orders

                        foreach (var order in scenario.orders)
                        {
                            // Weeks must run announce, then activate, then deactivate, and equal
                            // weeks pass: announce 2, activate 2 and deactivate 5 is accepted.
                            if (order.weekAnnounce > order.weekActivate)
                            {
                                writer.WriteLine("ERROR: Scenario {0} has an order where 'weekAnnounce' > 'weekActivate'. The order must be announced before activating.", scenarioIndex);
                                valid = false;
                                thisScenarioValid = false;
                            }

                            if (order.weekActivate > order.weekDeactivate)
                            {
                                writer.WriteLine("ERROR: Scenario {0} has an order where 'weekActivate' > 'weekDeactivate'. The order must be activating before deactivating.", scenarioIndex);
                                valid = false;
                                thisScenarioValid = false;
                            }

                            // weeklyTEU must be at least 1.
                            if (order.weeklyTEU <= 0)
                            {
                                writer.WriteLine("ERROR: Scenario {0} has an order where 'weeklyTEU' <= 0. The number of weekly TEU must be positive.", scenarioIndex);
                                valid = false;
                                thisScenarioValid = false;
                            }
                        }

                        foreach (var news in scenario.newsItems)
                        {
                        }

                        foreach (var ceoMessage in scenario.ceoMessages)
                        {
                        }


                        // Verify the incidents

                        List<string> incidentIDs = new List<string>();

                        // incidentIDs holds only this scenario's incidents, so a status update can
                        // reference only incidents of its own scenario. The list is filled here,
                        // before the update loop reads it.
                        foreach (var incident in scenario.incidents)
                        {
                            // An incident without an ID is not added to the list, so any status
                            // update that names it fails the lookup too.
                            if (incident.ID == null || incident.ID == "")
                            {
                                writer.WriteLine("ERROR: Scenario {0} has an incident with no 'ID' specified. Please give the incident a unique ID", scenarioIndex);
                                valid = false;
                                thisScenarioValid = false;
                            } else
                            {
                                incidentIDs.Add(incident.ID);
                            }

                            if (incident.edges.Count == 0)
                            {
                                writer.WriteLine("ERROR: In scenario {0}, incident {1} 'edges' list is empty. You must add an edge.", scenarioIndex, incident.ID);
                                valid = false;
                                thisScenarioValid = false;
                            }

                            if (incident.modalities.Count == 0)
                            {
                                writer.WriteLine("ERROR: Scenario {0}, incident {1} 'modalities' list is empty. You must add a modality.", scenarioIndex, incident.ID);
                                valid = false;
                                thisScenarioValid = false;
                            }

                            if (incident.daysDelay < 0)
                            {
                                writer.WriteLine("ERROR: Scenario {0}, incident {1} has negative 'daysDelay'. The delay must be 0 or positive.", scenarioIndex, incident.ID);
                                valid = false;
                                thisScenarioValid = false;
                            }

                            // Equal activate and deactivate weeks pass.
                            if (incident.weekDeactivate < incident.weekActivate)
                            {
                                writer.WriteLine("ERROR: Scenario {0}, incident {1}'s 'weekDeactivate' is before 'weekActivate'. It must come after.", scenarioIndex, incident.ID);
                                valid = false;
                                thisScenarioValid = false;
                            }
                        }

                        // A scenario's provider IDs are matched against the providers of the whole
                        // collection, not against this scenario alone.
                        foreach (var s in scenario.providerIDs)
                        {
                            if(!providerIDs.Contains(s)) {
                                writer.WriteLine("ERROR: Scenario {0} lists an invalid 'providerID' {1}. Make sure a provider exists with that ID.", scenarioIndex, s);
                                valid = false;
                                thisScenarioValid = false;
                            }
                        }

                        // Each status update needs a known incident from this scenario and at
                        // least one provider, and each listed provider must be known.
                        foreach (var update in scenario.updates)
                        {
                            if (!incidentIDs.Contains(update.incidentID))
                            {
                                // {0} appears twice in this message.
                                writer.WriteLine("ERROR: Status update {0}-{1} lists an invalid 'incidentID' {0}. Make sure an incident exists with that ID.", update.incidentID, string.Join(", ", update.providerIDs));
                                valid = false;
                                thisScenarioValid = false;
                            }
                            // An empty provider list is reported once, and the loop below then has
                            // nothing to check.
                            if(update.providerIDs.Count == 0)
                            {
                                writer.WriteLine("ERROR: Status update {0} has no providerIDs listed", update.incidentID);
                                valid = false;
                                thisScenarioValid = false;
                            }

                            foreach (var s in update.providerIDs)
                            {
                                if (!providerIDs.Contains(s))
                                {
                                    writer.WriteLine("ERROR: Status update {0} lists an invalid 'providerID' {1}. Make sure a provider exists with that ID.", update.incidentID, s);
                                    valid = false;
                                    thisScenarioValid = false;
                                }
                            }
                        }



                        // Printed only if no order, incident, provider or update check failed for
                        // this scenario.
                        if (thisScenarioValid)
                        {
                            writer.WriteLine("SUCCESS: Scenario {0} loaded without problems.", scenarioIndex);
                        }
                        scenarioIndex++;
                    }
                }
            }
            else
            {
                writer.WriteLine("ERROR: No scenarios loaded.");
                valid = false;
            }
        }
        else
        {
            // A null collection yields this single error, and no further checks run.
            writer.WriteLine("ERROR: file contents did not have a valid structure");
            valid = false;
        }

        // True only when no ERROR line was written, since each ERROR above also sets valid to
        // false.
        return valid;
    }
}
