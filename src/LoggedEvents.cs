/*
 * Collects one play session's record of player actions, score changes and simulation events in
 * memory, saves it as indented JSON, and copies Unity console messages into a text log beside it.
 * SetScenario starts a session: it replaces the collected data, stamps the start time that names
 * both output files, and opens the log writer through StartLogging. Game code builds one of the
 * event classes declared below and hands it to AddEvent, which stamps the game clock time and
 * files it in one of three lists by its base class. WriteToFile saves everything gathered so far
 * and then closes the console log, and OnDestroying closes it as well.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Newtonsoft.Json;

using UnityEngine;

/// <summary>
/// Reached as a singleton through SingletonBehaviour&lt;LoggedEvents&gt;; it holds one session at a
/// time in loggedData and at most one open log file in logWriter.
/// </summary>
public class LoggedEvents : SingletonBehaviour<LoggedEvents>
{
    #region Variables
    /// <summary>
    /// Replaced by SetScenario, so each session starts with empty lists.
    /// </summary>
    private LoggedTypes loggedData = new LoggedTypes();

    /// <summary>
    /// Streamwriter used to write the debug.log to a .txt file
    /// </summary>
    private StreamWriter logWriter;
    #endregion

    #region Startup / Shutdown
    /// <summary>
    /// Removes the handler and closes the file, so Unity no longer calls HandleLog on an object
    /// that is being destroyed and the log is flushed to disk.
    /// </summary>
    protected override void OnDestroying()
    {
        StopLogging();
    }

    protected override void OnEnabling()
    {
    }

    protected override void OnInitialize()
    {
    }
    #endregion

    #region Logging
    /// <summary>
    /// Opens Output/&lt;date&gt;/&lt;name&gt;.log for the console messages of the current session.
    /// The path is built from loggedData's start time and scenario, so SetScenario must set both
    /// before this runs.
    /// </summary>
    private void StartLogging()
    {
        // Ends an earlier session's logging that WriteToFile has not stopped yet.
        StopLogging();

        // These folders are relative paths, so they resolve against the process's current working
        // directory.
        if (!Directory.Exists("Output"))
        {
            Directory.CreateDirectory("Output");
        }
        // The folder name carries only the date, so every session started on the same day shares
        // one folder, e.g. Output/Y-03-05 for the 5th of month 3 of year Y.
        string outputFolder = "Output/" + ConstructOutputFolderName();
        if (!Directory.Exists(outputFolder))
        {
            Directory.CreateDirectory(outputFolder);
        }


        // Create log writer
        string fullLogOutputPath = outputFolder + "/" + ConstructOutputFileName("log");
        // If the writer cannot be opened, logWriter stays null because StopLogging cleared it. The
        // handler is still registered below, and HandleLog then drops every message for this
        // session.
        try
        {
            // Initializing the streamwriter to use the "Output" folder
            logWriter = new StreamWriter(fullLogOutputPath, false);
            // Each line is pushed out of the writer's buffer as soon as it is written, so lines
            // are not left in the buffer if the game stops before StopLogging runs.
            logWriter.AutoFlush = true;
        } catch (Exception)
        {
            // Streamwriter failed, most likely due to insufficient read/write permissions
            // Not important enough to crash the game over, so just ignore for now
        }

        // Register event handler
        Application.logMessageReceived += HandleLog;
    }

    /// <summary>
    /// Can be called any number of times: removing a handler that is not subscribed does nothing,
    /// and the file block runs only while a writer is open. StartLogging depends on this to avoid
    /// subscribing HandleLog twice, which would write every message twice.
    /// </summary>
    private void StopLogging()
    {
        // Unregister event handler
        Application.logMessageReceived -= HandleLog;
        
        // Close the log file
        if (logWriter != null)
        {
            logWriter.Flush();
            logWriter.Close();
            // Clearing the field is what HandleLog and any later StopLogging check, so neither of
            // them touches the closed writer.
            logWriter = null;
        }
    }

    /// <summary>
    /// Called by Unity for each message logged while subscribed. Each line joins log type, message
    /// and stack trace with " | ", e.g. "Warning | text | trace".
    /// </summary>
    void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Write process to log file
        if (logWriter != null)
        {
            logWriter.WriteLine($"{type} | {logString} | {stackTrace}");
        }
    }

    /// <summary>
    /// Month and day are zero-padded, so folder names sort by date when sorted as text.
    /// </summary>
    private string ConstructOutputFolderName()
    {
        return $"{loggedData.startSystemTime.Year}-{loggedData.startSystemTime.Month:D2}-{loggedData.startSystemTime.Day:D2}";
    }

    /// <summary>
    /// Builds the base name that the .log and the .json share: start date, hour and minute, version
    /// name and scenario ID. For example, hour 9, minute 7, no version name and scenario 4 give
    /// "..._09-07_unnamed_scenario4.log". Two sessions of the same scenario started in the same
    /// minute get the same name, and the later one overwrites the earlier files.
    /// </summary>
    private string ConstructOutputFileName(string extension)
    {
        var year = loggedData.startSystemTime.Year;
        var month = loggedData.startSystemTime.Month;
        var day = loggedData.startSystemTime.Day;
        var hours = loggedData.startSystemTime.Hour;
        var minute = loggedData.startSystemTime.Minute;
        // The version text is read from the ScenarioImporter singleton at the time of the call,
        // not from loggedData.versionName. A null or empty value both fall back to "unnamed".
        var versionName = SingletonBehaviour<ScenarioImporter>.Get().versionName != null && SingletonBehaviour<ScenarioImporter>.Get().versionName != "" ? SingletonBehaviour<ScenarioImporter>.Get().versionName : "unnamed";
        // Only SetScenario sets loggedData.scenario, so a session must have begun before any file
        // name is built.
        var scenarioID = loggedData.scenario.scenarioID;

        return $"{year}-{month:D2}-{day:D2}_{hours:D2}-{minute:D2}_{versionName}_scenario{scenarioID}.{extension}";
    }

    /// <summary>
    /// Serializes the whole current session into a .json beside the .log, replacing that file on
    /// every call. Because the name comes from the stored start time, saving twice in one session
    /// rewrites the same file with everything collected so far, rather than adding a second file.
    /// </summary>
    public void WriteToFile()
    {
        if (!Directory.Exists("Output"))
        {
            Directory.CreateDirectory("Output");
        }
        // This is the same folder that StartLogging uses, created again here if it does not exist.
        string outputFolder = "Output/" + ConstructOutputFolderName();
        if (!Directory.Exists(outputFolder))
        {
            Directory.CreateDirectory(outputFolder);
        }

        // Indented output keeps the file readable by hand. TypeNameHandling.None writes no type
        // metadata, so each event in the lists appears only with its own public fields, and its
        // eventName is what tells the kinds apart.
        var options = new JsonSerializerSettings()
        {
            Formatting = Formatting.Indented,
            TypeNameHandling = TypeNameHandling.None,
        };

        // With these settings, enum fields such as Weekday or Modality are written as numbers.
        // That is why the event classes also store the enum names as strings.
        string json = JsonConvert.SerializeObject(loggedData, options);

        // Verbose write
        StreamWriter writer = new StreamWriter(outputFolder + "/" + ConstructOutputFileName("json"), false);
        writer.WriteLine(json);
        writer.Close();
        
        // Saving also ends console logging, so events logged after WriteToFile only stay in memory
        // until the next write, or until SetScenario starts a new session.
        StopLogging();
    }
    #endregion

    #region Set Session Data
    /// <summary>
    /// Starts a new session and discards all events and round stats gathered before it, whether or
    /// not WriteToFile saved them.
    /// </summary>
    public void SetScenario(string versionName, Scenario scenario)
    {
        loggedData = new LoggedTypes();
        loggedData.versionName = versionName;
        loggedData.scenario = scenario;
        // The start time fixes the folder and file names for this session, and both the log and
        // the JSON use it. Calling this again starts a new name and closes the earlier log.
        loggedData.startSystemTime = System.DateTime.Now;
        // Runs after the fields are set, because StartLogging builds the log path from
        // startSystemTime and scenario.
        StartLogging();
    }

    /// <summary>
    /// Keeps the round's statistics for the next WriteToFile, and a later call replaces them.
    /// </summary>
    public void SetRoundStats(RoundStats roundStats)
    {
        // The ProductType.None entry is removed from roundStats.productStats itself before the
        // object is kept, so it never shows in the saved JSON.
        if (roundStats.productStats.ContainsKey(ProductType.None))
        {
            roundStats.productStats.Remove(ProductType.None);
        }
        loggedData.roundStats = roundStats;
    }
    #endregion

    #region Add events
    /// <summary>
    /// Stamps the event with the current game clock and files it by base class. A null event is
    /// ignored, and so is any event that derives from none of the three bases.
    /// </summary>
    public void AddEvent(BaseLoggedEvent loggedEvent)
    {
        if (loggedEvent == null)
        {
            return;
        }

        GameClock gameClock = SingletonBehaviour<GameClock>.Get();
        // The time fields are set here rather than in the constructors, so an event that is built
        // but never passed to AddEvent keeps default times.
        loggedEvent.realTime = gameClock.GetRealTime();
        loggedEvent.simulationWeek = gameClock.Date.week;
        loggedEvent.simulationWeekday = gameClock.Date.day;
        loggedEvent.simulationWeekdayName = gameClock.Date.day.ToString();

        // IsSubclassOf is false for the type itself, so an object created directly as
        // BasePlayerActionEvent is not stored. The three bases do not derive from one another, so
        // each event lands in at most one list.
        if (loggedEvent.GetType().IsSubclassOf(typeof(BasePlayerActionEvent)))
        {
            loggedData.playerActions.Add(loggedEvent);
        }
        if (loggedEvent.GetType().IsSubclassOf(typeof(BaseScoreChangeEvent)))
        {
            loggedData.scoreMutations.Add(loggedEvent);
        }
        // IsSubclassOf checks the whole inheritance chain, so SimEvent_ShipmentDelayed reaches
        // this list through SimEvent_BaseShipmentIncidentEvent, SimEvent_BaseShipmentIDEvent and
        // SimEvent_BaseShipmentEvent.
        if (loggedEvent.GetType().IsSubclassOf(typeof(BaseSimulationEvent)))
        {
            loggedData.simulationEvents.Add(loggedEvent);
        }
    }
    #endregion

}

#region LoggedEvents - Math Logging
/// <summary>
/// Root object of the saved JSON. Each session gets a fresh instance, and the three lists hold
/// events in the order AddEvent received them.
/// </summary>
[System.Serializable]
public class LoggedTypes
{
    public string versionName;
    /// <summary>
    /// Local time from DateTime.Now. It fixes the output folder and file names for the whole
    /// session.
    /// </summary>
    public DateTime startSystemTime;
    public Scenario scenario;
    /// <summary>
    /// Stays null until SetRoundStats is called, and in that case it is written as null.
    /// </summary>
    public RoundStats roundStats;
    public List<BaseLoggedEvent> playerActions = new List<BaseLoggedEvent>();
    public List<BaseLoggedEvent> simulationEvents = new List<BaseLoggedEvent>();
    public List<BaseLoggedEvent> scoreMutations = new List<BaseLoggedEvent>();
}
#endregion

#region LoggedEvents - Base Events
/// <summary>
/// Fields shared by every logged event. The constructor fills eventName, and AddEvent fills the
/// time fields.
/// </summary>
[System.Serializable]
public class BaseLoggedEvent
{
    public string eventName;
    public float realTime;
    public int simulationWeek;
    public Weekday simulationWeekday;
    /// <summary>
    /// Readable copy of simulationWeekday, because the enum itself is saved as a number.
    /// </summary>
    public string simulationWeekdayName;

    public BaseLoggedEvent()
    {
        // GetType() returns the runtime class even inside the base constructor, so an event
        // created as SimEvent_ShipmentDelayed is named "SimEvent_ShipmentDelayed". This name is
        // the only type marker in the JSON.
        this.eventName = this.GetType().Name;
    }
}

/// <summary>
/// Base for events that AddEvent files under playerActions.
/// </summary>
[System.Serializable]
public class BasePlayerActionEvent : BaseLoggedEvent
{
    public BasePlayerActionEvent()
    {
    }
}

/// <summary>
/// Base for events that AddEvent files under scoreMutations.
/// </summary>
[System.Serializable]
public class BaseScoreChangeEvent : BaseLoggedEvent
{
    public BaseScoreChangeEvent()
    {   
    }
}

/// <summary>
/// Base for events that AddEvent files under simulationEvents.
/// </summary>
[System.Serializable]
public class BaseSimulationEvent : BaseLoggedEvent
{
    public BaseSimulationEvent()
    {
    }
}

/// <summary>
/// Common base of the shipment events, which all reach simulationEvents through
/// BaseSimulationEvent.
/// </summary>
[System.Serializable]
public class SimEvent_BaseShipmentEvent : BaseSimulationEvent
{
    public SimEvent_BaseShipmentEvent() : base()
    {
    }
}
#endregion

#region LoggedEvents - Score Changes
/// <summary>
/// Records a contract's running total cost going from oldTotalCost to newTotalCost for one modality
/// on one route edge.
/// </summary>
[System.Serializable]
public class ScoreChange_ContractCostApplied : BaseScoreChangeEvent
{
    public string providerID; // unique string ID within scenario
    public int contractGeneratedID;
    public int oldTotalCost;
    public int newTotalCost;
    public Modality modality;
    public RouteEdge routeEdge;

    /// <summary>
    /// String forms of modality and routeEdge, kept because the enum fields are written as numbers.
    /// </summary>
    public string modalityName;
    public string routeEdgeName;

    public ScoreChange_ContractCostApplied(ContractState contract, int oldTotalCost, int newTotalCost, Modality modality, RouteEdge routeEdge) : base()
    {
        this.providerID = contract.Provider.ID;
        this.contractGeneratedID = contract.generatedID;
        this.oldTotalCost = oldTotalCost;
        this.newTotalCost = newTotalCost;
        this.modality = modality;
        this.routeEdge = routeEdge;
        this.modalityName = modality.ToString();
        this.routeEdgeName = routeEdge.ToString();
    }
}

/// <summary>
/// Same shape as the cost event, recording the contract's total CO2 before and after an application
/// on one edge.
/// </summary>
[System.Serializable]
public class ScoreChange_ContractCO2Applied : BaseScoreChangeEvent
{
    public string providerID; // unique string ID within scenario
    public int contractGeneratedID;
    public int oldTotalCO2;
    public int newTotalCO2;
    public Modality modality;
    public RouteEdge routeEdge;

    public string modalityName;
    public string routeEdgeName;

    public ScoreChange_ContractCO2Applied(ContractState contract, int oldTotalCO2, int newTotalCO2, Modality modality, RouteEdge routeEdge) : base()
    {
        this.providerID = contract.Provider.ID;
        this.contractGeneratedID = contract.generatedID;
        this.oldTotalCO2 = oldTotalCO2;
        this.newTotalCO2 = newTotalCO2;
        this.modality = modality;
        this.routeEdge = routeEdge;
        this.modalityName = modality.ToString();
        this.routeEdgeName = routeEdge.ToString();
    }
}

/// <summary>
/// Copies the order's arrived TEU, expected TEU and reliability when the event is built, so later
/// changes to the order do not alter the logged values.
/// </summary>
[System.Serializable]
public class ScoreChange_OrderReliabilityChanged : BaseScoreChangeEvent
{
    public int orderGeneratedID;
    public int arrivedTEU;
    public int expectedTEU;
    public float displayedReliability;

    public ScoreChange_OrderReliabilityChanged(OrderState orderState) : base()
    {
        this.orderGeneratedID = orderState.Order.generatedID;
        this.arrivedTEU = orderState.ArrivedTEU;
        this.expectedTEU = orderState.ExpectedTEU;
        this.displayedReliability = orderState.Reliability;
    }
}

/// <summary>
/// Records a product type's reliability before and after a change, as the caller passes them.
/// </summary>
[System.Serializable]
public class ScoreChange_ProductReliabilityChanged : BaseScoreChangeEvent
{
    public ProductType productType;
    public float oldReliability;
    public float newReliability;

    public ScoreChange_ProductReliabilityChanged(ProductType productType, float oldReliability, float newReliability) : base()
    {
        this.productType = productType;
        this.oldReliability = oldReliability;
        this.newReliability = newReliability;
    }
}
#endregion

#region LoggedEvents - Player Actions
/// <summary>
/// Captures a confirmed contract with its options and weekly figures as they stand at construction.
/// </summary>
[System.Serializable]
public class PlayerAction_ContractConfirmed : BasePlayerActionEvent
{
    public string providerID; // unique string ID within scenario
    public int orderGeneratedID;
    public int contractGeneratedID;
    public int contractToReplaceGeneratedID;
    public Weekday departureWeekday;
    public string departureWeekdayName;
    public int daysScheduled;
    public bool checkedLastMile;
    public bool checkedTrucking;
    public bool checkedInsurance;

    // Contract information
    public string productType;
    public int weeklyTEU;
    public int weeklyCostPerTEU;
    public int weeklyPredictedEmissionsPerTEU;
    public int weeklyTotalCost;
    public int weeklyTotalPredictedEmissions;

    public PlayerAction_ContractConfirmed(ContractState contract) : base()
    {
        this.providerID = contract.Provider.ID;
        this.orderGeneratedID = contract.Order.generatedID;
        this.contractGeneratedID = contract.generatedID;
        // -1 marks a contract that replaces no other contract.
        this.contractToReplaceGeneratedID = contract.GetContractToReplace() != null ? contract.GetContractToReplace().generatedID : -1;
        this.departureWeekday = contract.DepartureDay;
        this.departureWeekdayName = contract.DepartureDay.ToString();
        // The count depends on whether the last-mile option is checked, and that state is passed
        // through to GetDaysUnderway.
        this.daysScheduled = contract.GetDaysUnderway(contract.IsOptionChecked(ContractOption.IncludingLastMile));
        this.checkedLastMile = contract.IsOptionChecked(ContractOption.IncludingLastMile);
        this.checkedTrucking = contract.IsOptionChecked(ContractOption.TruckingInCaseOfHindrance);
        this.checkedInsurance = contract.IsOptionChecked(ContractOption.InsuranceAgainstLateArrival);

        this.productType = contract.Order.productType;
        this.weeklyTEU = contract.Order.weeklyTEU;
        this.weeklyCostPerTEU = contract.GetWeeklyCostPerTEU();
        this.weeklyPredictedEmissionsPerTEU = contract.GetPredictedEmissionsPerTEU();
        // Both totals are derived here as a per-TEU value times weeklyTEU, e.g. 3 TEU at 150 per
        // TEU gives a weekly total of 450.
        this.weeklyTotalCost = this.weeklyTEU * this.weeklyCostPerTEU;
        this.weeklyTotalPredictedEmissions = this.weeklyTEU * this.weeklyPredictedEmissionsPerTEU;
    }
}

/// <summary>
/// Identifies the paused contract only by provider, order and contract IDs.
/// </summary>
[System.Serializable]
public class PlayerAction_ContractPaused : BasePlayerActionEvent
{
    public string providerID; // unique string ID within scenario
    public int orderGeneratedID;
    public int contractGeneratedID;

    public PlayerAction_ContractPaused(ContractState contract) : base()
    {
        this.providerID = contract.Provider.ID;
        this.orderGeneratedID = contract.Order.generatedID;
        this.contractGeneratedID = contract.generatedID;
    }
}

/// <summary>
/// Identifies the resumed contract by the same three IDs as the pause event.
/// </summary>
[System.Serializable]
public class PlayerAction_ContractResumed : BasePlayerActionEvent
{
    public string providerID; // unique string ID within scenario
    public int orderGeneratedID;
    public int contractGeneratedID;

    public PlayerAction_ContractResumed(ContractState contract) : base()
    {
        this.providerID = contract.Provider.ID;
        this.orderGeneratedID = contract.Order.generatedID;
        this.contractGeneratedID = contract.generatedID;
    }
}

/// <summary>
/// Identifies the stopped contract by the same three IDs as the pause event.
/// </summary>
[System.Serializable]
public class PlayerAction_ContractStopped : BasePlayerActionEvent
{
    public string providerID; // unique string ID within scenario
    public int orderGeneratedID;
    public int contractGeneratedID;

    public PlayerAction_ContractStopped(ContractState contract) : base()
    {
        this.providerID = contract.Provider.ID;
        this.orderGeneratedID = contract.Order.generatedID;
        this.contractGeneratedID = contract.generatedID;
    }
}

[System.Serializable]
public class PlayerAction_PhoneOpened : BasePlayerActionEvent
{
    public bool hasUnreadMessage;

    public PlayerAction_PhoneOpened() : base()
    {
        // Reads the static unread count at the moment the phone opens.
        this.hasUnreadMessage = InboxMessage.unreadCount > 0;
    }
}

[System.Serializable]
public class PlayerAction_PhoneClosed : BasePlayerActionEvent
{
    public bool hasUnreadMessage;

    public PlayerAction_PhoneClosed() : base()
    {
        // Reads the static unread count at the moment the phone closes, so it can be compared with
        // the value logged on opening.
        this.hasUnreadMessage = InboxMessage.unreadCount > 0;
    }
}

/// <summary>
/// Carries only the base fields, so the open time is its whole content.
/// </summary>
[System.Serializable]
public class PlayerAction_MapOpened : BasePlayerActionEvent
{
    public PlayerAction_MapOpened() : base()
    {
    }
}

[System.Serializable]
public class PlayerAction_MapClosed : BasePlayerActionEvent
{

    public PlayerAction_MapClosed() : base()
    {
    }
}

[System.Serializable]
public class PlayerAction_NewsOpened : BasePlayerActionEvent
{
    public int newsGeneratedID;

    /// <summary>
    /// Only the news item's generated ID is stored.
    /// </summary>
    public PlayerAction_NewsOpened(NewsItem news) : base()
    {
        this.newsGeneratedID = news.generatedID;
    }
}

[System.Serializable]
public class PlayerAction_NewsClosed : BasePlayerActionEvent
{
    public int newsGeneratedID;

    public PlayerAction_NewsClosed(NewsItem news) : base()
    {
        this.newsGeneratedID = news.generatedID;
    }
}

[System.Serializable]
public class PlayerAction_OrderOpened : BasePlayerActionEvent
{
    public int orderGeneratedID;

    /// <summary>
    /// Only the opened order's generated ID is stored.
    /// </summary>
    public PlayerAction_OrderOpened(Order order) : base()
    {
        this.orderGeneratedID = order.generatedID;
    }
}
#endregion

#region LoggedEvents - Simulation Events
/// <summary>
/// Records a newly created status update with its text from GetUpdateTitle(false) and
/// GetUpdateBody(false), its provider, its incident and its template and instance IDs.
/// </summary>
[System.Serializable]
public class SimEvent_StatusUpdateCreated : BaseSimulationEvent
{
    public string providerID; // unique string ID within scenario
    public string incidentID;
    public string updateType;
    public string updateTitle;
    public string updateBody;
    public bool automaticallyReceived;
    public int statusUpdateTemplateID;
    public int statusUpdateInstanceID;
    public StatusUpdateContext updateContext;

    public SimEvent_StatusUpdateCreated(StatusUpdateState updateState) : base()
    {
        this.providerID = updateState.StatusUpdate.Provider.ID;
        this.incidentID = updateState.Incident.ID;
        this.updateType = updateState.StatusUpdateType.ToString();
        this.updateTitle = updateState.GetUpdateTitle(false);
        this.updateBody = updateState.GetUpdateBody(false);
        // Counts as automatic whenever the provider's communication level is anything other than
        // Manual.
        this.automaticallyReceived = updateState.StatusUpdate.Provider.communicationLevelEnum != CommunicationLevel.Manual;
        this.statusUpdateTemplateID = updateState.StatusUpdate.generatedID;
        this.statusUpdateInstanceID = updateState.generatedInstanceID;
        this.updateContext = updateState.Context;
    }
}

/// <summary>
/// Records a status update request. The update fields keep their defaults (-1, empty text, false, a
/// null incidentID) when nothing was retrieved.
/// </summary>
[System.Serializable]
public class PlayerAction_StatusUpdateRequested : BasePlayerActionEvent
{
    // this is an action since the option to be enabled/disabled by the latest communication level is player/script-controlled
    public string providerID; // unique string ID within scenario
    public string incidentID;
    public int orderGeneratedID;
    public int contractGeneratedID;
    public bool anyStatusUpdateRetrieved;
    public bool isStatusUpdateNew;
    public int statusUpdateTemplateID = -1;
    public int statusUpdateInstanceID = -1;
    public string statusUpdateTitle = "";
    public string statusUpdateBody = "";

    public PlayerAction_StatusUpdateRequested(Provider provider, OrderState orderState, ContractState contractState, StatusUpdateState retrievedUpdate, bool isNew) : base()
    {
        this.providerID = provider.ID;
        this.orderGeneratedID = orderState.Order.generatedID;
        this.contractGeneratedID = contractState.generatedID;

        if (retrievedUpdate != null)
        {
            this.anyStatusUpdateRetrieved = true;
            this.incidentID = retrievedUpdate.Incident.ID;
            this.statusUpdateTemplateID = retrievedUpdate.StatusUpdate.generatedID;
            this.statusUpdateInstanceID = retrievedUpdate.generatedInstanceID;
            this.statusUpdateTitle = retrievedUpdate.GetUpdateTitle(false);
            this.statusUpdateBody = retrievedUpdate.GetUpdateBody(false);
            // isNew is stored only when an update was retrieved; otherwise isStatusUpdateNew stays
            // false whatever the caller passed.
            this.isStatusUpdateNew = isNew;
        }
    }
}

/// <summary>
/// Has the same fields as SimEvent_StatusUpdateCreated, filled the same way, so the two can be
/// matched by statusUpdateInstanceID.
/// </summary>
[System.Serializable]
public class SimEvent_StatusUpdateReceived : BaseSimulationEvent
{
    public string providerID; // unique string ID within scenario
    public string incidentID;
    public string updateType;
    public string updateTitle;
    public string updateBody;
    public bool automaticallyReceived;
    public int statusUpdateTemplateID;
    public int statusUpdateInstanceID;
    public StatusUpdateContext updateContext;

    public SimEvent_StatusUpdateReceived(StatusUpdateState updateState) : base()
    {
        this.providerID = updateState.StatusUpdate.Provider.ID;
        this.incidentID = updateState.Incident.ID;
        this.updateType = updateState.StatusUpdateType.ToString();
        this.updateTitle = updateState.GetUpdateTitle(false);
        this.updateBody = updateState.GetUpdateBody(false);
        // Uses the same rule as the created event: any communication level other than Manual
        // counts as automatic.
        this.automaticallyReceived = updateState.StatusUpdate.Provider.communicationLevelEnum != CommunicationLevel.Manual;
        this.statusUpdateTemplateID = updateState.StatusUpdate.generatedID;
        this.statusUpdateInstanceID = updateState.generatedInstanceID;
        this.updateContext = updateState.Context;
    }
}

/// <summary>
/// Has the text and IDs of the viewed update, but no context and no automatic flag.
/// </summary>
[System.Serializable]
public class PlayerAction_StatusUpdateViewed : BasePlayerActionEvent
{
    public string providerID; // unique string ID within scenario
    public string incidentID;
    public string updateType;
    public string updateTitle;
    public string updateBody;
    public int statusUpdateTemplateID;
    public int statusUpdateInstanceID;

    public PlayerAction_StatusUpdateViewed(StatusUpdateState updateState) : base()
    {
        this.providerID = updateState.StatusUpdate.Provider.ID;
        this.incidentID = updateState.Incident.ID;
        this.updateType = updateState.StatusUpdateType.ToString();
        this.updateTitle = updateState.GetUpdateTitle(false);
        this.updateBody = updateState.GetUpdateBody(false);
        this.statusUpdateTemplateID = updateState.StatusUpdate.generatedID;
        this.statusUpdateInstanceID = updateState.generatedInstanceID;
    }
}

[System.Serializable]
public class SimEvent_CEOMessageCreated : BasePlayerActionEvent
{
    public int ceoMessageGeneratedID;

    /// <summary>
    /// Only the CEO message's generated ID is stored.
    /// </summary>
    public SimEvent_CEOMessageCreated(CEOMessageState messageState) : base()
    {
        this.ceoMessageGeneratedID = messageState.CEOMessage.generatedID;
    }
}

[System.Serializable]
public class PlayerAction_CEOMessageViewed : BasePlayerActionEvent
{
    public int ceoMessageGeneratedID;

    /// <summary>
    /// Only the CEO message's generated ID is stored.
    /// </summary>
    public PlayerAction_CEOMessageViewed(CEOMessageState messageState) : base()
    {
        this.ceoMessageGeneratedID = messageState.CEOMessage.generatedID;
    }
}

[Serializable]
public class SimEvent_CEOIntervention : BasePlayerActionEvent
{
    public string productType;
    public string stuckLocation;
    public int numStuckTEU;
    public int appliedCost;
    public int appliedCO2;

    /// <summary>
    /// Records the TEU count stuck at a location, with the intervention's cost and CO2. The
    /// location is kept as its ToString text.
    /// </summary>
    public SimEvent_CEOIntervention(CEOIntervention intervention, Location oldLocation, int numTEU) : base()
    {
        productType = intervention.productType;
        stuckLocation = oldLocation.ToString();
        numStuckTEU = numTEU;
        appliedCost = intervention.cost;
        appliedCO2 = intervention.CO2;
    }
}

[System.Serializable]
public class SimEvent_ShipmentCreated : SimEvent_BaseShipmentEvent
{
    public int shipmentGeneratedID_InRound;
    public int shipmentGeneratedID_InOrder;
    public int orderGeneratedID;

    /// <summary>
    /// Identifies the new shipment by its ID within the round, its ID within its order, and its
    /// order's ID.
    /// </summary>
    public SimEvent_ShipmentCreated(Shipment shipment) : base()
    {
        this.shipmentGeneratedID_InRound = shipment.generatedID_InRound;
        this.shipmentGeneratedID_InOrder = shipment.generatedID_InOrder;
        this.orderGeneratedID = shipment.Order.generatedID;
    }
}

/// <summary>
/// Names the shipment as SimEvent_ShipmentCreated does, for the shipment events below.
/// </summary>
[System.Serializable]
public class SimEvent_BaseShipmentIDEvent : SimEvent_BaseShipmentEvent
{
    public int shipmentGeneratedID_InRound;
    public int shipmentGeneratedID_InOrder;
    public int orderGeneratedID;

    /// <summary>
    /// Copies the three IDs from the shipment, and every subclass passes its shipment up through
    /// this constructor.
    /// </summary>
    public SimEvent_BaseShipmentIDEvent(Shipment shipment) : base()
    {
        this.shipmentGeneratedID_InRound = shipment.generatedID_InRound;
        this.shipmentGeneratedID_InOrder = shipment.generatedID_InOrder;
        this.orderGeneratedID = shipment.Order.generatedID;
    }
}

[System.Serializable]
public class SimEvent_BaseShipmentMoveEvent : SimEvent_BaseShipmentIDEvent
{
    public string fromLocation;
    public string toLocation;

    /// <summary>
    /// Both locations are kept as their ToString text.
    /// </summary>
    public SimEvent_BaseShipmentMoveEvent(Shipment shipment, Location from, Location to) : base(shipment)
    {
        this.fromLocation = from.ToString();
        this.toLocation = to.ToString();
    }
}

/// <summary>
/// The incident events leave incidentID null when no incident is given.
/// </summary>
[System.Serializable]
public class SimEvent_BaseShipmentIncidentEvent : SimEvent_BaseShipmentIDEvent
{
    public string incidentID;

    public SimEvent_BaseShipmentIncidentEvent(Shipment shipment, IncidentState incident) : base(shipment)
    {
        this.incidentID = incident != null ? incident.Incident.ID : null;
    }
}

[System.Serializable]
public class SimEvent_ShipmentDeparted : SimEvent_BaseShipmentMoveEvent
{
    /// <summary>
    /// Has the same fields as SimEvent_ShipmentArrived, and only eventName tells the two apart.
    /// </summary>
    public SimEvent_ShipmentDeparted(Shipment shipment, Location from, Location to) : base(shipment, from, to)
    {
    }
}

[System.Serializable]
public class SimEvent_ShipmentArrived : SimEvent_BaseShipmentMoveEvent
{
    public SimEvent_ShipmentArrived(Shipment shipment, Location from, Location to) : base(shipment, from, to)
    {
    }
}

[System.Serializable]
public class SimEvent_ShipmentTooLate : SimEvent_BaseShipmentIDEvent
{
    /// <summary>
    /// Carries only the shipment IDs.
    /// </summary>
    public SimEvent_ShipmentTooLate(Shipment shipment) : base(shipment)
    {
    }
}

[System.Serializable]
public class SimEvent_ShipmentBlocked : SimEvent_BaseShipmentIncidentEvent
{
    /// <summary>
    /// Carries the shipment IDs and the blocking incident's ID, if there is one.
    /// </summary>
    public SimEvent_ShipmentBlocked(Shipment shipment, IncidentState incident) : base(shipment, incident)
    {
    }
}

[System.Serializable]
public class SimEvent_ShipmentDelayed : SimEvent_BaseShipmentIncidentEvent
{
    public int delayDays;

    /// <summary>
    /// delayDays is stored exactly as the caller passes it.
    /// </summary>
    public SimEvent_ShipmentDelayed(Shipment shipment, IncidentState incident, int delayDays) : base(shipment, incident)
    {
        this.delayDays = delayDays;
    }
}

[System.Serializable]
public class SimEvent_SynchroTriggered : SimEvent_BaseShipmentIncidentEvent
{
    /// <summary>
    /// Carries the shipment IDs and the ID of the incident that triggered it.
    /// </summary>
    public SimEvent_SynchroTriggered(Shipment shipment, IncidentState incident) : base(shipment, incident)
    {
    }
}

[System.Serializable]
public class SimEvent_TruckingTriggered : SimEvent_BaseShipmentIncidentEvent
{
    /// <summary>
    /// Carries the shipment IDs and the ID of the incident that triggered trucking.
    /// </summary>
    public SimEvent_TruckingTriggered(Shipment shipment, IncidentState incident) : base(shipment, incident)
    {
    }
}

[System.Serializable]
public class SimEvent_InsuranceTriggered : SimEvent_BaseShipmentIncidentEvent
{
    /// <summary>
    /// Carries the shipment IDs and the ID of the incident that triggered the insurance.
    /// </summary>
    public SimEvent_InsuranceTriggered(Shipment shipment, IncidentState incident) : base(shipment, incident)
    {
    }
}
#endregion
