/*
 * Drives a shipping simulation from clock callbacks, running a fixed sequence of steps each
 * morning, evening and day end over the orders, shipments and contracts in GameState. Orders spawn
 * shipments at the port. LaunchShipments binds idle shipments to contracts and turns travel time
 * into half-day parts, AdvanceShipments counts those down unless traffic is blocked, and
 * FinalizeShipments completes or flags them. Insurance refunds, CEO messages, forced trips home
 * and reliability updates hang off the same cycle, with results sent to GameScoring, GameEvents
 * and LoggedEvents. A separate request counter accrues workload each frame and changes the clock's
 * time scale.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

using Random = System.Random;

public class GameSimulation : MonoBehaviour
{
    /// <summary>
    /// Collaborators may be left unassigned in the inspector; Awake passes each through
    /// ZKUtils.FindObjectIfNull. The setters are private, so other classes can only read them.
    /// </summary>
    [SerializeField]
    private GameClock clock;
    public GameClock Clock {
       get { return this.clock; }
       private set { this.clock = value; }
    }

    [SerializeField]
    private GameState state;
    public GameState State {
        get { return this.state; }
        private set { this.state = value; }
    }
    
    [SerializeField]
    private GameEvents events;
    public GameEvents Events {
        get { return this.events; }
        private set { this.events = value; }
    }

    [SerializeField]
    private GameScoring scoring;
    public GameScoring Scoring {
        get { return this.scoring; }
        private set { this.scoring = value; }
    }

	/// <summary>
	/// Last reliability announced per product type, seeded with 0.5 in Awake. UpdateReliability
	/// compares fresh scores against it, so onProductReliabilityChanged fires only on a change, and
	/// overwrites it after each announcement.
	/// </summary>
	private Dictionary<ProductType, float> announcedReliabilites = new Dictionary<ProductType, float>();

    private Scenario scenario;
    /// <summary>
    /// Pending tasks, re-sorted by AddDateTask on every insert; TriggerTasks only looks at the
    /// front entry.
    /// </summary>
    private readonly List<DateTask> dateTasks = new List<DateTask>();

    /// <summary>
    /// Product that Update charges workload to. StartWorkload overwrites it on every call, so with
    /// overlapping requests the most recent product wins.
    /// </summary>
    public ProductType workloadTargetProduct;
    /// <summary>
    /// Number of StartWorkload calls not yet matched by StopWorkload; workload accrues while it is
    /// above zero. EndRound resets it to zero.
    /// </summary>
    private int countWorkloadRequests = 0;
    public bool IsCountingWorkload
    {
        get { return countWorkloadRequests > 0; }
    }
    
    /// <summary>
    /// Set once by EndRound. After that, EndRound, StartWorkload and StopWorkload return at once,
    /// and the cheat key no longer ends the round.
    /// </summary>
    private bool roundEnded = false;
    
    /// <summary>
    /// Seeds the announced reliabilities before anything reads them, resolves the four
    /// collaborators, then subscribes the three clock phase handlers. events must be non-null by
    /// then, since its delegates are used directly.
    /// </summary>
    void Awake()
    {
		foreach (ProductType t in EnumUtils.List<ProductType>())
			announcedReliabilites.Add(t, 0.5f);

		this.clock = ZKUtils.FindObjectIfNull<GameClock>(this.clock);
		this.state = ZKUtils.FindObjectIfNull<GameState>(this.state);
		this.events = ZKUtils.FindObjectIfNull<GameEvents>(this.events);
		this.scoring = ZKUtils.FindObjectIfNull<GameScoring>(this.scoring);

		this.events.onDayStarted += this.DayStarted;
		this.events.onEveningStarted += this.EveningStarted;
		this.events.onDayEnded += this.DayEnded;
	}

	/// <summary>
	/// With cheats enabled, releasing E while Left Control is held ends the round once. While
	/// workload is being counted, each frame's delta time goes to the target product.
	/// </summary>
	void Update()
    {
		if (CheatManager.cheatsEnabled)
		{
			if (Input.GetKey(KeyCode.LeftControl) && Input.GetKeyUp(KeyCode.E))
			{
				if (!roundEnded)
				{
					this.EndRound();
				}
			}
		}

		if (IsCountingWorkload)
        {
            // Both totals are read around the increase so onWorkloadChanged receives the before
            // and after values. With no handler attached, the increase still happens but nothing
            // is reported.
            var oldWorkload = this.scoring.Workload;
            this.scoring.IncreaseWorkload(this.workloadTargetProduct, Time.deltaTime);

            var newWorkload = this.scoring.Workload;
            if (this.events.onWorkloadChanged != null)
            {
                this.events.onWorkloadChanged(oldWorkload, newWorkload);
            }
        }
    }
	
    /// <summary>
    /// Must be set before StartWorkload runs, or before CheckStaleShipments looks up an
    /// intervention, since both dereference the scenario.
    /// </summary>
    public void SetScenario(Scenario scenario)
    {
        this.scenario = scenario;
    }

    /// <summary>
    /// The whole list is re-sorted on each insert because TriggerTasks only checks the first entry.
    /// The order comes from DateTask's own comparison, which must put the earliest date first, or
    /// later tasks would hold earlier ones back.
    /// </summary>
    public void AddDateTask(DateTask e)
    {
        this.dateTasks.Add(e);
        this.dateTasks.Sort();
    }

	/// <summary>
	/// Morning sequence. Insurance and CEO checks run before new shipments are generated, so they
	/// see the state left by the previous day end. Launching follows generation, so a shipment
	/// created this morning can leave the same morning if a contract departs today.
	/// </summary>
	public void DayStarted(Date date)
	{
		bool isEvening = false;
		this.CheckShipmentInsurance(date, isEvening);
		this.CheckCEOMessages(date, isEvening);
		this.TriggerTasks(date, isEvening);
		this.GenerateShipments(date, isEvening);
		this.LaunchShipments(date, isEvening);
		this.CheckRoundEnd(date, isEvening);
	}

	/// <summary>
	/// Evening sequence. Advance and Finalize get false here while DayEnded passes true; within
	/// this class the flag only changes AdvanceShipments' log line. TriggerTasks and
	/// GenerateShipments return at once in the evening, so LaunchShipments is the step that uses
	/// the flag, letting shipments that arrived this evening leave again.
	/// </summary>
	public void EveningStarted(Date date)
	{
		bool isEvening = true;
		this.AdvanceShipments(date, !isEvening);
		this.FinalizeShipments(date, !isEvening);
		this.TriggerTasks(date, isEvening);
		this.GenerateShipments(date, isEvening);
		this.LaunchShipments(date, isEvening);
		this.CheckRoundEnd(date, isEvening);
	}

	/// <summary>
	/// End-of-day sequence. CheckStaleShipments runs between advancing and finalizing, so a
	/// shipment it moves to Desti is completed by FinalizeShipments in the same call.
	/// UpdateReliability comes last, after the day's arrivals and late marks are booked.
	/// </summary>
	public void DayEnded(Date date)
	{
		bool isEvening = true;
		this.AdvanceShipments(date, isEvening);
		this.CheckStaleShipments(date);
		this.FinalizeShipments(date, isEvening);
		this.UpdateReliability(date);
	}

	/// <summary>
	/// Morning only. Tasks are executed from the front of the list while the front task's date is
	/// on or before the given date; the first future task stops the loop.
	/// </summary>
	private void TriggerTasks(Date date, bool bIsEvening)
    {
        if (bIsEvening) return;

        while (this.dateTasks.Count > 0 && date.CompareTo(this.dateTasks[0].date) >= 0)
            this.dateTasks.Shift().Execute(this);
    }

    /// <summary>
    /// Morning only. Every active order whose available day equals today spawns one shipment of its
    /// weekly TEU at the port. The shipment's week comes from the clock's current date, not the
    /// date argument. Its in-order ID is the counter before the post-increment: a counter of 4
    /// gives ID 4 and leaves 5.
    /// </summary>
    private void GenerateShipments(Date date, bool bIsEvening)
    {
        if (bIsEvening) return;

        var orderStates = this.State.GetOrderStates();
        foreach (var orderState in orderStates)
        {
            if (orderState.Status != OrderStatus.Active) continue;

            // Is it time to order?
            if (orderState.Order.dayAvailableEnum != date.day) continue;

            int amount = orderState.Order.weeklyTEU;

            var shipment = new Shipment(orderState, amount, this.clock.Date.week);
            shipment.generatedID_InOrder = orderState.NextWithinOrderShipmentID++;
            this.State.RegisterShipment(shipment);

            shipment.Location = Location.Port;

            if (this.events.onShipmentSpawned != null)
            {
                this.events.onShipmentSpawned(shipment);
            }

			SimEvent_ShipmentCreated shipmentCreatedEvent = new SimEvent_ShipmentCreated(shipment);
			SingletonBehaviour<LoggedEvents>.Get().AddEvent(shipmentCreatedEvent);
		}
    }

    /// <summary>
    /// Returns the first active contract of the shipment's order that can carry it from where it
    /// stands today. That is either a provider departing from this location on today's day, or this
    /// location being the provider's intermediate node with last-mile trucking included, which has
    /// no day restriction. Null means the shipment waits.
    /// </summary>
    private ContractState FindContractForShipment(Shipment shipment, Date date)
    {
        var contracts = shipment.OrderState.GetContracts();

        foreach (var contract in contracts)
        {
            // Not for this product? Then ignore it!
            if (shipment.Order != contract.Order) continue;

            if (contract.Status != ContractStatus.Active) continue;

            // Departure? Start as soon as there is one available.
            if (contract.Provider.nodeDepartureEnum == shipment.Location &&
                contract.DepartureDay == date.day)
                return contract;

            // Intermediate hop (with trucking all the way to destination)?
            if (contract.Provider.nodeIntermediateEnum == shipment.Location &&
                contract.IsOptionChecked(ContractOption.IncludingLastMile))
                return contract;
        }

        return null;
    }

    /// <summary>
    /// Chooses the modality for the next hop. With no options, or a hop into Desti, the result is
    /// Truck. A single option is taken as is, even if an incident hinders it. With several, options
    /// hindered by any active incident are set aside, and a weighted random pick is made among the
    /// rest, or among the hindered ones if nothing else is left.
    /// </summary>
    private Modality PickModalityForShipment(Shipment shipment, ContractState contract, HashSet<IncidentState> activeIncidents, List<Modality> avoidedModalities)
    {
        if (contract.Schedule.simulationOptions.Count == 0) return Modality.Truck;

        if (shipment.NextLocation == Location.Desti) return Modality.Truck;

        if (contract.Schedule.simulationOptions.Count == 1)
        {
            var opt = contract.Schedule.simulationOptions[0];
            return opt.modalityEnum;
        }
        else
        {
            List<Modality> goodOptIds = new List<Modality>(); // modality
            List<int> goodOptWeights = new List<int>(); // weight
            List<Modality> badOptIds = new List<Modality>(); // modality
            List<int> badOptWeights = new List<int>(); // weight

            // Sort options by which are impacted by a current incident, and which are good

            foreach (var modalityOpt in contract.Schedule.simulationOptions)
            {
                bool bHindered = false;
                foreach (var incident in activeIncidents)
                {
					if (incident.Incident.AffectsProviderRouteAndModality(
					    contract.Provider,
					    shipment.Location,
					    shipment.NextLocation,
					    modalityOpt.modalityEnum))
					{
						bHindered = true;
						break;
					}
                }

                if (bHindered)
                {
                    badOptIds.Add(modalityOpt.modalityEnum);
                    badOptWeights.Add(modalityOpt.weight);
                }
                else
                {
                    goodOptIds.Add(modalityOpt.modalityEnum);
                    goodOptWeights.Add(modalityOpt.weight);
                }
            }

            // Hindered modalities are reported through avoidedModalities only on this branch.
            // LaunchShipments reads a non-empty list as a sign that the choice steered around an
            // incident.
            if (goodOptIds.Count > 0)
            {
                // If there are good options, only pick from them
				avoidedModalities.AddRange(badOptIds);
                // The seed depends only on the clock's day and week: the day's numeric value
                // raised to the week, then rounded. For example, day value 3 in week 2 gives 9.
                int randomSeed = Mathf.RoundToInt(Mathf.Pow((int)this.clock.Date.day, this.clock.Date.week));
				return goodOptIds[ZKUtils.GetRandomWeightedIndex(goodOptWeights, randomSeed)];
            }
            else
            {
                // Otherwise, pick from the bad (hindered) options
                int randomSeed = Mathf.RoundToInt(Mathf.Pow((int)this.clock.Date.day, this.clock.Date.week));
				return badOptIds[ZKUtils.GetRandomWeightedIndex(badOptWeights, randomSeed)];
            }
        }
    }
    /// <summary>
    /// Linear scan of the scenario's CEO interventions. The first one for the product type is used,
    /// and null means that product has no forced trip home.
    /// </summary>
    private CEOIntervention GetInterventionForProductType(ProductType productType)
    {
        foreach (CEOIntervention intervention in this.scenario.ceoInterventions)
        {
            if (intervention.productTypeEnum == productType)
            {
                return intervention;
            }
        }

        return null;
    }

    /// <summary>
    /// Departs every unfinished shipment that is idle, meaning its NextLocation is None. For each
    /// one it binds a contract and picks the next hop and modality. It links any incident and
    /// provider status update, applies trucking or delay, and converts travel time into day parts
    /// for AdvanceShipments. Finally it books departure cost, insurance terms and CO2.
    /// </summary>
    private void LaunchShipments(Date date, bool bIsEvening)
    {
        var shipments = State.GetShipments();
        foreach (var shipment in shipments)
        {
            if (shipment.IsCompleted) continue;
            if (shipment.NextLocation != Location.None) continue;

            ContractState contract = FindContractForShipment(shipment, date);
            // Without a matching contract the shipment stays idle, unless the contract it left the
            // port with includes last-mile trucking. That contract is then reused whatever its
            // current status.
            if (contract == null)
            {
                var shipmentInitCont = shipment.InitialContract;
                if (shipmentInitCont == null || !(shipmentInitCont.IsOptionChecked(ContractOption.IncludingLastMile)))
                    continue;

				Debug.Log("Reverting to initial contract, despite it being stopped: " + shipmentInitCont.Provider.name);
                contract = shipmentInitCont;
            }

            shipment.Contract = contract;
            shipment.AllContracts.Add(contract);

            // InitialContract records the contract used when leaving the port. It is the fallback
            // above and is not replaced on later hops.
            if (shipment.Location == Location.Port)
                shipment.InitialContract = contract;

            // From the port, the hop goes to the provider's intermediate node if it has one,
            // otherwise straight to its destination. From anywhere else the hop is to Desti.
            if (shipment.Location == Location.Port)
                shipment.NextLocation = (contract.Provider.nodeIntermediateEnum != Location.None)
                    ? contract.Provider.nodeIntermediateEnum : contract.Provider.nodeDestinationEnum;
            else
                shipment.NextLocation = Location.Desti;

            HashSet<IncidentState> activeIncidents = this.State.FindIncidentAffectingProviderAndRoute(
                shipment.Contract.Provider,
                shipment.Location,
                shipment.NextLocation);

			List<Modality> avoidedModalities = new List<Modality>();
			shipment.Modality = this.PickModalityForShipment(shipment, contract, activeIncidents, avoidedModalities);

			// One incident is taken from activeIncidents only when the modality choice avoided
			// something. It stands for the incident that was steered around and feeds the synchro
			// event below.
			IncidentState anyRandomModalityAffectedIncident = (activeIncidents.Count > 0 && avoidedModalities.Count > 0) ? activeIncidents.AsStack().Pop() : null;

			// statelyImpact is an incident affecting the provider, the hop and the modality
			// actually chosen. Its Incident is kept as visibleImpact for the blocked-traffic flag
			// in the status update.
			IncidentState statelyImpact = this.State.FindIncidentAffectingProviderRouteAndModality(shipment.Contract.Provider, shipment.Location, shipment.NextLocation, shipment.Modality);
			Incident visibleImpact = (statelyImpact != null) ? statelyImpact.Incident : null;

			// The status update is tied to the hindering incident first, else to the avoided one.
			// With neither, or if the provider has no update for that incident, this departure
			// gets no status update.
			IncidentState associatedIncident = statelyImpact ?? anyRandomModalityAffectedIncident;
			StatusUpdate associatedUpdate = associatedIncident != null ? this.State.GetUpdateFromProviderForIncident(contract.ProviderState, associatedIncident.Incident) : null;
			StatusUpdateState statusUpdateState = associatedUpdate != null ? new StatusUpdateState(associatedUpdate, associatedIncident, StatusUpdateType.OpeningMessage, this.clock.Date) : null;

			if (statelyImpact != null)
			{
				statelyImpact.AffectedContracts.Add(contract);
			}
			if (statusUpdateState != null)
			{
				statusUpdateState.AffectedContracts.Add(contract);
			}

            if (associatedUpdate != null)
				this.state.MarkStatusUpdateStarted(associatedUpdate);

			// The last impact should only relate to cases where the user actually had something affecting.
			if (statelyImpact != null && avoidedModalities.Count == 0)
			{
				shipment.LastIncident = statelyImpact;
			}

            // A synchro event is logged when a hindered modality was avoided. If there is a status
            // update, it records both the chosen and the avoided modalities.
            if (avoidedModalities.Count > 0 && anyRandomModalityAffectedIncident != null)
            {
                if (statusUpdateState != null)
                {
					statusUpdateState.Context.chosenModality = shipment.Modality;
					statusUpdateState.Context.avoidedModalities.AddRange(avoidedModalities);
				}

				SimEvent_SynchroTriggered synchroEvent = new SimEvent_SynchroTriggered(shipment, anyRandomModalityAffectedIncident);
				SingletonBehaviour<LoggedEvents>.Get().AddEvent(synchroEvent);
			}

			// Base travel days for the hop with the chosen modality. They are recomputed below if
			// trucking takes over.
			var daysUnderway = contract.Schedule.GetDaysUnderway(shipment.Location, shipment.NextLocation, shipment.Modality);

            int delayDays = 0;
			// When an incident hits the chosen modality, the contract switches to trucking if it
			// has that option and isn't already trucking. Otherwise the incident's daysDelay is
			// added to the travel time; trucking adds no delay days.
			if (statelyImpact != null && statelyImpact.Incident.AffectsProviderRouteAndModality(
                contract.Provider,
                shipment.Location,
                shipment.NextLocation,
                shipment.Modality))
            {
				if (statusUpdateState != null)
				{
					statusUpdateState.Context.trafficBlocked = visibleImpact.blocksTraffic;
				}

				// Switch to trucking
				if (contract.IsOptionChecked(ContractOption.TruckingInCaseOfHindrance) && shipment.Modality != Modality.Truck)
				{
					shipment.Modality = Modality.Truck;
					shipment.IsTruckingTriggered = true;
					// The trip now lasts as long as the truck's, as the status update tells.
					daysUnderway = contract.Schedule.GetDaysUnderway(shipment.Location, shipment.NextLocation, shipment.Modality);

					int weeklyCostPerTEU = contract.GetWeeklyCostPerTEU();
					int truckingCostPerTEU = contract.Provider.GetOptionCostPerTEU(ContractOption.TruckingInCaseOfHindrance);
					// Only the extra over the contract's per-TEU rate is charged, never a negative
					// amount. For example, 10 TEU with trucking at 80 and a weekly rate of 50 per
					// TEU costs 10 × 30 = 300; a trucking rate at or below 50 costs nothing.
					int additionalCost = shipment.NumTEU * Mathf.Max(truckingCostPerTEU - weeklyCostPerTEU, 0);
					int oldCost = scoring.Cost;
					scoring.IncreaseCost(shipment.Order.productTypeEnum, additionalCost);
					if (events.onCostChanged != null)
					{
						events.onCostChanged(oldCost, scoring.Cost);
					}

					if (events.onShipmentTruckingTriggered != null)
					{
						events.onShipmentTruckingTriggered(contract, statelyImpact, shipment);
					}

					SimEvent_TruckingTriggered truckingEvent = new SimEvent_TruckingTriggered(shipment, statelyImpact);
					SingletonBehaviour<LoggedEvents>.Get().AddEvent(truckingEvent);

					if (statusUpdateState != null)
					{
						statusUpdateState.Context.triggeredTrucking = true;
					}
				}
				else
				{
					delayDays = statelyImpact.Incident.daysDelay;
				}
            }

			if (statusUpdateState != null)
			{
				// The delay shown to the player is the total expected days minus the days the
				// contract promises, floored at zero. For example, 3 hop days plus 1 last-mile day
				// plus 2 delay days make 6; against 3 promised days plus 1 last-mile day shown, it
				// reports 2.
				int underwayDays = contract.Schedule.GetDaysUnderway(shipment.Location, shipment.NextLocation, shipment.Modality);
				int underwayDaysToShow = contract.Schedule.daysUnderwayToShow;

				if (shipment.NextLocation != Location.Desti && contract.IsOptionChecked(ContractOption.IncludingLastMile))
				{
					underwayDays += contract.Schedule.GetDaysUnderway(shipment.NextLocation, Location.Desti, Modality.Truck);
					underwayDaysToShow += contract.Provider.daysUnderwayLastMileToShow;
				}

				underwayDays += delayDays;
				int remainingDaysShown = Mathf.Max(0, underwayDays - underwayDaysToShow);
				statusUpdateState.Context.daysDelay = remainingDaysShown;

				SimEvent_StatusUpdateCreated statusUpdateCreatedEvent = new SimEvent_StatusUpdateCreated(statusUpdateState);
				SingletonBehaviour<LoggedEvents>.Get().AddEvent(statusUpdateCreatedEvent);

				ProviderState providerState = shipment.Contract.ProviderState;
				providerState.AddStatusUpdate(statusUpdateState);

				CommunicationLevel commLevel = providerState.Provider.communicationLevelEnum;
				// Updates from providers with Manual communication are stored but not announced.
				// Others are marked retrieved and announced, but only when a handler is attached.
				if (commLevel != CommunicationLevel.Manual)
				{
					if (this.events.onStatusUpdateAvailable != null)
					{
						statusUpdateState.MarkAsRetrieved(this.clock.Date.week, this.clock.Date.day);
						this.events.onStatusUpdateAvailable(statusUpdateState);
					}
				}
			}

			// Travel is counted in half-days, one per AdvanceShipments call, which runs on
			// EveningStarted and DayEnded. The count is 1, plus 1 if the hop ends at Desti and
			// starts in the morning, plus 2 per travel day and 2 per delay day. A morning
			// departure to Desti with 2 travel days and 1 delay day gives 1 + 1 + 4 + 2 = 8.
			int totalDayParts = 1;
			if (ArrivesInEvening(shipment.NextLocation) && !bIsEvening)
			{
				totalDayParts++;
			}
			totalDayParts += 2 * daysUnderway;
			totalDayParts += 2 * delayDays;

			shipment.DayPartsRemainingTotal = totalDayParts;
            shipment.DayPartsRemaining = totalDayParts;
			// A shipment starts stationary only when the incident on its chosen modality blocks
			// traffic; AdvanceShipments then keeps it from counting down.
			shipment.IsMoving = statelyImpact == null || !statelyImpact.Incident.blocksTraffic;

			Debug.LogFormat("Evening = {0}, Edge = {1}-{2}, Days Underway/Delay/Parts = {3}/{4}/{5}", bIsEvening, shipment.Location, shipment.NextLocation, daysUnderway, delayDays, totalDayParts);

			if (this.Events.onShipmentDeparted != null)
			{
				this.Events.onShipmentDeparted(shipment, shipment.Location, shipment.NextLocation);
			}

			SimEvent_ShipmentDeparted shipmentDepartedEvent = new SimEvent_ShipmentDeparted(shipment, shipment.Location, shipment.NextLocation);
			SingletonBehaviour<LoggedEvents>.Get().AddEvent(shipmentDepartedEvent);
			
			// Cost, agreed date and insurance terms are set only when leaving the provider's
			// departure node, so a later last-mile hop from the intermediate node is not charged
			// here again.
			if (shipment.Location == contract.Provider.nodeDepartureEnum)
			{
				this.ApplyShipmentCost(shipment, contract);

				int agreedDays = contract.Schedule.daysUnderwayToShow;
				if (contract.IsOptionChecked(ContractOption.IncludingLastMile))
					agreedDays += contract.Provider.daysUnderwayLastMileToShow;

				// The agreed date is today plus the promised days, including the last-mile days
				// when that option is bought. CheckShipmentInsurance refunds once a morning falls
				// after this date.
				shipment.ContractAgreedDate = Date.AddDaysToDate(this.clock.Date, agreedDays);

				if (contract.IsOptionChecked(ContractOption.InsuranceAgainstLateArrival))
				{
					int weeklyCostPerTEU = contract.GetWeeklyCostPerTEU();
					int insuranceCostPerTEU = contract.Provider.GetOptionCostPerTEU(ContractOption.InsuranceAgainstLateArrival);
					// The refundable amount is what the shipment paid above the insurance rate,
					// floored at zero. For example, 10 TEU at 50 with insurance at 20 gives 300.
					// Without insurance the agreed location is None and nothing is refundable.
					int returnableCost = Mathf.Max(0, shipment.NumTEU * (weeklyCostPerTEU - insuranceCostPerTEU));

					shipment.ContractAgreedLocation = contract.GetContractDestination();
					shipment.ContractReturnableCost = returnableCost;
				}
				else
				{
					shipment.ContractAgreedLocation = Location.None;
					shipment.ContractReturnableCost = 0;
				}
			}

            if (delayDays > 0)
            {
				if (this.Events.onShipmentDelayedA != null)
				{
					this.Events.onShipmentDelayedA(contract, statelyImpact, shipment, delayDays);
				}

				SimEvent_ShipmentDelayed shipmentDelayedEvent = new SimEvent_ShipmentDelayed(shipment, statelyImpact, delayDays);
				SingletonBehaviour<LoggedEvents>.Get().AddEvent(shipmentDelayedEvent);
			}

            // CO2 is booked on every hop, unlike cost.
            this.ApplyShipmentCO2(shipment, contract);
		}
    }

    /// <summary>
    /// Only the final destination adds the extra morning half-day in LaunchShipments.
    /// </summary>
    private bool ArrivesInEvening(Location destination)
    {
        if (destination == Location.Desti)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Moves every in-transit shipment one half-day step. If a traffic-blocking incident hits its
    /// provider, hop and modality, the shipment stays put and is logged as blocked once when it
    /// stops. It also raises onShipmentDelayedB on every blocked step. Otherwise its remaining
    /// parts drop by one; at zero it arrives at NextLocation and becomes idle for LaunchShipments.
    /// </summary>
    private void AdvanceShipments(Date date, bool bIsEvening)
    {
        var shipments = this.State.GetShipments();
        foreach (var shipment in shipments)
        {
            // Last mile cannot be affected.
            if (shipment.IsCompleted) continue;
            if (shipment.NextLocation == Location.None) continue;
            if (shipment.Contract == null) continue;
            var contract = shipment.Contract;

            var incidentState = this.State.FindIncidentAffectingProviderRouteAndModality(
                contract.Provider,
                shipment.Location,
                shipment.NextLocation,
                shipment.Modality
            );

            if (incidentState != null && incidentState.Incident.blocksTraffic != false)
            {
                if (shipment.IsMoving)
                {
                    shipment.IsMoving = false;

					SimEvent_ShipmentBlocked shipmentBlockedEvent = new SimEvent_ShipmentBlocked(shipment, incidentState);
					SingletonBehaviour<LoggedEvents>.Get().AddEvent(shipmentBlockedEvent);
				}

                if (this.Events.onShipmentDelayedB != null)
				{
					this.Events.onShipmentDelayedB(contract, incidentState, shipment);
				}
            }
            else
            {
                // Travel...
                shipment.DayPartsRemaining -= 1;
				Debug.LogFormat("Shipment parts remaining = {0}, Evening = {1}", shipment.DayPartsRemaining, bIsEvening);
				shipment.IsMoving = true;

				if (shipment.DayPartsRemaining <= 0)
                {
                    // Day of arrival
                    var oldLocation = shipment.Location;
					shipment.Location = shipment.NextLocation;
					shipment.NextLocation = Location.None;

					// Arriving at North or South starts the wait for a forced trip home.
					// CheckStaleShipments may send the shipment to Desti from Sunday of the
					// following week.
					if (shipment.Location == Location.North || shipment.Location == Location.South)
					{
						shipment.interventionDate = new Date(date.week + 1, Weekday.Sunday);
					}

                    if (this.Events.onShipmentArrived != null)
                    {
                        this.Events.onShipmentArrived(shipment, oldLocation, shipment.Location);
                    }

					SimEvent_ShipmentArrived shipmentArrivedEvent = new SimEvent_ShipmentArrived(shipment, oldLocation, shipment.Location);
					SingletonBehaviour<LoggedEvents>.Get().AddEvent(shipmentArrivedEvent);
					
					// Clearing the contract makes the shipment idle, so LaunchShipments can bind a
					// new one. It also drops the shipment out of CheckShipmentInsurance, which
					// skips shipments without a contract.
					shipment.Contract = null;
                }
            }
        }
    }

    /// <summary>
    /// Completes shipments sitting at Desti: their TEU count as arrived for the order, and the
    /// shipment is marked done, announced and unregistered. Every other unfinished shipment is
    /// checked against its order's expected arrival day.
    /// </summary>
    private void FinalizeShipments(Date date, bool bIsEvening)
    {
        var shipments = this.State.GetShipments();
        foreach (var shipment in shipments)
        {
            if (shipment.IsCompleted) continue;

            if (shipment.Location == Location.Desti)
            {
                shipment.OrderState.AddArrivedTEU(shipment.NumTEU);
                shipment.MarkCompleted();

                if (this.Events.onShipmentCompleted != null)
                {
                    this.Events.onShipmentCompleted(shipment);
                }

                this.State.UnregisterShipment(shipment);
            }
            else
            {
                // A window over the week end (expected before available) ends in the week after.
                var expectedArrival = new Date(shipment.Week + (shipment.Order.dayExpectedEnum < shipment.Order.dayAvailableEnum ? 1 : 0), shipment.Order.dayExpectedEnum);

                // A shipment is marked late only once, the first step after its expected arrival,
                // and its TEU count as late for the order.
                if (date.CompareTo(expectedArrival) > 0
                    && !shipment.IsTooLate)
                {
                    shipment.MarkTooLate();

                    if (this.Events.onShipmentTooLate != null)
                    {
                        this.Events.onShipmentTooLate(shipment);
                    }

                    SimEvent_ShipmentTooLate shipmentTooLateEvent = new SimEvent_ShipmentTooLate(shipment);
                    SingletonBehaviour<LoggedEvents>.Get().AddEvent(shipmentTooLateEvent);

                    shipment.OrderState.AddLateTEU(shipment.NumTEU);
                }
            }
        }
    }

    /// <summary>
    /// Fills {NUM_TEU} and {LOCATION} and turns {CR} into a newline. For example, "{NUM_TEU} TEU
    /// left at {LOCATION}" with 12 and North becomes "12 TEU left at North".
    /// </summary>
    private string ConstructInterventionMessage(string format, int numTEU, Location location)
    {
        return format.Replace("{NUM_TEU}", numTEU.ToString())
            .Replace("{LOCATION}", location.ToString())
            .Replace("{CR}", "\n");
    }

    /// <summary>
    /// Sends home shipments that sit idle at North or South with no contract. This happens once
    /// their interventionDate has been reached, and only if the scenario has a CEO intervention for
    /// their product. The move to Desti is instant and charged the intervention's cost and CO2. It
    /// is announced as a departure, an arrival and a CEO message, and FinalizeShipments, next in
    /// DayEnded, completes it.
    /// </summary>
    private void CheckStaleShipments(Date date)
    {
        var shipments = this.State.GetShipments();
        foreach (var shipment in shipments)
        {
            if (shipment.IsCompleted) continue;
            if (shipment.Location != Location.South && shipment.Location != Location.North) continue;
            if (shipment.NextLocation != Location.None) continue;
            if (shipment.Contract != null) continue;

            CEOIntervention intervention = GetInterventionForProductType(shipment.Order.productTypeEnum);
            if (intervention == null) continue;

            if (date.CompareTo(shipment.interventionDate) < 0) continue;

			// GO HOME!
			shipment.NextLocation = Location.Desti;
			if (this.Events.onShipmentDeparted != null)
			{
				this.Events.onShipmentDeparted(shipment, shipment.Location, shipment.NextLocation);
			}

			// HOME!
			Location homeLocation = shipment.Location;
			shipment.Location = Location.Desti;
			shipment.NextLocation = Location.None;

			if (this.Events.onShipmentArrived != null)
			{
				this.Events.onShipmentArrived(shipment, homeLocation, Location.Desti);
			}

			// Update scoring
			int oldCost = this.scoring.Cost;
            int oldCO2 = this.scoring.CO2;
			this.scoring.IncreaseCost(shipment.Order.productTypeEnum, intervention.cost);
			this.scoring.IncreaseCO2(shipment.Order.productTypeEnum, intervention.CO2);
			if (this.events.onCostChanged != null)
            {
                this.events.onCostChanged(oldCost, this.scoring.Cost);
            }
            if (this.events.onCO2Changed != null)
            {
                this.events.onCO2Changed(oldCO2, this.scoring.CO2);
            }

            // Notify
            CEOMessage ceoMessage = new CEOMessage();
            ceoMessage.productType = shipment.Order.productType;
            ceoMessage.productTypeEnum = shipment.Order.productTypeEnum;
            ceoMessage.title = ConstructInterventionMessage(intervention.title, shipment.NumTEU, homeLocation);
            ceoMessage.message = ConstructInterventionMessage(intervention.message, shipment.NumTEU, homeLocation);
            ceoMessage.generatedID = -1;
            ceoMessage.missingTEUThreshold = -1;

			SimEvent_CEOIntervention ceoMessageEvent = new SimEvent_CEOIntervention(intervention, homeLocation, shipment.NumTEU);
			SingletonBehaviour<LoggedEvents>.Get().AddEvent(ceoMessageEvent);

			var ceoMessageState = new CEOMessageState(ceoMessage);
			ceoMessageState.MarkAsRetrieved(date.week, date.day);
            if (this.events.onCEOMessageAvailable != null)
            {
                this.events.onCEOMessageAvailable(ceoMessageState);
            }
        }
	}

    /// <summary>
    /// Refunds insured shipments in transit whose agreed date has passed while they are not at the
    /// agreed location. The refund happens once, since the returnable cost is zeroed afterwards,
    /// and HasEverTriggeredInsurance stays set. When the provider has a status update for the
    /// shipment's last incident, one is created and announced.
    /// </summary>
    private void CheckShipmentInsurance(Date date, bool bIsEvening)
    {
		var shipments = this.State.GetShipments();
		foreach (var shipment in shipments)
		{
			if (shipment.Contract == null) continue;
			if (shipment.IsCompleted) continue;
			// A shipment at the agreed location made it in time. Uninsured shipments have agreed
			// location None and returnable cost 0, so they drop out at one of these checks.
			if (shipment.Location == shipment.ContractAgreedLocation) continue;
			if (!shipment.Contract.IsOptionChecked(ContractOption.InsuranceAgainstLateArrival)) continue;
			if (shipment.ContractReturnableCost <= 0) continue;

			Date checkDate = shipment.ContractAgreedDate;

			// The check is strictly after: no refund is paid on the agreed date itself.
			if (date.CompareTo(checkDate) > 0)
			{
				// Insurance has kicked in!
				int oldCost = this.scoring.Cost;
				int returnableCost = shipment.ContractReturnableCost;
				this.scoring.DecreaseCost(shipment.Order.productTypeEnum, returnableCost);
				shipment.ContractReturnableCost = 0;
				shipment.HasEverTriggeredInsurance = true;

				if (this.events.onCostChanged != null)
				{
					this.events.onCostChanged(oldCost, this.scoring.Cost);
				}

				if (events.onShipmentInsuranceTriggered != null)
				{
					events.onShipmentInsuranceTriggered(shipment.Contract, shipment.LastIncident, shipment);
				}

				SimEvent_InsuranceTriggered insuranceTriggeredEvent = new SimEvent_InsuranceTriggered(shipment, shipment.LastIncident);
				SingletonBehaviour<LoggedEvents>.Get().AddEvent(insuranceTriggeredEvent);

				// Status updates!
				StatusUpdate associatedUpdate = state.GetUpdateFromProviderForIncident(shipment.Contract.ProviderState, shipment.LastIncident?.Incident);
				if (associatedUpdate != null)
				{
					StatusUpdateState statusUpdateState = new StatusUpdateState(associatedUpdate, shipment.LastIncident, StatusUpdateType.InsuranceTriggered, this.clock.Date);
					statusUpdateState.AffectedContracts.Add(shipment.Contract);
					statusUpdateState.Context.triggeredInsurance = true;
					statusUpdateState.Context.insuredAmount = returnableCost;

					SimEvent_StatusUpdateCreated statusUpdateCreatedEvent = new SimEvent_StatusUpdateCreated(statusUpdateState);
					SingletonBehaviour<LoggedEvents>.Get().AddEvent(statusUpdateCreatedEvent);

					ProviderState providerState = shipment.Contract.ProviderState;
					providerState.AddStatusUpdate(statusUpdateState);

					if (events.onStatusUpdateAvailable != null)
					{
						statusUpdateState.MarkAsRetrieved(this.clock.Date.week, this.clock.Date.day);
						events.onStatusUpdateAvailable(statusUpdateState);
					}
				}
			}
		}
	}

	/// <summary>
	/// For each product type, unretrieved CEO messages are released once the TEU still owed by its
	/// active or too-late orders reaches their threshold. Owed TEU per order is expected minus
	/// arrived, floored at zero. Orders at 30/20 and 10/15 give 10 + 0 = 10, which releases
	/// messages with a threshold of 10 or less.
	/// </summary>
	private void CheckCEOMessages(Date date, bool bIsEvening)
	{
		foreach (ProductType productType in EnumUtils.GetValues<ProductType>())
		{
			HashSet<CEOMessageState> ceoMessageStates = this.state.GetCEOMessages();
			ceoMessageStates.RemoveWhere((message) => (message.IsRetrieved || message.CEOMessage.productTypeEnum != productType));
			if (ceoMessageStates.Count == 0)
				continue;

			HashSet<OrderState> orderStates = this.state.GetOrderStates();
			orderStates.RemoveWhere((orderState) => (orderState.Order.productTypeEnum != productType || (orderState.Status != OrderStatus.Active && orderState.Status != OrderStatus.TooLate)));
			int remainingTEU = 0;
			foreach (var orderState in orderStates)
			{
				remainingTEU += Mathf.Max(orderState.ExpectedTEU - orderState.ArrivedTEU, 0);
			}

			foreach (CEOMessageState ceoMessageState in ceoMessageStates)
			{
				if (remainingTEU >= ceoMessageState.CEOMessage.missingTEUThreshold)
				{
					ceoMessageState.MissingTEU = remainingTEU;
					ceoMessageState.MarkAsRetrieved(this.clock.Date.week, this.clock.Date.day);

					SimEvent_CEOMessageCreated ceoMessageCreatedEvent = new SimEvent_CEOMessageCreated(ceoMessageState);
					SingletonBehaviour<LoggedEvents>.Get().AddEvent(ceoMessageCreatedEvent);

					if (this.events.onCEOMessageAvailable != null)
					{
						this.events.onCEOMessageAvailable(ceoMessageState);
					}
				}
			}
		}
	}
	
    /// <summary>
    /// Requests are counted, so nested starts need matching stops. The change event fires only when
    /// the count goes from zero to one, while the target product and the scenario's workload time
    /// scale are reapplied on every call. Calls after the round ends are ignored.
    /// </summary>
    public void StartWorkload(ProductType productType)
    {
        if (this.roundEnded) return;

        this.workloadTargetProduct = productType;
        this.countWorkloadRequests += 1;

        if (this.countWorkloadRequests == 1 && this.events != null && this.events.onCountingWorkloadChanged != null)
        {
            this.events.onCountingWorkloadChanged(true);
        }

        this.clock.TimeScale = this.scenario.general.workloadTimeScale;
    }

    /// <summary>
    /// Decrements without going below zero. When the count reaches zero, listeners hear false and
    /// the clock returns to a time scale of 1.0. Extra stops at zero repeat that notification.
    /// </summary>
    public void StopWorkload()
    {
        if (this.roundEnded) return;

        this.countWorkloadRequests = Mathf.Max(0, this.countWorkloadRequests - 1);
    
        if (this.countWorkloadRequests == 0)
        {
            if (this.events != null && this.events.onCountingWorkloadChanged != null)
            {
                this.events.onCountingWorkloadChanged(false);
            }

            if (this.countWorkloadRequests == 0)
            {
                this.clock.TimeScale = 1.0f;
            }
        }
    }

    /// <summary>
    /// Charges the contract's weekly cost for a departure and logs it with the modality and route
    /// edge. Nothing is charged or logged when the cost is zero or less.
    /// </summary>
    private void ApplyShipmentCost(Shipment shipment, ContractState contract)
    {
        int amount = contract.GetWeeklyCost();
        if (amount <= 0) return;

        ProductType productType = shipment.Order.productTypeEnum;
        int oldCost = this.scoring.Cost;
        this.scoring.IncreaseCost(productType, amount);

        if (this.events.onCostChanged != null)
        {
            this.events.onCostChanged(oldCost, this.scoring.Cost);
        }

		Modality modality = shipment.Modality;
        RouteEdge edge = RouteConversion.LocationsToEdge(shipment.Location, shipment.NextLocation);
        ScoreChange_ContractCostApplied scoreCostEvent = new ScoreChange_ContractCostApplied(contract, oldCost, this.scoring.Cost, modality, edge);
		SingletonBehaviour<LoggedEvents>.Get().AddEvent(scoreCostEvent);
    }
    
    /// <summary>
    /// Charges the provider's per-TEU CO2 for this hop and modality, times the shipment's TEU; 4
    /// per TEU on 10 TEU adds 40. A total of zero or less is neither charged nor logged.
    /// </summary>
    private void ApplyShipmentCO2(Shipment shipment, ContractState contract)
    {
        RouteEdge edge = RouteConversion.LocationsToEdge(shipment.Location, shipment.NextLocation);
        int amount = contract.Provider.GetCO2Usage(edge, shipment.Modality);
		int amountTotal = shipment.NumTEU * amount;

		if (amountTotal <= 0) return;

        ProductType productType = shipment.Order.productTypeEnum;
        int oldCO2 = this.scoring.CO2;
        this.scoring.IncreaseCO2(productType, amountTotal);

        if (this.events.onCO2Changed != null)
        {
            this.events.onCO2Changed(oldCO2, this.scoring.CO2);
        }
        
        Modality modality = shipment.Modality;
        ScoreChange_ContractCO2Applied scoreCO2Event = new ScoreChange_ContractCO2Applied(contract, oldCO2, this.scoring.CO2, modality, edge);
        SingletonBehaviour<LoggedEvents>.Get().AddEvent(scoreCO2Event);
    }


    /// <summary>
    /// On each active order's expected day, its weekly TEU are added to what it should have
    /// delivered and its reliability is recomputed. Product-level reliability is then compared with
    /// the last announced value and announced when it differs and is not NaN. The stored value
    /// changes only then, so a NaN keeps the old value.
    /// </summary>
    private void UpdateReliability(Date date)
    {
        var orderStates = this.State.GetOrderStates();
        foreach (var orderState in orderStates)
        {
            if (orderState.Status != OrderStatus.Active) continue;

            // Arriving today?
            if (orderState.Order.dayExpectedEnum != date.day) continue;

            // Add "new" TEU to the book
            orderState.AddExpectedTEU(orderState.Order.weeklyTEU);

            // Update reliability rating
            orderState.UpdateReliability();

            ScoreChange_OrderReliabilityChanged scoreReliabilityEvent = new ScoreChange_OrderReliabilityChanged(orderState);
            SingletonBehaviour<LoggedEvents>.Get().AddEvent(scoreReliabilityEvent);
        }

        // Product comparisons run only when a listener is attached. Otherwise
        // announcedReliabilites keeps its last announced values, and the next comparison is made
        // against those.
        if (this.events.onProductReliabilityChanged != null)
        {
            foreach(ProductType productType in EnumUtils.List<ProductType>())
            {
                float newReliability = this.scoring.GetProductTypeReliability(productType);
                float oldReliability = this.announcedReliabilites[productType];

                if(newReliability != oldReliability && !float.IsNaN(newReliability))
                {
                    this.events.onProductReliabilityChanged(productType, oldReliability, newReliability);
					this.announcedReliabilites[productType] = newReliability;

					ScoreChange_ProductReliabilityChanged scoreTypeReliabilityEvent = new ScoreChange_ProductReliabilityChanged(productType, oldReliability, newReliability);
					SingletonBehaviour<LoggedEvents>.Get().AddEvent(scoreTypeReliabilityEvent);
				}
            }
        }
    }

    /// <summary>
    /// Runs once. Statistics are taken before anything else changes and handed to onRoundEnded.
    /// Workload counting then stops by zeroing the counter, without raising
    /// onCountingWorkloadChanged. Finally the clock is paused, and the event log gets the stats and
    /// is written to file.
    /// </summary>
    public void EndRound()
    {
        if (this.roundEnded) return;
        roundEnded = true;

        RoundStats stats = this.state.GetRoundStats(this.scoring);
        if (this.events.onRoundEnded != null)
        {
            this.events.onRoundEnded(this.scenario, this.state, stats);
        }

        this.countWorkloadRequests = 0;
        this.clock.PauseClock();

        SingletonBehaviour<LoggedEvents>.Get().SetRoundStats(stats); // Set additional message regarding final stats
        SingletonBehaviour<LoggedEvents>.Get().WriteToFile();
    }

    private void CheckRoundEnd(Date date, bool bIsEvening)
    {
    }
}
