/*
 * Writes a Unity log line for game events by subscribing handler methods to the GameEvents
 * delegates in Awake. Seven public flags choose which groups get subscribed: time, provider,
 * contract, order, shipment, incident and score. The flags are read only during Awake, so changing
 * them later neither adds nor removes subscriptions. Every handler builds a prefix from the
 * runtime type name and its own method name through reflection, then appends the event arguments
 * formatted by Debug.LogFormat.
 */
using System.Reflection;
using UnityEngine;

public class GameEventLogger : MonoBehaviour
{
    /// <summary>
    /// Public so it can be wired in the inspector. Awake passes it through ZKUtils.FindObjectIfNull
    /// and keeps the result before any subscription uses it.
    /// </summary>
    public GameEvents events;

    /// <summary>
    /// Each flag gates one block of subscriptions in Awake. A flag that is false when Awake runs
    /// leaves that group unlogged for the life of this component.
    /// </summary>
    public bool logTimeEvents = true;
    public bool logProviderEvents = true;
    public bool logContractEvents = true;
    public bool logOrderEvents = true;
    public bool logShipmentEvents = true;
    public bool logIncidentEvents = true;
    public bool logScoreEvents = true;

    void Awake()
    {
        events = ZKUtils.FindObjectIfNull(events);

        // Subscriptions use +=, so these handlers are added alongside any other listeners. Each
        // GameEventLogger instance adds its own copy, so two loggers print every event twice.
        if (logTimeEvents)
        {
            events.onPauseChanged += LogPauseChanged;
            events.onDayStarted += LogDayChanged;
            events.onWeekStarted += LogWeekChanged;
            events.onRoundStarted += LogRoundStarted;
            events.onRoundEnded += LogRoundEnded;
        }
        if (logProviderEvents)
        {
            events.onProviderAdded += LogProviderAdded;
            events.onProviderPricingLearned += LogProviderPricingLearned;
        }
        if (logContractEvents)
        {
            events.onContractScheduleChange += LogContractScheduleChanged;
            events.onContractOptionChange += LogContractOptionChanged;
            events.onContractStatusChange += LogContractStatusChanged;

            events.onContractCreated += LogContractCreated;
            events.onContractConfirmed += LogContractConfirmed;
            events.onContractAborted += LogContractAborted;
            events.onContractPaused += LogContractPaused;
            events.onContractResumed += LogContractResumed;
            events.onContractStopped += LogContractStopped;
        }
        if (logOrderEvents)
        {
            events.onOrderAnnounced += LogOrderAnnounced;
            events.onOrderActivated += LogOrderActivated;
            events.onOrderDeactivated += LogOrderDeactivated;
            events.onOrderCompleted += LogOrderCompleted;

            // Value-change events for orders sit in the same block as the order lifecycle events,
            // so logOrderEvents controls both.
            events.onOrderArrivedTEUChanged += LogOrderArrivedTEUChange;
            events.onOrderExpectedTEUChanged += LogOrderExpectedTEUChange;
            events.onOrderReliabilityChanged += LogOrderReliabilityChange;
        }
        if (logShipmentEvents)
        {
            // Handler names do not always mirror event names: onShipmentSpawned is handled by
            // LogShipmentStarted, and the printed prefix shows the handler's name.
            events.onShipmentSpawned += LogShipmentStarted;
            events.onShipmentCompleted += LogShipmentCompleted;

            events.onShipmentDeparted += LogShipmentDeparted;
            events.onShipmentArrived += LogShipmentArrived;

            events.onShipmentInsuranceTriggered += LogShipmentInsuranceTriggered;
            events.onShipmentTruckingTriggered += LogShipmentTruckingTriggered;
            events.onShipmentDelayedA += LogShipmentDelayedA;
            events.onShipmentDelayedB += LogShipmentDelayedB;
        }
        if (logIncidentEvents)
        {
            events.onIncidentStarted += LogIncidentStarted;
            events.onIncidentEnded += LogIncidentEnded;
            events.onNewsItemAvailable += LogNewsItemAvailable;
            events.onStatusUpdateAvailable += LogStatusUpdateAvailable;
        }
        if (logScoreEvents)
        {
            events.onCostChanged += LogCostChanged;
            events.onCO2Changed += LogCO2Changed;
            events.onWorkloadChanged += LogWorkloadChanged;
            events.onProductReliabilityChanged += LogProductReliabilityChanged;
        }
    }

