/*
 * Holds one contract that binds an order to a provider. It stores the chosen departure day, the
 * schedule entry and the option flags, and derives the weekly cost, predicted emissions and
 * expected arrival day from them. A contract starts in Creating status; the Confirm, Pause,
 * Resume, Stop and Abort methods switch its status. Each of them first fires the per-instance
 * status-change delegate and then its own delegate, and all but Abort also log a player action and
 * raise the global GameEvents notification. An active contract is edited through CreateDraftCopy,
 * and confirming that copy stops the contract it replaces.
 */
using UnityEngine;

public class ContractState
{
    /// <summary>
    /// Shared by all instances: each constructor copies the counter into generatedID and then
    /// increments it, so IDs follow creation order and a draft copy gets a new ID.
    /// </summary>
    public static int nextGeneratedID = 0;
    public int generatedID;

	public Provider Provider { get; private set; }
	public ProviderState ProviderState { get; private set; }
	public Order Order { get; private set; }
    public OrderState OrderState { get; private set; }

	public ContractStatus Status { get; private set; }

    public Weekday DepartureDay { get; private set; }
    /// <summary>
    /// Wraps modulo 7, e.g. departure day value 5 with 4 days underway (last mile included) gives
    /// (5 + 4) % 7 = 2; with no schedule it equals DepartureDay.
    /// </summary>
    public Weekday ExpectedDay { get => (Weekday)(((int)DepartureDay + GetDaysUnderway(true)) % 7); }
    public ScheduleEntry Schedule { get; private set; }
    /// <summary>
    /// Indexed by casting a ContractOption to int, with the Total member giving the array length.
    /// </summary>
    private bool[] options = new bool[(int)ContractOption.Total];

    /// <summary>
    /// Set only by CreateDraftCopy; non-null marks this contract as an edit of an existing one, and
    /// it is cleared once ConfirmContract has stopped the old contract.
    /// </summary>
    private ContractState contractToReplace = null;

    public GameEvents.ContractScheduleChange onContractScheduleChange = null;
    public GameEvents.ContractOptionChange onContractOptionChange = null;
    public GameEvents.ContractStatusChange onContractStatusChange = null;
    public GameEvents.ContractAborted onContractAborted = null;
    public GameEvents.ContractConfirmed onContractConfirmed = null;
    public GameEvents.ContractPaused onContractPaused = null;
    public GameEvents.ContractResumed onContractResumed = null;
    public GameEvents.ContractStopped onContractStopped = null;

    public ContractState(OrderState orderState, ProviderState providerState)
	{
        this.generatedID = nextGeneratedID;
        nextGeneratedID++;

		Provider = providerState.Provider;
        ProviderState = providerState;
		Order = orderState.Order;
        OrderState = orderState;

		Status = ContractStatus.Creating;

        // Pre-checks every option the provider includes, still gated by IsOptionAvailable inside
        // CheckOption; no delegates are attached yet, so no option events fire here.
        for (int i = 0; i < (int)ContractOption.Total; i++)
        {
            ContractOption option = (ContractOption)i;

            if (Provider.IsOptionIncluded(option))
            {
                CheckOption(option);
            }
        }
    }

    /// <summary>
    /// The copy starts in Creating status with no delegates attached; it shares the same
    /// ScheduleEntry reference, and its option array is overwritten after the constructor's
    /// pre-check.
    /// </summary>
    public ContractState CreateDraftCopy()
    {
        var ret = new ContractState(OrderState, ProviderState);
        ret.DepartureDay = DepartureDay;
        ret.Schedule = Schedule;
        for (int i = 0; i < options.Length; i++)
        {
            ret.options[i] = options[i];
        }
        ret.contractToReplace = this;
        return ret;
    }

    public ContractState GetContractToReplace()
    {
        return contractToReplace;
    }

    public RouteType GetRouteType()
    {
        bool lastMile = IsOptionChecked(ContractOption.IncludingLastMile);
        return Provider.GetRouteType(lastMile);
    }

    public Location GetContractDestination()
    {
        // Without the last mile, a provider with an intermediate node delivers only that far;
        // otherwise the contract runs to the provider's final destination.
        if (!IsOptionChecked(ContractOption.IncludingLastMile) && Provider.nodeIntermediateEnum != Location.None)
        {
            return Provider.nodeIntermediateEnum;
        }
        else
        {
            return Provider.nodeDestinationEnum;
        }
    }

