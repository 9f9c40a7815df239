/*
 * Holds the runtime state of one order: its lifecycle status, TEU counters with change delegates,
 * a running reliability average, and its contracts and shipments. AcceptsNewContract and
 * IsRouteFulfilled decide whether another contract may join the order's route. The route can be
 * covered by a single contract from the port to the destination, or by two contracts that meet:
 * one departing the port and one continuing from where the first ends. A contract is added when
 * confirmed and removed through its onContractStopped delegate when stopped.
 */
using System.Collections.Generic;

public class OrderState
{
	public Order Order { get; private set; }
	public OrderStatus Status { get; private set; }

	public int ArrivedTEU {get; private set; }
	public int LateTEU {get; private set; }
	public int ExpectedTEU {get; private set; }

	public float Reliability {get; private set; }
	private List<float> ReliabilityHistory = new List<float>();

    private HashSet<ContractState> contracts = new HashSet<ContractState>();
    private HashSet<Shipment> shipments = new HashSet<Shipment>();
    public int NextWithinOrderShipmentID;

    public GameEvents.OrderArrivedTEUChange onArrivedTEUChanged = null;
    public GameEvents.OrderExpectedTEUChange onExpectedTEUChanged = null;
    public GameEvents.OrderLateTEUChange onLateTEUChanged = null;
    public GameEvents.OrderReliabilityChange onReliabilityChanged = null;

    public GameEvents.ContractConfirmed onContractConfirmed = null;
    public GameEvents.ShipmentStarted onShipmentStarted = null;

    public OrderState(Order order)
	{
		Order = order;
		Status = OrderStatus.Unannounced;
	}

	public void MarkOrderAnnounced()
	{
		Status = OrderStatus.Announced;
	}

	public void MarkOrderActive()
	{
		Status = OrderStatus.Active;
	}

	public void MarkOrderTooLate()
	{
		Status = OrderStatus.TooLate;
	}

	public void MarkOrderCompleted()
	{
		Status = OrderStatus.Completed;
	}

    /// <summary>
    /// Only active contracts count, and an optional one is left out. Zero active contracts means
    /// not fulfilled, and two are taken as a complete pair.
    /// </summary>
    public bool IsRouteFulfilled(ContractState excludedContract = null)
    {
        List<ContractState> activeContracts = new List<ContractState>(contracts);
        activeContracts.RemoveAll(state => (state.Status != ContractStatus.Active));
        if (excludedContract != null)
        {
            activeContracts.Remove(excludedContract);
        }

        if (activeContracts.Count == 0)
        {
            return false;
        }

        if (activeContracts.Count == 2)
        {
            return true;
        }

        ContractState first = activeContracts[0];
        Location departure = first.Provider.nodeDepartureEnum;
        Location destination = first.Provider.nodeDestinationEnum;
        Location intermediate = first.Provider.nodeIntermediateEnum;
        bool isLastMile = first.IsOptionChecked(ContractOption.IncludingLastMile);

        // A single contract covers the order when it runs from Port to Desti and either has no
        // intermediate stop or includes the last mile.
        return (departure == Location.Port && destination == Location.Desti &&
               (intermediate == Location.None || isLastMile));
    }