    void LogPauseChanged(bool newPaused)
    {
        // GetCurrentMethod returns the running method, so its Name is this handler's own name.
        // Combined with GetType().Name, a pause logs 'GameEventLogger.LogPauseChanged: True'.
        // GetType returns the runtime type, so a subclass would print its own name.
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, newPaused);
    }

    void LogDayChanged(Date date)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, date);
    }

    void LogWeekChanged(int week)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, week);
    }

    void LogRoundStarted()
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // Only the prefix is printed, because the event passes no data.
        Debug.LogFormat("{0}", GetType().Name + "." + methodBase.Name);
    }

    void LogRoundEnded(Scenario scenario, GameState state, RoundStats roundStats)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // The scenario, state and round statistics are not printed. The parameters still have to
        // match the onRoundEnded signature for the method to be subscribed.
        Debug.LogFormat("{0}", GetType().Name + "." + methodBase.Name);
    }

    void LogProviderAdded(ProviderState provider)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, provider);
    }

    void LogProviderPricingLearned(ProviderState provider)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, provider);
    }

    void LogContractScheduleChanged(ContractState pendingContract, Weekday newDepartureDay, ScheduleEntry newSchedule)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1} {2} {3}", GetType().Name + "." + methodBase.Name, pendingContract, newDepartureDay, newSchedule);
    }

    void LogContractOptionChanged(ContractState pendingContract, ContractOption option, bool newChecked)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // The contract is left out of this line, and only the option and its new checked value are
        // printed, e.g. 'GameEventLogger.LogContractOptionChanged: IncludingLastMile True'.
        Debug.LogFormat("{0}: {1} {2}", GetType().Name + "." + methodBase.Name, option, newChecked);
    }

    void LogContractStatusChanged(ContractState pendingContract, ContractStatus oldStatus, ContractStatus newStatus)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // Prints the old status and then the new one. The contract passed by the event is not
        // logged.
        Debug.LogFormat("{0}: {1} {2}", GetType().Name + "." + methodBase.Name, oldStatus, newStatus);
    }

    void LogContractCreated(ContractState contract)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, contract);
    }

    void LogContractAborted(ContractState contract)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, contract);
    }

    void LogContractConfirmed(ContractState contract)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, contract);
    }

    void LogContractPaused(ContractState contract)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, contract);
    }

    void LogContractResumed(ContractState contract)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, contract);
    }

    void LogContractStopped(ContractState contract)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, contract);
    }

    void LogOrderAnnounced(OrderState orderState)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, orderState);
    }

    void LogOrderActivated(OrderState orderState)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, orderState);
    }

    void LogOrderDeactivated(OrderState orderState)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, orderState);
    }

    void LogOrderCompleted(OrderState orderState)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, orderState);
    }

    void LogOrderArrivedTEUChange(OrderState orderState, int oldArrivedTEU, int newArrivedTEU)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // Prints only the old and new TEU counts, without the order they belong to.
        Debug.LogFormat("{0}: {1} {2}", GetType().Name + "." + methodBase.Name, oldArrivedTEU, newArrivedTEU);
    }

    void LogOrderExpectedTEUChange(OrderState orderState, int oldExpectedTEU, int newExpectedTEU)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1} {2}", GetType().Name + "." + methodBase.Name, oldExpectedTEU, newExpectedTEU);
    }

    void LogOrderReliabilityChange(OrderState orderState, float oldReliability, float newReliability)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // String formatting uses the current culture for floats, so the decimal separator in these
        // lines depends on the machine.
        Debug.LogFormat("{0}: {1} {2}", GetType().Name + "." + methodBase.Name, oldReliability, newReliability);
    }

    void LogShipmentStarted(Shipment shipment)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, shipment);
    }

    void LogShipmentCompleted(Shipment shipment)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, shipment);
    }

    void LogShipmentDeparted(Shipment shipment, Location from, Location to)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1} {2} {3}", GetType().Name + "." + methodBase.Name, shipment, from, to);
    }

    void LogShipmentArrived(Shipment shipment, Location from, Location to)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // The day is read from the GameClock singleton when the handler runs, not from the
        // shipment. 'on time' is the negation of shipment.IsTooLate, so a shipment with IsTooLate
        // false prints 'on time: True'.
        Debug.LogFormat("{0}: {1} {2} {3} {4}, on time: {5}", GetType().Name + "." + methodBase.Name,
            shipment,
            from, to, SingletonBehaviour<GameClock>.Get().Date.day, !shipment.IsTooLate);
    }

    void LogShipmentInsuranceTriggered(ContractState contract, IncidentState incidentState, Shipment shipment)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1} {2} {3}", GetType().Name + "." + methodBase.Name, contract, incidentState, shipment);
    }

    void LogShipmentTruckingTriggered(ContractState contract, IncidentState incidentState, Shipment shipment)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1} {2} {3}", GetType().Name + "." + methodBase.Name, contract, incidentState, shipment);
    }

    void LogShipmentDelayedA(ContractState contract, IncidentState incidentState, Shipment shipment, int daysDelay)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // The delay in days is appended as the last value. The B variant below passes no day
        // count.
        Debug.LogFormat("{0}: {1} {2} {3} {4}", GetType().Name + "." + methodBase.Name, contract, incidentState, shipment, daysDelay);
    }

    void LogShipmentDelayedB(ContractState contract, IncidentState incidentState, Shipment shipment)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1} {2} {3}", GetType().Name + "." + methodBase.Name, contract, incidentState, shipment);
    }

    void LogIncidentStarted(IncidentState incident)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // ToString is called directly on the argument, so a null incident throws
        // NullReferenceException. The handlers that pass the object itself let string formatting
        // print a null as empty text.
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, incident.ToString());
    }

    void LogIncidentEnded(IncidentState incident)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, incident.ToString());
    }

    void LogNewsItemAvailable(NewsItem item)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1}", GetType().Name + "." + methodBase.Name, item.ToString());
    }

    void LogStatusUpdateAvailable(StatusUpdateState update)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // Title and body are both requested with false as their argument, and the provider name is
        // reached through update.StatusUpdate.Provider. All three must be non-null for the line to
        // print.
        Debug.LogFormat("{0}: {1} {2} -{3}", GetType().Name + "." + methodBase.Name, update.GetUpdateTitle(false), update.GetUpdateBody(false), update.StatusUpdate.Provider.name);
    }

    void LogCostChanged(int oldCost, int newCost)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // Score changes print as 'old => new'. For example, a cost going from 100 to 120 logs
        // 'GameEventLogger.LogCostChanged: 100 => 120'.
        Debug.LogFormat("{0}: {1} => {2}", GetType().Name + "." + methodBase.Name, oldCost, newCost);
    }

    void LogCO2Changed(int oldCO2, int newCO2)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        Debug.LogFormat("{0}: {1} => {2}", GetType().Name + "." + methodBase.Name, oldCO2, newCO2);
    }

    void LogWorkloadChanged(float oldWorkload, float newWorkload)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // Workload values are floats in their default formatting, so a change from 0.5 to 0.75
        // logs '0.5 => 0.75' under a culture that uses a point.
        Debug.LogFormat("{0}: {1} => {2}", GetType().Name + "." + methodBase.Name, oldWorkload, newWorkload);
    }

    void LogProductReliabilityChanged(ProductType productType, float oldReliability, float newReliability)
    {
        MethodBase methodBase = MethodBase.GetCurrentMethod();
        // The product type is printed ahead of its change, as in
        // 'GameEventLogger.LogProductReliabilityChanged: HighPriority = 0.9 => 0.8'.
        Debug.LogFormat("{0}: {1} = {2} => {3}", GetType().Name + "." + methodBase.Name, productType, oldReliability, newReliability);
    }
}