    public void SetDepartureDay(Weekday departureDay)
    {
        DepartureDay = departureDay;

        if (onContractScheduleChange != null)
        {
            onContractScheduleChange(this, DepartureDay, Schedule);
        }
    }

    public int GetDaysUnderway(bool considerLastMile)
    {
        if (Schedule == null)
        { 
            return 0;
        }
		// Example: a schedule showing 3 days plus a last-mile leg showing 1 day returns 4, but
		// only when considerLastMile is true and the option is checked.
		int days = Schedule.daysUnderwayToShow;
        if (considerLastMile && IsOptionChecked(ContractOption.IncludingLastMile))
        {
            days += Provider.daysUnderwayLastMileToShow;
        }

        return days;
    }

    public void SetDaysUnderway(int daysScheduled)
    {
        // Takes the first arrival entry whose displayed day count matches; if none matches, the
        // schedule stays as it was and no event fires.
        var arrivalDays = Provider.GetArrivalDays();
        foreach (ScheduleEntry arrivalDay in arrivalDays)
        {
            if (arrivalDay.daysUnderwayToShow == daysScheduled)
            {
                SetSchedule(arrivalDay);
                break;
            }
        }
    }

    public void SetSchedule(ScheduleEntry schedule)
    {
        Schedule = schedule;

        if (onContractScheduleChange != null)
        {
            onContractScheduleChange(this, DepartureDay, Schedule);
        }
    }

    public bool IsOptionChecked(ContractOption option)
    {
        return options[(int)option];
    }

    public void CheckOption(ContractOption option)
    {
        // The option must be available and not already set, so the change event fires only on a
        // real change.
        if (Provider.IsOptionAvailable(option) && !IsOptionChecked(option))
        {
            options[(int)option] = true;

            if (onContractOptionChange != null)
            {
                onContractOptionChange(this, option, true);
            }
        }
    }

    public void UnCheckOption(ContractOption option)
    {
        // Options the provider includes can never be cleared; only optional ones that are
        // currently checked are switched off.
        if (!Provider.IsOptionIncluded(option) && IsOptionChecked(option))
        {
            options[(int)option] = false;

            if (onContractOptionChange != null)
            {
                onContractOptionChange(this, option, false);
            }
        }
    }

    public void SetOptionChecked(ContractOption option, bool bNewChecked)
    {
        if (bNewChecked)
            CheckOption(option);
        else
            UnCheckOption(option);

    }

    public void ToggleOptionChecked(ContractOption option)
    {
        if (IsOptionChecked(option))
        {
            UnCheckOption(option);
        }
        else
        {
            CheckOption(option);
        }
    }

    public void ConfirmContract()
    {
        // The status changes before the listeners are called, so they already see Active.
        ContractStatus oldStatus = Status;
        Status = ContractStatus.Active;

        if (onContractStatusChange != null)
        {
            onContractStatusChange(this, oldStatus, Status);
        }

        if(onContractConfirmed != null)
        {
            onContractConfirmed(this);   
        }

        // Stopping the old contract fires its onContractStopped, which OrderState.RegisterContract
        // hooked to remove it from the order's contract set before this one is registered.
        if (contractToReplace != null)
        {
            contractToReplace.StopContract();
            contractToReplace = null;
        }
        
        OrderState.RegisterContract(this);
        LoggedEvents.Get().AddEvent(new PlayerAction_ContractConfirmed(this));

        GameEvents.Get().onContractConfirmed(this);
    }

    /// <summary>
    /// Unlike the other transitions, this one neither logs a player action nor raises a global
    /// event, and it leaves the order state untouched.
    /// </summary>
    public void AbortContract()
    {
        ContractStatus oldStatus = Status;
        Status = ContractStatus.Aborted;

        if (onContractStatusChange != null)
        {
            onContractStatusChange(this, oldStatus, Status);
        }

        if (onContractAborted != null)
        {
            onContractAborted(this);   
        }
    }

    public void StopContract()
    {
        ContractStatus oldStatus = Status;
        Status = ContractStatus.Stopped;

        if (onContractStatusChange != null)
        {
            onContractStatusChange(this, oldStatus, Status);
        }

        if (onContractStopped != null)
        {
            onContractStopped(this);
        }


        LoggedEvents.Get().AddEvent(new PlayerAction_ContractStopped(this));

        GameEvents.Get().onContractStopped(this);
    }

