/// <summary>
/// Holds the game's event delegates. Listeners subscribe with +=, and raisers check for null,
/// except for the contract events that ContractState raises unchecked: those start with an empty
/// handler so they are never null.
/// </summary>
public class GameEvents : SingletonBehaviour<GameEvents>
{
    // Time
    public delegate void PauseChange(bool newPaused);
    /// <summary>
    /// Each DayChange carries the Date it concerns; onDayEnded gets the day that just finished,
    /// because GameClock raises it before advancing Date.
    /// </summary>
    public delegate void DayChange(Date date);
    public delegate void WeekChange(int week);
    public delegate void RoundStarted();
    public delegate void RoundEnded(Scenario scenario, GameState state, RoundStats stats);

    /// <summary>
    /// GameClock raises this only when the pause actually flips, so pausing a paused clock or
    /// unpausing a running one raises nothing.
    /// </summary>
    public PauseChange onPauseChanged;
    /// <summary>
    /// In GameClock.StartNextDay the order is onEveningStarted (if the evening had not yet come),
    /// onDayEnded, onWeekStarted (on a Monday only), then onDayStarted. GameClock.Start raises the
    /// week and day ones once for the opening date, even while paused.
    /// </summary>
    public DayChange onDayStarted;
    public DayChange onEveningStarted;
    public DayChange onDayEnded;
    /// <summary>
    /// Carries Date.week counted from the scenario's start, not the week shown to the player;
    /// GameClock.GetDisplayWeek adds the base week to it.
    /// </summary>
    public WeekChange onWeekStarted;
    public RoundStarted onRoundStarted;
    public RoundEnded onRoundEnded;

    // Providers
    public delegate void ProviderAdded(ProviderState providerState);
    public delegate void ProviderPricingLearned(ProviderState providerState);

    public ProviderAdded onProviderAdded;
    public ProviderPricingLearned onProviderPricingLearned;

    // Contracts
    public delegate void ContractCreated(ContractState contract);
    public delegate void ContractScheduleChange(ContractState contract, Weekday departureDay, ScheduleEntry schedule);
    public delegate void ContractOptionChange(ContractState contract, ContractOption option, bool newChecked);
    public delegate void ContractStatusChange(ContractState contract, ContractStatus oldStatus, ContractStatus newStatus);
    public delegate void ContractAborted(ContractState contract);
    public delegate void ContractConfirmed(ContractState contract);
    public delegate void ContractPaused(ContractState contract);
    public delegate void ContractResumed(ContractState contract);
    public delegate void ContractStopped(ContractState contract);

    /// <summary>
    /// Raised for each new contract and each draft copy, after the contract's own events have been
    /// chained to the fields below.
    /// </summary>
    public ContractCreated onContractCreated;
    /// <summary>
    /// GameInput.SetupNewContract adds the value these four fields hold at that moment to the
    /// contract's own events. Delegates are immutable, so a listener that subscribes here later is
    /// not reached by contracts already set up, and a field that is still null adds nothing.
    /// </summary>
    public ContractScheduleChange onContractScheduleChange;
    public ContractOptionChange onContractOptionChange;
    public ContractStatusChange onContractStatusChange;
    public ContractAborted onContractAborted;
    /// <summary>
    /// A listener removed with -= leaves the empty handler behind, so these fields stay non-null.
    /// </summary>
    public ContractConfirmed onContractConfirmed = delegate { };
    public ContractPaused onContractPaused = delegate { };
    public ContractResumed onContractResumed = delegate { };
    public ContractStopped onContractStopped = delegate { };

    // Orders
    public delegate void OrderStatusChange(OrderState orderState);
    public delegate void OrderArrivedTEUChange(OrderState orderState, int oldTEU, int newTEU);
    public delegate void OrderExpectedTEUChange(OrderState orderState, int oldTEU, int newTEU);
    public delegate void OrderLateTEUChange(OrderState orderState, int oldTEU, int newTEU);
    public delegate void OrderReliabilityChange(OrderState orderState, float oldReliability, float newReliability);

