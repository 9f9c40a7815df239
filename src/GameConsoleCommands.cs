/*
 * Registers developer console commands in Awake and routes each one to a handler that reads or
 * drives the clock, the simulation, the game state, the scoring or the ScenarioImporter. Handlers
 * get the typed text as one string. The ones that take arguments split it on whitespace, treat
 * token 0 as the command word and read their arguments from token 1 onward. Most handlers first
 * check their reference for null and do nothing when it is missing. All output goes to the Unity
 * log through Debug.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameConsoleCommands : MonoBehaviour
{
    /// <summary>
    /// References used by the handlers. Each may be set in the inspector, and Awake passes each
    /// through ZKUtils.FindObjectIfNull and keeps the result.
    /// </summary>
    [SerializeField] GameSimulation simulation;
    [SerializeField] GameClock clock;
    [SerializeField] GameState state;
    [SerializeField] GameScoring scoring;

    // Initialization
    void Awake()
    {
        // fetch missing references
        simulation = ZKUtils.FindObjectIfNull(simulation);
        clock = ZKUtils.FindObjectIfNull(clock);
        state = ZKUtils.FindObjectIfNull(state);
        scoring = ZKUtils.FindObjectIfNull(scoring);

        // Each registration pairs a command word with a help text and a handler that takes the raw
        // argument string. Any text typed after the word is left for the handler to parse.
        SmartConsole.RegisterCommand("pause", "pauses the simulation clock", PauseSimulation);
        SmartConsole.RegisterCommand("unpause", "unpauses the simulation clock", UnPauseSimulation);
        SmartConsole.RegisterCommand("startw", "pauses the workload clock", StartWorkload);
        SmartConsole.RegisterCommand("stopw", "unpauses the workload clock", StopWorkload);
        SmartConsole.RegisterCommand("time", "print the current day", PrintTime);
        SmartConsole.RegisterCommand("day", "trigger the next day", StartNextDay);
        SmartConsole.RegisterCommand("providers", "lists all providers", ListProviders);
        SmartConsole.RegisterCommand("orders", "lists all orders", ListOrders);
        SmartConsole.RegisterCommand("contracts", "lists all contracts", ListContracts);
        SmartConsole.RegisterCommand("incidents", "lists all incidents", ListIncidents);
        SmartConsole.RegisterCommand("score", "show current score", ShowScore);
        SmartConsole.RegisterCommand("scenario", "[index/'next'/'previous']: launch scenario with given index, which is a number that starts with 0", StartScenario);
        SmartConsole.RegisterCommand("contract", "[contractID] [providerID]: adds a contract", AddContract);
        SmartConsole.RegisterCommand("test", "generic test function", Test);
        SmartConsole.RegisterCommand("gettimescale", "shows the current Clock time scale", GetTimeScale);
        SmartConsole.RegisterCommand("settimescale", "sets the Clock time scale", SetTimeScale);
    }

    void GetTimeScale(string args)
    {
        Debug.Log("Time scale is " + clock.TimeScale);
    }

    /// <summary>
    /// The last word of the line must parse as a float. float.TryParse uses the current culture, so
    /// the decimal separator depends on the machine. Input that does not parse is dropped without a
    /// message, and the time scale stays unchanged.
    /// </summary>
    void SetTimeScale(string args)
    {
        // Split() with no separators splits on whitespace, and Last() takes the final token. So
        // 'settimescale 2.5' sets 2.5, and extra words before the number are ignored. With only
        // the command word typed, that word itself is parsed, which fails.
        if (float.TryParse(args.Split().Last(), out float arg))
        {
            clock.TimeScale = arg;
            Debug.Log("Setting time scale to " + clock.TimeScale);
        }
    }

    void Test(string args)
    {
        Debug.LogError("error test");
        Debug.LogWarning("warning test");
    }

    void PauseSimulation(string args)
    {
        if (clock != null)
        {
            clock.PauseClock();
        }
    }

    void UnPauseSimulation(string args)
    {
        if (clock != null)
        {
            clock.UnPauseClock();
        }
    }

    void StartWorkload(string args)
    {
        if (simulation != null)
        {
            // The workload is always started with ProductType.HighPriority, and any typed argument
            // is ignored.
            simulation.StartWorkload(ProductType.HighPriority);
        }
    }

    void StopWorkload(string args)
    {
        if (simulation != null)
        {
            simulation.StopWorkload();
        }
    }

    void PrintTime(string args)
    {
        if (clock != null)
        {
            Debug.LogFormat("Week: {0}, Day: {1}", clock.Date.week, clock.Date.day);
        }
    }

    void StartNextDay(string args)
    {
        if (clock != null)
        {
            clock.StartNextDay();
        }
    }

    void ListProviders(string args)
    {
        if (state != null)
        {
            foreach (ProviderState providerState in state.GetProviderStates())
            {
                Debug.Log(providerState);
            }
        }
    }

    void ListOrders(string args)
    {
        if (state != null)
        {
            // .NET does not specify the order in which a HashSet is enumerated, so the running
            // index numbers orders in whatever order this loop meets them.
            HashSet<OrderState> states = state.GetOrderStates();
            int index = 0;

            foreach (OrderState orderState in states)
            {
                // D2 pads the index to at least two digits: 0 prints as 00, 7 as 07, and 123 stays
                // 123. The post-increment prints the value before adding one, so numbering starts
                // at 00.
                Debug.LogFormat("{0} | {1}", (index++).ToString("D2"), orderState);
            }
        }
    }

    void ListContracts(string args)
    {
        if (state != null)
        {
            // Contracts are reached through their orders, so the output is grouped by order, with
            // nothing printed for an order whose GetContracts is empty.
            foreach (OrderState orderState in state.GetOrderStates())
            {
                foreach (ContractState contractState in orderState.GetContracts())
                {
                    Debug.Log(contractState);
                }
            }
        }
    }

    void ListIncidents(string args)
    {
        if (state != null)
        {
            foreach (IncidentState incidentState in state.GetIncidentStates())
            {
                // Logs the Incident held by each IncidentState rather than the state object
                // itself.
                Debug.Log(incidentState.Incident);
            }
        }
    }

    void ShowScore(string args)
    {
        if (scoring != null)
        {
            Debug.LogFormat("Cost: {0}, CO2: {1}, Reliability: {2}, Workload: {3}", scoring.Cost, scoring.CO2, 1337, scoring.Workload);
            Debug.LogFormat("Reliability-Low: {0}, Reliability-Med: {1}, Reliability-Hi: {2}", scoring.GetProductTypeReliability(ProductType.LowPriority), scoring.GetProductTypeReliability(ProductType.MediumPriority), scoring.GetProductTypeReliability(ProductType.HighPriority));
        }
    }

    void AddContract(string args)
    {
        // Expected form is 'contract <order position> <provider substring> [options]'. Token 0 is
        // the command word, so at least three tokens are needed before any lookup.
        string[] tokens = args.Split();

        if (tokens.Length < 3)
        {
            Debug.Log("Not enough arguments");
            return;
        }

        // The number is passed to GetOrderByIndex, so it names an order position rather than an
        // order ID. Text that is not a number finds no order.
        int orderID;
        OrderState orderState = int.TryParse(tokens[1], out orderID) ? state.GetOrderByIndex(orderID) : null;

        if (orderState == null)
        {
            Debug.LogFormat("Order index {0} not found", tokens[1]);
            return;
        }

        string providerSubstring = tokens[2];
        // The provider is whatever GetProviderBySubstring returns for the typed text. A null
        // result stops the command before anything is created.
        ProviderState providerState = state.GetProviderBySubstring(providerSubstring);

        if (providerState == null)
        {
            Debug.LogFormat("Provider with substring {0} not found", providerSubstring);
            return;
        }
        else if (providerState.Provider.GetArrivalDays().Count == 0)
        {
            // A provider whose GetArrivalDays list is empty is refused here, before any
            // ContractState is built from it.
            Debug.LogFormat("Provider ID {0} has no transport schedule", providerState.Provider.name);
            return;
        }

        Debug.LogFormat("Adding a new contract. Order: {0}. Provider: {1}.", orderID, providerState.Provider.name);
        // Steps run in order: build the contract from the order and provider, give it the
        // provider's first arrivalSchedule entry, set the three options, and only then call
        // ConfirmContract. This way the schedule and options are set before confirmation.
        ContractState contract = new ContractState(orderState, providerState);
        contract.SetSchedule(providerState.Provider.arrivalSchedule[0]);
        // Options are matched against the whole lowercased line, so they may appear in any order
        // and any case. For example, 'contract 2 sea LastMile insurance' checks last mile and
        // insurance and leaves trucking unchecked. A provider substring that contains one of these
        // words also checks that option.
        contract.SetOptionChecked(ContractOption.TruckingInCaseOfHindrance, args.ToLower().Contains("trucking"));
        contract.SetOptionChecked(ContractOption.InsuranceAgainstLateArrival, args.ToLower().Contains("insurance"));
        contract.SetOptionChecked(ContractOption.IncludingLastMile, args.ToLower().Contains("lastmile"));
        contract.ConfirmContract();
    }

    void StartScenario(string args)
    {
        string[] tokens = args.Split();
        Debug.Log(args);

        // With no argument, only the current ScenarioImporter.scenarioID is printed and nothing is
        // loaded.
        if (tokens.Length < 2)
        {
            Debug.Log("Current scenario index is " + ScenarioImporter.scenarioID);
            return;
        }

        // load next 
        if (tokens[1] == "next")
        {
            // 'next' and 'previous' are compared case-sensitively, so 'Next' falls through to
            // number parsing and ends at the final message.
            if (ScenarioImporter.LoadNextScenario())
            {
                // scenarioID is read after the load call returns, so the message shows the index
                // the importer holds after loading.
                Debug.Log("Loading scenario with INDEX " + ScenarioImporter.scenarioID);
            }
            else
            {
                Debug.Log("Could not load next scenario. The current scenario is the last?");
            }
            return;
        }

        // load previous
        if (tokens[1] == "previous")
        {
            if (ScenarioImporter.LoadPreviousScenario())
            {
                Debug.Log("Loading scenario with INDEX " + ScenarioImporter.scenarioID);
            }
            else
            {
                Debug.Log("Could not load previous scenario.");
            }
            return;
        }

        // load by index
        int scenarioIndex = 0;
        // Any integer parses here, negatives such as -1 included. Whether the index exists is
        // decided by LoadScenario, and a false result prints the refusal.
        if (int.TryParse(tokens[1], out scenarioIndex))
        {
            if (ScenarioImporter.LoadScenario(scenarioIndex))
            {
                Debug.Log("Loading scenario with INDEX " + ScenarioImporter.scenarioID);
            }
            else
            {
                Debug.Log("Could not load scenario " + scenarioIndex);
            }
            return;
        }

        Debug.Log("Argument not a number or a valid command");
    }
}
