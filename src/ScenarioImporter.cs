/*
 * Defines serializable scenario records (orders, incidents, news, CEO messages and interventions)
 * that JsonUtility fills from JSON, and a singleton component that loads scenario collections once
 * per run and turns the selected scenario into scheduled simulation tasks. The first
 * initialization reads a baked tutorial collection from an embedded string and a second collection
 * from disk. It validates each, links providers by ID and numbers the records, then stores the
 * scenarios in a static list that outlives scene reloads. Every initialization picks the scenario
 * at the static index, creates state objects, schedules their start and end tasks on the
 * simulation clock and fires the round-start event. LoadScenario changes the static index and
 * reloads the scene, so the new importer instance repeats that setup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

/// <summary>
/// One flag per weekday, named to match the keys of a provider's departureDays JSON object so
/// JsonUtility can fill them.
/// </summary>
[System.Serializable]
public class ProviderDepartureDays
{
    public bool monday;
    public bool tuesday;
    public bool wednesday;
    public bool thursday;
    public bool friday;
    public bool saturday;
    public bool sunday;
}

/// <summary>
/// The string fields hold enum names; Preprocess converts them into the non-serialized enum fields,
/// which scheduling and ToString read.
/// </summary>
[System.Serializable]
public class Order
{
    /// <summary>
    /// Not read from the JSON; ReadCollectionFromString sets it to the order's position within its
    /// scenario, starting at 0.
    /// </summary>
    public int generatedID;
    public string productType;
    public int weeklyTEU;
    /// <summary>
    /// Weeks are relative to the scenario; OnInitialize schedules announce and activate on the
    /// Monday of these weeks.
    /// </summary>
    public int weekAnnounce;
    public int weekActivate;
    public int weekDeactivate;
    public string dayAvailable;
    public string dayExpected;

    /// <summary>
    /// Valid only after Preprocess has parsed productType; it stays at the enum's default value if
    /// parsing fails.
    /// </summary>
    [System.NonSerialized]
    public ProductType productTypeEnum;
    [System.NonSerialized]
    public Weekday dayAvailableEnum;
    [System.NonSerialized]
    public Weekday dayExpectedEnum;

    /// <summary>
    /// Enum.Parse throws ArgumentException for an unknown name and ArgumentNullException, a
    /// subclass, for null, and both are swallowed. Because the three parses share one try block, a
    /// bad productType also leaves both day enums unset.
    /// </summary>
    public void Preprocess()
    {
        try
        {
            productTypeEnum = (ProductType)System.Enum.Parse(typeof(ProductType), productType);
            dayAvailableEnum = (Weekday)System.Enum.Parse(typeof(Weekday), dayAvailable);
            dayExpectedEnum = (Weekday)System.Enum.Parse(typeof(Weekday), dayExpected);
        }
        catch (System.ArgumentException) { }
    }

    /// <summary>
    /// Counts both the activate and the deactivate week: weeklyTEU 5 over weeks 1 to 3 gives 5 * (1
    /// + 3 - 1) = 15. If weekDeactivate is before weekActivate, the result is zero or negative.
    /// </summary>
    public int TotalTEU
    {
        get { return weeklyTEU * (1 + weekDeactivate - weekActivate); }
    }

    /// <summary>
    /// Prints two-letter enum prefixes and zero-padded three-digit weeks, so week 5 shows as 005;
    /// the width of 2 only pads shorter strings, so the D3 weeks are left unchanged.
    /// </summary>
    public override string ToString()
    {
        return string.Format("Order: {0}, Weeks: {1, 2} - {2, 2}, Schedule: {3, 2} - {4, 2}",
            productTypeEnum.ToString().Substring(0, 2), weekActivate.ToString("D3"),
            weekDeactivate.ToString("D3"), dayAvailableEnum.ToString().Substring(0, 2), dayExpectedEnum.ToString().Substring(0, 2));
    }

}

/// <summary>
/// OnInitialize schedules an incident from the Monday of weekActivate to the Sunday of
/// weekDeactivate; the Affects methods decide which providers, legs and modalities it hits.
/// </summary>
[System.Serializable]
public class Incident
{
    public string ID;
    public int weekActivate;
    public int weekDeactivate;
    public int daysDelay;
    public bool blocksTraffic;
    /// <summary>
    /// An empty list makes AffectsContract and AffectsProviderRouteAndModality return false, since
    /// no modality can match.
    /// </summary>
    public List<ModalityWrapper> modalities = new List<ModalityWrapper>();
    /// <summary>
    /// Empty edges give an empty affected set, so all three Affects methods then return false.
    /// </summary>
    public List<RouteEdgeWrapper> edges = new List<RouteEdgeWrapper>();
    /// <summary>
    /// Empty means the incident applies to every provider; otherwise only providers whose ID is
    /// listed pass the first check in each Affects method.
    /// </summary>
    public List<string> specificProviderIDs = new List<string>();

    /// <summary>
    /// Must run before ToString, GetAffectedLocations or the Affects methods read the wrappers'
    /// enum fields.
    /// </summary>
    public void Preprocess()
    {
        foreach (var modalityWrapper in modalities)
        {
            modalityWrapper.Preprocess();
        }

        foreach (var edgeWrapper in edges)
        {
            edgeWrapper.Preprocess();
        }
    }

    /// <summary>
    /// Lists the parsed enum names of the modalities and edges, comma separated.
    /// </summary>
    public override string ToString()
    {
        return string.Format("Incident: weeks {0}-{1}, modalities {2}, route {3}, {4} days delay, blocks traffic: {5}",
            weekActivate, weekDeactivate, modalities.Join(", ", m => m.modalityEnum.ToString()),
            edges.Join(", ", e => e.routeEdgeEnum.ToString()), daysDelay, blocksTraffic);
    }

    /// <summary>
    /// Gets all the locations that are linked to one end of the edges that are affected by the incident.
    /// If an endpoint of an edge is affected, one can no longer move to the other side of it.
    /// This function only checks if both the FROM and TO locations are in the set the moment a delay is calculated, to
    /// determine if an edge incident applies, which means that edges ending in that location will work.
    /// </summary>
    /// <returns>All locations affected by any of the edges.</returns>
    public HashSet<Location> GetAffectedLocations()
    {
        // A set, so an endpoint shared by several edges appears once: PortToNorth plus
        // NorthToDesti gives Port, North and Desti.
        var result = new HashSet<Location>();
        foreach (var edgeWrapper in edges)
        {
            switch (edgeWrapper.routeEdgeEnum)
            {
                case RouteEdge.PortToDesti:
                    result.Add(Location.Port);
                    result.Add(Location.Desti);
                    break;
                case RouteEdge.PortToSouth:
                    result.Add(Location.Port);
                    result.Add(Location.South);
                    break;
                case RouteEdge.SouthToDesti:
                    result.Add(Location.South);
                    result.Add(Location.Desti);
                    break;
                case RouteEdge.PortToNorth:
                    result.Add(Location.Port);
                    result.Add(Location.North);
                    break;
                case RouteEdge.NorthToDesti:
                    result.Add(Location.North);
                    result.Add(Location.Desti);
                    break;
                // Any edge value not listed above adds no location.
                default:
                    break;
            }
        }

        return result;
    }

    /// <summary>
    /// Applies filters in order, each of which can return false: provider ID, departure node,
    /// destination or intermediate node, and finally a modality shared by the provider and the
    /// incident. For example, an incident on PortToSouth for Train, with a provider departing Port
    /// via South, passes the location checks and returns true only if GetModalities yields Train.
    /// </summary>
    public bool AffectsContract(ContractState contract)
    {
        var provider = contract.Provider;

        if (specificProviderIDs.Count > 0 && !specificProviderIDs.Contains(provider.ID))
        {
            return false;
        }

        // Recomputed from the edge list on every call; the result is not cached on the incident.
        var affectedLocations = GetAffectedLocations();
        if (!affectedLocations.Contains(provider.nodeDepartureEnum))
        {
            return false;
        }

        // A provider passes this check only when its destination or its intermediate node is
        // affected; a provider with no intermediate node needs an affected destination.
        if (!affectedLocations.Contains(provider.nodeDestinationEnum)
            && (provider.nodeIntermediateEnum == Location.None || !affectedLocations.Contains(provider.nodeIntermediateEnum)))
        {
            return false;
        }

        // Collected into a set so that each provider modality is a single lookup; duplicate
        // wrappers collapse into one entry.
        var affectedModalities = new HashSet<Modality>();
        foreach (var modalityWrapper in modalities)
        {
            affectedModalities.Add(modalityWrapper.modalityEnum);
        }

        foreach (var providerModality in provider.GetModalities())
        {
            if (affectedModalities.Contains(providerModality))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Tests one leg given by the caller and ignores modality, so a truck-only incident also
    /// matches a train on that leg. Both ends must lie in the union of edge endpoints, so with
    /// edges PortToNorth and NorthToDesti the leg Port to Desti matches as well.
    /// </summary>
    public bool AffectsProviderAndRoute(Provider provider, Location departureNode, Location arrivalNode)
    {
        if (specificProviderIDs.Count > 0 && !specificProviderIDs.Contains(provider.ID))
        {
            return false;
        }

        var affectedLocations = GetAffectedLocations();
        return affectedLocations.Contains(departureNode) && affectedLocations.Contains(arrivalNode);
    }

    /// <summary>
    /// Same leg test as AffectsProviderAndRoute, plus a check that the given modality is among the
    /// incident's modalities.
    /// </summary>
    public bool AffectsProviderRouteAndModality(Provider provider, Location departureNode, Location arrivalNode,
        Modality modality)
    {
        if (specificProviderIDs.Count > 0 && !specificProviderIDs.Contains(provider.ID))
        {
            return false;
        }

        var affectedModalities = new HashSet<Modality>();
        foreach (var modalityWrapper in modalities)
        {
            affectedModalities.Add(modalityWrapper.modalityEnum);
        }

        var affectedLocations = GetAffectedLocations();

        return affectedLocations.Contains(departureNode) && affectedLocations.Contains(arrivalNode)
            && affectedModalities.Contains(modality);
    }
}

/// <summary>
/// OnInitialize schedules each news item for the Monday of its week; generatedID is its position in
/// the scenario's list, set during import.
/// </summary>
[System.Serializable]
public class NewsItem
{
    public int generatedID;
    public int week;
    public string source;
    public string title;
    public string body;

    public NewsItem()
    {
    }

    /// <summary>
    /// Builds a news item in code; generatedID stays 0 unless it is set afterwards.
    /// </summary>
    public NewsItem(int week, string source, string title, string body)
    {
        this.week = week;
        this.source = source;
        this.title = title;
        this.body = body;
    }

    public override string ToString()
    {
        return string.Format("NewsEvent(Week {0}): {1} - {2} - {3}", week, source, title, body);
    }
}

/// <summary>
/// Unlike Order and CEOIntervention, productTypeEnum here is a public field without NonSerialized,
/// so JsonUtility can also read it from JSON. Preprocess overwrites it when productType parses and
/// leaves it as read otherwise.
/// </summary>
[System.Serializable]
public class CEOMessage
{
    public int generatedID;
    public string productType;
    public ProductType productTypeEnum;
    public int missingTEUThreshold;
    public string title;
    public string message;

    public void Preprocess()
    {
        try
        {
            productTypeEnum = (ProductType)System.Enum.Parse(typeof(ProductType), productType);
        }
        catch (System.ArgumentException) { }
    }
}

/// <summary>
/// Preprocess fills productTypeEnum from productType; on an unknown or null name, the enum keeps
/// its default value.
/// </summary>
[System.Serializable]
public class CEOIntervention
{
    public string productType;
    public int cost;
    public int CO2;
    public string title;
    public string message;
    [System.NonSerialized]
    public ProductType productTypeEnum;

    public void Preprocess()
    {
        try
        {
            productTypeEnum = (ProductType)System.Enum.Parse(typeof(ProductType), productType);
        }
        catch (System.ArgumentException) { }
    }
}

/// <summary>
/// The static members hold the loaded scenarios and the selected index across scene loads, while
/// the instance fields are the per-scene references that setup writes into.
/// </summary>
public class ScenarioImporter : SingletonBehaviour<ScenarioImporter>
{
    [Header("Paths")]
    public string scenarioPathEditor = "Data/TestScenario.json";
    public string scenarioPathLive = "Data/ScenarioCollection.json";
    public string tutorialPath = "Data/TutorialScenario.json";

    /// <summary>
    /// Each validation path is opened with StreamWriter, which creates or overwrites the file, and
    /// receives the validator's report.
    /// </summary>
    public string scenarioValidationPathEditor = "Data/TestScenario.check.txt";
    public string scenarioValidationPathLive = "Data/ScenarioCollection.check.txt";
    public string tutorialValidationPath = "Data/TutorialScenario.check.txt";

    [Header("Testing")]
    public bool editorUseLiveScenario = false;
    /// <summary>
    /// Copied into the static scenarioID on the first load in the editor; it indexes the combined
    /// list, where 0 is the tutorial when it loaded.
    /// </summary>
    public int editorInitialScenarioIndex = 0;

    [Header("References")]
    public GameSimulation simulation;
    public GameEvents events;
    public LoggedEvents loggedEvents;

    /// <summary>
    /// Assigned only after setup completes, so it stays null whenever setup is skipped.
    /// </summary>
    [System.NonSerialized]
    public Scenario loadedScenario;

    /// <summary>
    /// Copied from the static collectionVersionName on each initialization; it stays empty if the
    /// file collection failed to load.
    /// </summary>
    [System.NonSerialized]
    public string versionName = "";

    protected override void OnDestroying()
    {

    }

    protected override void OnEnabling()
    {

    }

    /// <summary>
    /// Reads the collections only on the first initialization of the run, then on every
    /// initialization builds and schedules the selected scenario. The static guard is set even when
    /// both reads fail, so a failed load is not retried on a scene reload.
    /// </summary>
    protected override void OnInitialize()
    {
        simulation = ZKUtils.FindObjectIfNull<GameSimulation>(simulation);
        events = ZKUtils.FindObjectIfNull<GameEvents>(events);
        loggedEvents = ZKUtils.FindObjectIfNull<LoggedEvents>(loggedEvents);

        if (!collectionFirstTimeLoaded)
        {
            // Both paths follow the same editor test, so the scenario file and its validation
            // report stay paired.
            string chosenPath = Application.isEditor && !editorUseLiveScenario ? scenarioPathEditor : scenarioPathLive;
            string chosenValidationPath = Application.isEditor && !editorUseLiveScenario ? scenarioValidationPathEditor : scenarioValidationPathLive;
            // The tutorial is read first and numbered 0, and the file collection is numbered from
            // 1, matching their positions in the static list when the tutorial is present.
            var tutorialCollection = ReadCollectionFromString("Baked tutorial", tutorialJson, tutorialValidationPath, 0);
            var collection = ReadCollectionFromFile(chosenPath, chosenValidationPath, 1);
            collectionFirstTimeLoaded = true;

            // Only the first tutorial scenario is added to the list.
            IsTutorialLoaded = tutorialCollection != null && tutorialCollection.scenarios.Count > 0;
            if (IsTutorialLoaded)
            {
                scenarios.Add(tutorialCollection.scenarios[0]);
            }

            AreScenariosLoaded = collection != null && collection.scenarios.Count > 0;
            if (AreScenariosLoaded)
            {
                scenarios.AddRange(collection.scenarios);
                // The version name is only replaced when the file collection loaded and holds
                // scenarios.
                collectionVersionName = collection.versionName;
            }


            if (Application.isEditor)
            {
                // Overrides the static index only in the editor; in a build it starts at its
                // default of 0.
                scenarioID = editorInitialScenarioIndex;
            }
        }

        // A scene reloaded by LoadScenario builds a new importer, which takes the version from here.
        versionName = collectionVersionName;

        // Setup runs only when the list holds more than one entry; otherwise nothing is scheduled
        // and loadedScenario stays null.
        if (scenarios.Count > 1)
        {
            if (simulation == null || events == null || loggedEvents == null)
            {
                Debug.Log("Scenario initialization aborted because simulation, game events or logged events were not set up");
            }
            else
            {
                // Selected by the static index, which LoadScenario sets before it reloads the
                // scene.
                Scenario scenario = scenarios[scenarioID];

                // Keyed by provider ID for the status-update pass below; a duplicate provider ID
                // within the scenario makes Add throw.
                var providerStates = new Dictionary<string, ProviderState>();
                foreach (var provider in scenario.providers)
                {
                    ProviderState providerState = new ProviderState(provider);
                    providerStates.Add(provider.ID, providerState);

                    // A provider with week 0 or earlier is registered at once and raises
                    // onProviderAdded; a later week is deferred to a task on that week's Monday.
                    if (provider.weekActivate <= 0)
                    {
                        // Task is scheduled for immediate execution
                        simulation.State.RegisterProvider(providerState);
                        if (simulation.Events.onProviderAdded != null)
                        {
                            simulation.Events.onProviderAdded(providerState);
                        }
                    }
                    else
                    {
                        // Schedule the task
                        simulation.AddDateTask(new AddProviderTask(new Date(provider.weekActivate, Weekday.Monday), providerState));
                    }

                    // Subscribed in both branches, so pricing events also reach GameEvents for
                    // providers that are added later.
                    providerState.onPricingLearned += events.onProviderPricingLearned;
                }

                // Each order is registered immediately, so it already exists when its announce
                // task fires on the Monday of weekAnnounce.
                foreach (var order in scenario.orders)
                {
                    var orderState = new OrderState(order);
                    simulation.State.RegisterOrder(orderState);
                    simulation.AddDateTask(new OrderAnnounceTask(new Date(order.weekAnnounce, Weekday.Monday), orderState));
                    simulation.AddDateTask(new OrderActivateTask(new Date(order.weekActivate, Weekday.Monday), orderState));
                    // Deactivation normally falls on the Sunday of weekDeactivate; an order
                    // expected on Sunday ends on the following Monday instead. For example,
                    // weekDeactivate 3 with dayExpected Friday ends on Sunday of week 3, but with
                    // dayExpected Sunday it ends on Monday of week 4.
                    if (order.dayExpectedEnum != Weekday.Sunday)
                    {
                        simulation.AddDateTask(new OrderDeactivateTask(new Date(order.weekDeactivate, Weekday.Sunday), orderState));
                    }
                    else
                    {
                        simulation.AddDateTask(new OrderDeactivateTask(new Date(order.weekDeactivate + 1,
                            Weekday.Monday), orderState));
                    }

                    orderState.onArrivedTEUChanged += events.onOrderArrivedTEUChanged;
                    orderState.onExpectedTEUChanged += events.onOrderExpectedTEUChanged;
                    orderState.onReliabilityChanged += events.onOrderReliabilityChanged;
                }

                // Keyed by incident ID so status updates can find their incident; duplicate
                // incident IDs make Add throw.
                var incidentStates = new Dictionary<string, IncidentState>();
                foreach (var incident in scenario.incidents)
                {
                    IncidentState incidentState = new IncidentState(incident);

                    // The incident window spans whole weeks, from Monday of weekActivate through
                    // Sunday of weekDeactivate.
                    simulation.AddDateTask(new IncidentStartTask(new Date(incident.weekActivate, Weekday.Monday), incidentState));
                    simulation.AddDateTask(new IncidentEndTask(new Date(incident.weekDeactivate, Weekday.Sunday), incidentState));
                    incidentStates.Add(incident.ID, incidentState);
                }

                foreach (var newsItem in scenario.newsItems)
                {
                    NewsItemTask newsItemTask = new NewsItemTask(new Date(newsItem.week, Weekday.Monday), newsItem);
                    simulation.AddDateTask(newsItemTask);
                }

                // One counter serves the whole scenario, so each generatedID is unique across all
                // templates and providers.
                int statusUpdateGeneratedID = 0;
                foreach (var statusUpdateTemplate in scenario.updates)
                {
                    // Templates that name an unknown incident or provider are logged and skipped
                    // rather than aborting setup.
                    var incidentID = statusUpdateTemplate.incidentID;
                    IncidentState incident = incidentStates.ContainsKey(incidentID) ? incidentStates[incidentID] : null;
                    if (incident == null)
                    {
                        Debug.LogWarningFormat("Could not find incident with ID {0} for status update", incidentID);
                        continue;
                    }
                    Date weekStart = new Date(incident.Incident.weekActivate, Weekday.Monday);
                    Date weekEnd = new Date(incident.Incident.weekDeactivate, Weekday.Sunday);;

                    // Each template expands into one StatusUpdate per listed provider, all sharing
                    // the incident's window. For example, an incident in weeks 2 to 3 with
                    // providers A and B yields two updates, each starting Monday of week 2 and
                    // ending Sunday of week 3.
                    foreach (var providerID in statusUpdateTemplate.providerIDs)
                    {
                        var providerState = providerStates.ContainsKey(providerID) ? providerStates[providerID] : null;
                        if (providerState == null)
                        {
                            Debug.LogWarningFormat("Could not find provider with ID {0} for status update", providerID);
                            continue;
                        }

                        StatusUpdate statusUpdate = new StatusUpdate(statusUpdateTemplate, providerState.Provider, incident.Incident);
                        statusUpdate.generatedID = statusUpdateGeneratedID++;

                        StatusUpdateStartTask statusUpdateStart = new StatusUpdateStartTask(weekStart, statusUpdate);
                        simulation.AddDateTask(statusUpdateStart);

                        StatusUpdateEndTask statusUpdateEnd = new StatusUpdateEndTask(weekEnd, statusUpdate);
                        simulation.AddDateTask(statusUpdateEnd);
                    }
                }

                // CEO messages are only registered with the state; no date task is created for
                // them here.
                foreach (var ceoMessage in scenario.ceoMessages)
                {
                    CEOMessageState ceoMessageState = new CEOMessageState(ceoMessage);
                    simulation.State.RegisterCEOMessage(ceoMessageState);
                }

                // Scenario respawns seems to happen. We cannot set these variables in a static constructor because
                // Unity doesn't like it for scripts that inherit from MonoBehaviour, so we set them here.
                StatusUpdateState.nextGeneratedInstanceID = 0;
                ContractState.nextGeneratedID = 0;
                Shipment.nextGeneratedID = 0;

                // The round end uses the scenario's own end week and day, which are relative like
                // every other week in the scenario.
                Date endRoundDate = new Date(scenario.general.roundEndWeek, scenario.general.roundEndDayEnum);
                simulation.AddDateTask(new RoundEndTask(endRoundDate));

                // Register all scheduled tasks and start
                simulation.Clock.SetBaseWeek(scenario.firstWeek);
                // A zero or negative duration leaves the clock's current day duration unchanged.
                if (scenario.general.dayDurationSeconds > 0.0f)
                {
                    simulation.Clock.SetDayDuration(scenario.general.dayDurationSeconds);
                }

                // The scenario is handed to the simulation and the logger, and the round-start
                // event fires, only after every task has been queued.
                simulation.SetScenario(scenario);
                loggedEvents.SetScenario(versionName, scenario);
                loadedScenario = scenario;

                if (simulation.Events.onRoundStarted != null)
                {
                    simulation.Events.onRoundStarted();
                }
            }
        }
    }

    /// <summary>
    /// Reads the whole file as text and sends it through the same path as the baked tutorial, with
    /// the file path used as the name in log messages.
    /// </summary>
    private ScenarioCollection ReadCollectionFromFile(string scenarioPath, string validationPath, int nextScenarioID)
    {
        // A missing file throws and stops the whole initialization, including the tutorial that
        // was already read.
        string json = File.ReadAllText(scenarioPath);
        return ReadCollectionFromString(scenarioPath, json, validationPath, nextScenarioID);
    }

    private ScenarioCollection ReadCollectionFromString(string loggingName, string value, string validationPath, int nextScenarioID)
    {
        // Preprocess runs before validation, so the validator works on the preprocessed
        // collection.
        ScenarioCollection coll = JsonUtility.FromJson<ScenarioCollection>(value);
        coll.Preprocess();

        StreamWriter validationWriter = new StreamWriter(validationPath);

        if (!ValidationUtils.ValidateScenarioCollection(coll, validationWriter))
        {
            Debug.LogError("Scenario import of " + loggingName + " aborted because imported data was invalid");
            validationWriter.Close();
            // A null return tells OnInitialize that the collection did not load; nothing is linked
            // or numbered.
            return null;
        }
        else
        {
            validationWriter.Close();
            Debug.Log("Scenario collection imported successfully");
        }

        // Create dict for fast look-up of providers
        var providerDict = new Dictionary<string, Provider>();
        foreach (var provider in coll.providers)
        {
            if (!providerDict.ContainsKey(provider.ID))
            {
                providerDict.Add(provider.ID, provider);
            }
        }

        // Transfer providers from dict to scenarios
        int nextFirstWeek = 0;
        foreach (var scenario in coll.scenarios)
        {
            // IDs continue from the value passed in, so they match the scenario's position in the
            // static list.
            scenario.scenarioID = nextScenarioID++;
            scenario.firstWeek = nextFirstWeek;
            nextFirstWeek += scenario.general.roundEndWeek + 1;

            // Provider IDs missing from the dictionary are skipped, so a scenario can end up with
            // fewer providers than it lists.
            foreach (var providerID in scenario.providerIDs)
            {
                if (providerDict.ContainsKey(providerID))
                {
                    scenario.providers.Add(providerDict[providerID]);
                }
            }

            // Order, news and message IDs restart at 0 for each scenario.
            int nextOrderID = 0;
            foreach (var order in scenario.orders)
            {
                order.generatedID = nextOrderID++;
            }

            int nextNewsItemID = 0;
            foreach (var newsItem in scenario.newsItems)
            {
                newsItem.generatedID = nextNewsItemID++;
            }

            int nextMessageID = 0;
            foreach (var message in scenario.ceoMessages)
            {
                message.generatedID = nextMessageID++;
            }
        }

        return coll;
    }

    /// <summary>
    /// Index into scenarios. Because it is static, it survives scene reloads, which is how
    /// LoadScenario passes the choice to the next importer.
    /// </summary>
    public static int scenarioID { get; private set; }
    public static bool AreScenariosLoaded { get; private set; }
    public static bool IsTutorialLoaded { get; private set; }

    /// <summary>
    /// Checks the licence and then the index range before storing the index and loading scene build
    /// index 1, where the new importer runs OnInitialize with that index. On either failure it
    /// returns false and changes nothing.
    /// </summary>
    public static bool LoadScenario(int newScenarioID)
    {
        if (!LicenceManager.IsAccessGranted())
        {
            Debug.Log("Tried loading new scenario with ID " + newScenarioID + ", but failed because licence was invalid.");
            LicenceManager.ShowAccessDeniedMessage();
            return false;
        }

        if (newScenarioID >= 0 && newScenarioID < scenarios.Count)
        {
            scenarioID = newScenarioID;
            // Reloading the scene is what triggers setup; the scenario itself is not built here.
            SceneManager.LoadScene(1);
            return true;
        }
        else
        {
            Debug.LogError("Scenario index " + newScenarioID + " is invalid.");
            return false;
        }
    }

    public static bool LoadNextScenario()
    {
        // At the last scenario, the next index is out of range, so LoadScenario logs an error and
        // returns false; LoadPreviousScenario behaves the same way below 0.
        return LoadScenario(scenarioID + 1);
    }

    public static bool LoadPreviousScenario()
    {
        return LoadScenario(scenarioID - 1);
    }

    /// <summary>
    /// Filled once by the first OnInitialize: the tutorial first when it loaded, then the file
    /// collection in its own order.
    /// </summary>
    public static List<Scenario> scenarios = new List<Scenario>();

    /// <summary>
    /// Embedded tutorial collection in the same JSON shape as the files, so it needs no file on
    /// disk and goes through the same validation and linking.
    /// </summary>
    private static string tutorialJson =
        "{ \"versionName\": \"Tutorial\", \"providers\": [ { \"name\": \"Tutorial LSP #1\", \"ID\": \"LSP1\", \"shortName\": \"LSP1\", \"route\": \"PortToNorth\", \"communicationLevel\": 0, \"departureDays\": { \"monday\": false, \"tuesday\": true, \"wednesday\": false, \"thursday\": false, \"friday\": false, \"saturday\": false, \"sunday\": false }, \"daysUnderwayLastMileToShow\": 0, \"arrivalSchedule\": [ { \"daysUnderwayToShow\": 1, \"baseCost\": 100, \"simulationOptions\": [ { \"modality\": \"Truck\", \"daysUnderwayBase\": 1, \"daysUnderwayLastMile\": 0, \"weight\": 100 } ] } ], \"routeCO2\": [ { \"edge\": \"PortToNorth\", \"modality\": \"Truck\", \"CO2\": 2 }, { \"edge\": \"NorthToDesti\", \"modality\": \"Truck\", \"CO2\": 100 } ], \"costLastMile\": -1, \"costTruckingInCaseOfHindrance\": -1, \"costInsuranceAgainstLateDelivery\": -1, \"insuranceMessageTitle\": \"\", \"insuranceMessageBody\": \"\", \"iconID\": \"Icon01\", \"reviewStars\": 3, \"reviewText\": \"\", \"motto\": \"\", \"weekActivate\": 0 }, { \"name\": \"Tutorial LSP #2\", \"ID\": \"LSP2\", \"shortName\": \"LSP2\", \"route\": \"NorthToDesti\", \"communicationLevel\": 0, \"departureDays\": { \"monday\": false, \"tuesday\": false, \"wednesday\": true, \"thursday\": false, \"friday\": false, \"saturday\": false, \"sunday\": false }, \"daysUnderwayLastMileToShow\": 0, \"arrivalSchedule\": [ { \"daysUnderwayToShow\": 1, \"baseCost\": 100, \"simulationOptions\": [ { \"modality\": \"Truck\", \"daysUnderwayBase\": 0, \"daysUnderwayLastMile\": 1, \"weight\": 100 } ] } ], \"routeCO2\": [ { \"edge\": \"NorthToDesti\", \"modality\": \"Truck\", \"CO2\": 20 } ], \"costLastMile\": -1, \"costTruckingInCaseOfHindrance\": -1, \"costInsuranceAgainstLateDelivery\": -1, \"insuranceMessageTitle\": \"\", \"insuranceMessageBody\": \"\", \"iconID\": \"Icon02\", \"reviewStars\": 3, \"reviewText\": \"\", \"motto\": \"\", \"weekActivate\": 0 }, { \"name\": \"Tutorial LSP Direct\", \"ID\": \"DIR\", \"shortName\": \"DIR\", \"route\": \"PortToDestiDirect\", \"communicationLevel\": 2, \"departureDays\": { \"monday\": true, \"tuesday\": true, \"wednesday\": true, \"thursday\": true, \"friday\": true, \"saturday\": false, \"sunday\": false }, \"daysUnderwayLastMileToShow\": 0, \"arrivalSchedule\": [ { \"daysUnderwayToShow\": 1, \"baseCost\": 100, \"simulationOptions\": [ { \"modality\": \"Truck\", \"daysUnderwayBase\": 1, \"daysUnderwayLastMile\": 0, \"weight\": 100 } ] } ], \"routeCO2\": [ { \"edge\": \"PortToDesti\", \"modality\": \"Truck\", \"CO2\": 20 } ], \"costLastMile\": -1, \"costTruckingInCaseOfHindrance\": -1, \"costInsuranceAgainstLateDelivery\": -1, \"insuranceMessageTitle\": \"\", \"insuranceMessageBody\": \"\", \"iconID\": \"Icon03\", \"reviewStars\": 3, \"reviewText\": \"\", \"motto\": \"\", \"weekActivate\": 2 }, { \"name\": \"Tutorial LSP South\", \"ID\": \"STH\", \"shortName\": \"STH\", \"route\": \"PortToDestiViaSouth\", \"communicationLevel\": 2, \"departureDays\": { \"monday\": false, \"tuesday\": true, \"wednesday\": false, \"thursday\": true, \"friday\": false, \"saturday\": false, \"sunday\": false }, \"daysUnderwayLastMileToShow\": 1, \"arrivalSchedule\": [ { \"daysUnderwayToShow\": 2, \"baseCost\": 100, \"simulationOptions\": [ { \"modality\": \"Train\", \"daysUnderwayBase\": 2, \"daysUnderwayLastMile\": 1, \"weight\": 100 } ] } ], \"routeCO2\": [ { \"edge\": \"PortToSouth\", \"modality\": \"Train\", \"CO2\": 30 }, { \"edge\": \"SouthToDesti\", \"modality\": \"Truck\", \"CO2\": 10 } ], \"costLastMile\": 30, \"costTruckingInCaseOfHindrance\": -1, \"costInsuranceAgainstLateDelivery\": -1, \"insuranceMessageTitle\": \"\", \"insuranceMessageBody\": \"\", \"iconID\": \"Icon04\", \"reviewStars\": 3, \"reviewText\": \"\", \"motto\": \"\", \"weekActivate\": 2 } ], \"scenarios\": [ { \"general\": { \"name\": \"Tutorial\", \"message\": \"You will learn the basics here\", \"roundEndWeek\": 4, \"roundEndDay\": \"Monday\", \"workloadTimeScale\": 0.75, \"dayDurationSeconds\": 10.0 }, \"providerIDs\": [ \"LSP1\", \"LSP2\", \"DIR\", \"STH\" ], \"orders\": [ { \"productType\": \"HighPriority\", \"weeklyTEU\": 5, \"weekAnnounce\": 0, \"weekActivate\": 1, \"weekDeactivate\": 3, \"dayAvailable\": \"Tuesday\", \"dayExpected\": \"Friday\" }, { \"productType\": \"MediumPriority\", \"weeklyTEU\": 4, \"weekAnnounce\": 2, \"weekActivate\": 3, \"weekDeactivate\": 3, \"dayAvailable\": \"Tuesday\", \"dayExpected\": \"Friday\" }, { \"productType\": \"LowPriority\", \"weeklyTEU\": 6, \"weekAnnounce\": 2, \"weekActivate\": 3, \"weekDeactivate\": 3, \"dayAvailable\": \"Wednesday\", \"dayExpected\": \"Friday\" } ], \"incidents\": [ { \"ID\": \"EXAMPLE_INCIDENT\", \"weekActivate\": 1, \"weekDeactivate\": 1, \"daysDelay\": 2, \"blocksTraffic\": false, \"modalities\": [ { \"modality\": \"Truck\" } ], \"edges\": [ { \"routeEdge\": \"NorthToDesti\" } ] }, { \"ID\": \"BRIDGE_INCIDENT\", \"weekActivate\": 2, \"weekDeactivate\": 3, \"daysDelay\": 1, \"blocksTraffic\": false, \"modalities\": [ { \"modality\": \"Truck\" } ], \"edges\": [ { \"routeEdge\": \"PortToDesti\" } ] }, { \"ID\": \"RAIL_INCIDENT\", \"weekActivate\": 2, \"weekDeactivate\": 3, \"daysDelay\": 1, \"blocksTraffic\": false, \"modalities\": [ { \"modality\": \"Train\" } ], \"edges\": [ { \"routeEdge\": \"PortToSouth\" } ] } ], \"newsItems\": [ { \"week\": 0, \"source\": \"Traffic News\", \"title\": \"Example incident\", \"body\": \"For tutorial reasons, during the next week truck traffic between North and Desti will be delayed by two days.\" } ], \"updates\": [ { \"incidentID\": \"EXAMPLE_INCIDENT\", \"providerIDs\": [ \"LSP2\" ], \"ifNoDelayTitle\": \"\", \"ifNoDelayBody\": \"\", \"ifDelayedTitle\": \"Shipment delayed\", \"ifDelayedBody\": \"Thank you for contacting us. For tutorial reasons, your shipment will be {DAYS_DELAYED} days late. We expect this to be resolved by the end of the week.\", \"ifTruckingNoDelayTitle\": \"\", \"ifTruckingNoDelayBody\": \"\", \"ifTruckingButDelayedTitle\": \"\", \"ifTruckingButDelayedBody\": \"\", \"ifSynchroNoDelayTitle\": \"\", \"ifSynchroNoDelayBody\": \"\", \"ifSynchroButDelayedTitle\": \"\", \"ifSynchroButDelayedBody\": \"\", \"incidentResolvedTitle\": \"Incident resolved\", \"incidentResolvedBody\": \"The tutorial incident has been resolved and traffic between North and Desti is no longer delayed.\" }, { \"incidentID\": \"BRIDGE_INCIDENT\", \"providerIDs\": [ \"DIR\" ], \"ifNoDelayTitle\": \"\", \"ifNoDelayBody\": \"\", \"ifDelayedTitle\": \"Shipment delayed\", \"ifDelayedBody\": \"A bridge on the direct route from Port to Desti is undergoing repairs. Because of this, two lanes are closed. Your shipment will be delayed by {DAYS_DELAYED}.\", \"ifTruckingNoDelayTitle\": \"\", \"ifTruckingNoDelayBody\": \"\", \"ifTruckingButDelayedTitle\": \"\", \"ifTruckingButDelayedBody\": \"\", \"ifSynchroNoDelayTitle\": \"\", \"ifSynchroNoDelayBody\": \"\", \"ifSynchroButDelayedTitle\": \"\", \"ifSynchroButDelayedBody\": \"\", \"incidentResolvedTitle\": \"\", \"incidentResolvedBody\": \"\" }, { \"incidentID\": \"RAIL_INCIDENT\", \"providerIDs\": [ \"STH\" ], \"ifNoDelayTitle\": \"\", \"ifNoDelayBody\": \"\", \"ifDelayedTitle\": \"Shipment delayed\", \"ifDelayedBody\": \"The railway from Port to South is undergoing maintenance. Because of this, all railway traffic is experiencing delay. Your shipment will be delayed by {DAYS_DELAYED}.\", \"ifTruckingNoDelayTitle\": \"\", \"ifTruckingNoDelayBody\": \"\", \"ifTruckingButDelayedTitle\": \"\", \"ifTruckingButDelayedBody\": \"\", \"ifSynchroNoDelayTitle\": \"\", \"ifSynchroNoDelayBody\": \"\", \"ifSynchroButDelayedTitle\": \"\", \"ifSynchroButDelayedBody\": \"\", \"incidentResolvedTitle\": \"\", \"incidentResolvedBody\": \"\" } ], \"ceoMessages\": [] } ] }";
    /// <summary>
    /// Static, so it stays true across scene reloads and the collections are read only once per
    /// run.
    /// </summary>
    private static bool collectionFirstTimeLoaded = false;
    /// <summary>
    /// Kept static so that each new importer instance can copy the version name without reading the
    /// file again.
    /// </summary>
    private static string collectionVersionName = "";
}