    public OrderStatusChange onOrderAnnounced;
    public OrderStatusChange onOrderActivated;
    public OrderStatusChange onOrderDeactivated;
    public OrderStatusChange onOrderCompleted;
    public OrderArrivedTEUChange onOrderArrivedTEUChanged;
    /// <summary>
    /// An order whose expected TEU leaves 0 starts counting in
    /// GameScoring.GetProductTypeReliability, which skips orders that expect none.
    /// </summary>
    public OrderExpectedTEUChange onOrderExpectedTEUChanged;
    public OrderReliabilityChange onOrderReliabilityChanged;

    // Shipments
    public delegate void ShipmentStarted(Shipment shipment);
    public delegate void ShipmentCompleted(Shipment shipment);
    public delegate void ShipmentTooLate(Shipment shipment);
    public delegate void ShipmentMove(Shipment shipment, Location from, Location to);
    public delegate void ShipmentIncident(ContractState contract, IncidentState incidentState, Shipment shipment);
    public delegate void ShipmentDelayed(ContractState contract, IncidentState incidentState, Shipment shipment, int daysDelay);

    public ShipmentStarted onShipmentSpawned;
    public ShipmentCompleted onShipmentCompleted;
    public ShipmentTooLate onShipmentTooLate;
    /// <summary>
    /// Departure and arrival share one signature: the shipment, the location it leaves and the
    /// location it reaches.
    /// </summary>
    public ShipmentMove onShipmentDeparted;
    public ShipmentMove onShipmentArrived;
    public ShipmentIncident onShipmentInsuranceTriggered;
    public ShipmentIncident onShipmentTruckingTriggered;
    /// <summary>
    /// The two delay events differ in shape: A also passes the number of days delayed, while B
    /// passes only the contract, the incident and the shipment.
    /// </summary>
    public ShipmentDelayed onShipmentDelayedA;
    public ShipmentIncident onShipmentDelayedB;

    // Incidents and messages
    public delegate void IncidentStarted(IncidentState incidentState);
    public delegate void IncidentEnded(IncidentState incidentState);
    public delegate void NewsItemAvailable(NewsItem newsItem);
    public delegate void StatusUpdateAvailable(StatusUpdateState statusUpdateState);
    public delegate void CEOMessageAvailable(CEOMessageState ceoMessageState);

    public IncidentStarted onIncidentStarted;
    public IncidentEnded onIncidentEnded;
    public NewsItemAvailable onNewsItemAvailable;
    public StatusUpdateAvailable onStatusUpdateAvailable;
    public CEOMessageAvailable onCEOMessageAvailable;

    // Score
    public delegate void CostChange(int oldCost, int newCost);
    public delegate void CO2Change(int oldCO2, int newCO2);
    public delegate void WorkloadChange(float oldWorkload, float newWorkload);
    public delegate void CountingWorkloadChange(bool isCounting);
    public delegate void ProductReliabilityChange(ProductType productType, float oldReliability, float newReliability);

    /// <summary>
    /// GameScoring changes its totals without raising these events, so the old and new values are
    /// for whoever raises them to pass.
    /// </summary>
    public CostChange onCostChanged;
    public CO2Change onCO2Changed;
    /// <summary>
    /// Workload values are seconds of desk time, the unit GameScoring.Workload sums.
    /// </summary>
    public WorkloadChange onWorkloadChanged;
    public CountingWorkloadChange onCountingWorkloadChanged;
    public ProductReliabilityChange onProductReliabilityChanged;

    /// <summary>
    /// Nothing to set up: every delegate field starts either null or with the empty handler.
    /// </summary>
    protected override void OnInitialize()
    {

    }

    protected override void OnEnabling()
    {

    }

    protected override void OnDestroying()
    {

    }
}