	public AcceptContractResult AcceptsNewContract(ContractState newContract)
	{
        List<ContractState> activeContracts = new List<ContractState>(contracts);
        activeContracts.RemoveAll(state => (state.Status != ContractStatus.Active));
        // NOTE: Suppose we are replacing a contract with another one, both relate to the same order state
        // In this case, we have to make sure that overlaps of these two contracts are not falsely flagges as 'RouteOverlap'
        ContractState oldContract = newContract.GetContractToReplace();
        // Leaving out the contract being replaced lets an edited copy overlap its original without
        // being rejected.
        if (oldContract != null)
        {
            activeContracts.Remove(oldContract);
        }

        if (activeContracts.Count == 0)
        {
            return AcceptContractResult.Accepted;
        }

        // Check if the route is already fulfilled;
        if (IsRouteFulfilled(oldContract))
        {
            return AcceptContractResult.RouteOverlap;
        }

        ContractState scope = activeContracts[0];

        // Both have a firm. Deny.
        if (scope.Provider.nodeDepartureEnum != Location.Port && newContract.Provider.nodeDepartureEnum != Location.Port)
        {
            return AcceptContractResult.RouteDisconnect;
        }
        // Neither have a firm. Deny.
        if (scope.Provider.nodeDepartureEnum == Location.Port && newContract.Provider.nodeDepartureEnum == Location.Port)
        {
            return AcceptContractResult.RouteOverlap;
        }

        // A contract with the last mile already reaches the final destination, so a second one
        // would overlap it.
        if (scope.IsOptionChecked(ContractOption.IncludingLastMile) || newContract.IsOptionChecked(ContractOption.IncludingLastMile))
        {
            return AcceptContractResult.RouteOverlap;
        }

        // The port-departing contract (firmContract) ends at its intermediate node if it has one.
        // Example: a Port-to-X contract is accepted alongside one that departs X, and any other
        // departure node gives RouteDisconnect.
        ContractState firmContract = (scope.Provider.nodeDepartureEnum == Location.Port) ? scope : newContract;
        ContractState consContract = (scope.Provider.nodeDepartureEnum == Location.Port) ? newContract : scope;
        Location firmDest = (firmContract.Provider.nodeIntermediateEnum != Location.None) 
            ? firmContract.Provider.nodeIntermediateEnum : firmContract.Provider.nodeDestinationEnum;
        // FIrm contract extends into project 'active' protion. Two contracts are compatible. Allow.
        if (consContract.Provider.nodeDepartureEnum == firmDest)
        {
            return AcceptContractResult.Accepted;
        }

        return AcceptContractResult.RouteDisconnect;
	}

    public void AddArrivedTEU(int numTEU)
    {
        int old = ArrivedTEU;
        ArrivedTEU += numTEU;
        if (onArrivedTEUChanged != null)
        {
            onArrivedTEUChanged(this, old, ArrivedTEU);
        }
    }

    public void AddLateTEU(int numTEU)
    {
        int old = LateTEU;
        LateTEU += numTEU;
        if (onLateTEUChanged != null)
        {
            onLateTEUChanged(this, old, LateTEU);
        }
    }

    public void AddExpectedTEU(int numTEU)
    {
        int old = ExpectedTEU;
        ExpectedTEU += numTEU;
        if (onExpectedTEUChanged != null)
        {
            onExpectedTEUChanged(this, old, ExpectedTEU);
        }
    }

    public void UpdateReliability()
    {
        // With no expected TEU, reliability is 1.0 and nothing is added to the history.
        if (ExpectedTEU == 0)
        {
            SetReliability(1.0f);
        }
        else
        {
            // Uses the cumulative counters. Example: history [0.5] and now 9 arrived of 10
            // expected appends 0.9, giving an average of 0.7.
            float rel = (float)ArrivedTEU / (float)ExpectedTEU;
            ReliabilityHistory.Add(rel);
            float avgRel = ListExtension.Average(ReliabilityHistory, a => a);
            SetReliability(avgRel);
        }
    }

    public void SetReliability(float newReliability)
    {
        float old = Reliability;
        Reliability = newReliability;

        if (onReliabilityChanged != null)
        {
            onReliabilityChanged(this, old, newReliability);
        }
    }

    public void RegisterContract(ContractState contract)
    {
        contracts.Add(contract);

        if(onContractConfirmed != null)
        {
            onContractConfirmed(contract);
        }

        // Hooks removal so that stopping the contract drops it from this order's set.
        contract.onContractStopped += UnregisterContract;
    }

    private void UnregisterContract(ContractState contract)
    {
        contracts.Remove(contract);
    }

    public HashSet<ContractState> GetContracts()
    {
        return new HashSet<ContractState>(contracts);
    }

    public void RegisterShipment(Shipment shipment)
    {
        shipments.Add(shipment);

        if (onShipmentStarted != null)
        {
            onShipmentStarted(shipment);
        }
        shipment.onShipmentCompleted += UnregisterShipment;
    }

    private void UnregisterShipment(Shipment shipment)
    {

    }

    public HashSet<Shipment> GetShipments()
    {
        return new HashSet<Shipment>(shipments);
    }

    public List<float> GetReliabilityHistory()
    {
        return new List<float>(ReliabilityHistory);
    }

    public override string ToString()
    {
        // D3 zero-pads the counters to three digits, e.g. 7 becomes "007".
        return string.Format("{0}, Status: {1, 10}, ArrivedTEU: {2}, ExpectedTEU: {3}, Reliability: {4}",
            Order, Status, ArrivedTEU.ToString("D3"), ExpectedTEU.ToString("D3"), Reliability);
    }
}