    public void PauseContract()
    {
        ContractStatus oldStatus = Status;
        Status = ContractStatus.Paused;

        if (onContractStatusChange != null)
        {
            onContractStatusChange(this, oldStatus, Status);
        }

        if (onContractPaused != null)
        {
            onContractPaused(this);
        }

        LoggedEvents.Get().AddEvent(new PlayerAction_ContractPaused(this));
        GameEvents.Get().onContractPaused(this);
    }

    public void ResumeContract()
    {
        ContractStatus oldStatus = Status;
        Status = ContractStatus.Active;

        if (onContractStatusChange != null)
        {
            onContractStatusChange(this, oldStatus, Status);
        }

        if (onContractResumed != null)
        {
            onContractResumed(this);
        }


        LoggedEvents.Get().AddEvent(new PlayerAction_ContractResumed(this));
        GameEvents.Get().onContractResumed(this);
    }
    
    public int GetWeeklyCost()
    {
        return Order.weeklyTEU * GetWeeklyCostPerTEU();
    }

    public int GetWeeklyCostPerTEU()
    {
        // Requires a schedule. Example: base 100 with checked last mile at 20 and insurance at 10
        // gives 130 per TEU, and GetWeeklyCost with 5 weekly TEU gives 650.
        int perTEU = Schedule.baseCost;
        for (int i = 0; i < (int)ContractOption.Total; ++i)
        {
            ContractOption option = (ContractOption)i;
            // Trucking is left out even when checked, so its cost never enters this total.
            if (option == ContractOption.TruckingInCaseOfHindrance) {
                // this one gets handled differently, as it only applies after triggering disruption management (always pay after disruption management)
                continue;
            }

            if (IsOptionChecked(option))
            {
                perTEU += Provider.GetOptionCostPerTEU(option);
            }
        }

        return perTEU;
    }

    public int GetPredictedWeeklyEmissions()
    {
        return Order.weeklyTEU * GetPredictedEmissionsPerTEU();
    }

    public int GetPredictedEmissionsPerTEU()
    {
        // Returns 0 until the order, provider and schedule are all set.
        if (Order == null || Provider == null || Schedule == null)
        {
            return 0;
        }

	    // The route is always built with the last-mile leg, so edges can contain a second leg even
	    // when the last mile is not chosen; that leg is filtered below.
	    RouteType route = Provider.GetRouteType(true);
        var edges = new System.Collections.Generic.List<RouteEdge>();
        RouteConversion.RouteToEdges(route, edges);

        int emission = 0;

        // the first leg of the route is going to show the modality that's shown on the left side
        // i.e. the one we're going to select
        if (edges.Count >= 1)
        {
            // With zero simulation options the loop below does not run and the weight sum stays 0,
            // so the first leg adds nothing.
            if (Schedule.simulationOptions.Count == 1)
            {
                // if only one modality exists, show that
                emission += Provider.GetCO2Usage(edges[0], Schedule.simulationOptions[0].modalityEnum);
            }
            else
            {
                // if more than one modality exist, do a weighted average
                float emissionSum = 0.0f;
                float weightSum = 0.0f;
                // Example: CO2 10 with weight 1 and CO2 30 with weight 3 gives (10 + 90) / 4 = 25.
                foreach(ScheduleModality option in Schedule.simulationOptions)
                {
                    emissionSum += Provider.GetCO2Usage(edges[0], option.modalityEnum) * option.weight;
                    weightSum += option.weight;
                }

                if (weightSum > 0)
                {
                    emission += Mathf.RoundToInt(emissionSum / weightSum);
                }
            }
        }

        // the second leg of the route is always going to be truck
        bool bIncludesLastMile = Provider.IsOptionIncluded(ContractOption.IncludingLastMile) || Provider.IsOptionPurchasable(ContractOption.IncludingLastMile) && IsOptionChecked(ContractOption.IncludingLastMile);
        // The last mile counts when the provider includes it, or when it is purchasable and
        // checked (&& binds tighter than ||); that leg is always charged as truck.
        if (edges.Count >= 2 & bIncludesLastMile)
        {
            emission += Provider.GetCO2Usage(edges[1], Modality.Truck);
        }

        return emission;
    }

    public override string ToString()
    {
        // When Schedule is null, the null-conditional leaves the days field empty.
        return string.Format("Contract - Provider: {0}, Order: {1} x {2}, Status: {3}, Schedule: {4}, {5} days",
            Provider.name, Order.productTypeEnum, Order.weeklyTEU, Status, DepartureDay, Schedule?.daysUnderwayToShow);
    }
}
