/*
 * Unity component that serves as the central registry of runtime state. It holds provider, order
 * and incident states keyed by their definition objects, plus sets of shipments, status updates
 * and CEO messages. Other code registers objects here and reads them through lookup methods or
 * getters that return new copies of the collections, so changing a returned set leaves the
 * registry untouched. GetRoundStats combines shipments, the contracts reached through them and a
 * GameScoring's per-product scores into a RoundStats. RequestUpdateFromProvider marks a provider's
 * status updates for a contract as retrieved at the current game date, then announces and logs
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameState : MonoBehaviour
{
    private readonly Dictionary<Provider, ProviderState> providerStates = new Dictionary<Provider, ProviderState>();
    private readonly Dictionary<Incident, IncidentState> incidentStates = new Dictionary<Incident, IncidentState>();
    private readonly Dictionary<Order, OrderState> orderStates = new Dictionary<Order, OrderState>();
    private readonly HashSet<CEOMessageState> ceoMessageStates = new HashSet<CEOMessageState>();

    private readonly HashSet<Shipment> shipments = new HashSet<Shipment>();
    private readonly HashSet<StatusUpdate> statusUpdates = new HashSet<StatusUpdate>();
    /// <summary>
    /// Kept apart from statusUpdates: UnregisterStatusUpdate does not remove entries here, so an
    /// update stays marked as started after it is unregistered.
    /// </summary>
    private readonly HashSet<StatusUpdate> startedStatusUpdates = new HashSet<StatusUpdate>();

    #region Stats
    /// <summary>
    /// Expects stats.productStats and scoring.scoreByProduct to hold an entry for every
    /// ProductType, including None for the general workload.
    /// </summary>
    public RoundStats GetRoundStats(GameScoring scoring)
    {
        RoundStats stats = new RoundStats();

        // calculate order stats or each product
        foreach(OrderState orderState in orderStates.Values)
        {
            ProductType product = orderState.Order.productTypeEnum;

            // count amount of orders per product and it's total TEU requested
            stats.productStats[product].totalOrders++;
            // Counts every registered order, whatever its status.
            stats.productStats[product].totalTEU += orderState.Order.TotalTEU;
        }

        // get every contract we've made (even those from the past, so we get some stats for orders where we stopped the contract prematurely)

        HashSet<ContractState> allContracts = new HashSet<ContractState>();

        // Contracts are gathered through shipments, so stopped or replaced contracts count too,
        // but only if they are linked to at least one shipment; the set counts a contract shared
        // by several shipments only once.
        foreach(Shipment shipment in shipments)
        {
            foreach(ContractState cs in shipment.AllContracts)
            {
                allContracts.Add(cs);
            }
        }

        foreach (Shipment shipment in shipments)
        {
            // get data from the related order
            ProductType product = shipment.Order.productTypeEnum;

            // amount of times, we've pressed the button
            if (shipment.IsTruckingTriggered)
                stats.productStats[product].truckingTriggered++;

            if (shipment.HasEverTriggeredInsurance)
                stats.productStats[product].insuranceTriggered++;
        }

        // get data from the contracts
        // ===========================
        foreach(ContractState contractState in allContracts)
        {
            ProductType product = contractState.Order.productTypeEnum;

            // how often has a provider been used?
            stats.productStats[product].IncrementProviderUsedCount(contractState.Provider, 1);

            // how many clicked certain options for this contract?
            if (contractState.IsOptionChecked(ContractOption.IncludingLastMile))
                stats.productStats[product].lastMileChosen++;

            if (contractState.IsOptionChecked(ContractOption.InsuranceAgainstLateArrival))
                stats.productStats[product].insuranceChosen++;

            if (contractState.IsOptionChecked(ContractOption.TruckingInCaseOfHindrance))
                stats.productStats[product].truckingChosen++;

            // Track-and-trace is read from the provider's communication level rather than from a
            // contract option.
            if (contractState.Provider.communicationLevelEnum == CommunicationLevel.TrackAndTrace)
                stats.productStats[product].trackTraceChosen++;

        }

        // calculate information about ontime/late/undelivered stuff (percent)
        // ===================================================================
        foreach (ProductType product in System.Enum.GetValues(typeof(ProductType)))
        {
            // A completed shipment that is not too late counts as on time, a completed late one as
            // late, and any shipment not yet completed, including one still underway, as missing.
            int temNumOnTime = 0;
            int temNumLate = 0;
            int temNumMissing = 0;

            int teuNumOnTime = 0;
            int teuNumLate = 0;
            int teuNumMissing = 0;

            foreach(Shipment shipment in shipments)
            {
                if (shipment.Order.productTypeEnum == product)
                {
                    if (shipment.IsCompleted)
                    { 

                        if (!shipment.IsTooLate)
                        {
                            temNumOnTime++;
                            teuNumOnTime += shipment.NumTEU;
                        }
                        else
                        {
                            temNumLate++;
                            teuNumLate += shipment.NumTEU;
                        }
                    }
                    else
                    {
                        temNumMissing++;
                        teuNumMissing += shipment.NumTEU;
                    }
                }
            }

            // Products with no shipments keep their default values, which also avoids dividing by
            // zero. Example: 3 on time, 1 late and 1 missing gives 0.6.
            if(temNumOnTime + temNumLate + temNumMissing > 0)
            {
                stats.productStats[product].percentageShipmentsOnTime = (float)temNumOnTime / (float)(temNumOnTime + temNumLate + temNumMissing);
                stats.productStats[product].shipmentsOnTime = temNumOnTime;
                stats.productStats[product].shipmentsLate = temNumLate;
                stats.productStats[product].shipmentsMissing = temNumMissing;
            }

            if (teuNumOnTime + teuNumLate + teuNumMissing > 0)
            {
                stats.productStats[product].percentageTEUOnTime = (float)teuNumOnTime / (float)(teuNumOnTime + teuNumLate + teuNumMissing);
                stats.productStats[product].teuOnTime = teuNumOnTime;
                stats.productStats[product].teuLate = teuNumLate;
                stats.productStats[product].teuMissing = teuNumMissing;
            }

            // calculate costs, co2 and workload measures

            int scoreCost = scoring.scoreByProduct[product].cost;
            int scoreCo2 = scoring.scoreByProduct[product].CO2;
            // Only delivered TEU divide the totals, clamped to at least 1. Example: a cost of 1200
            // with 10 on-time and 2 late TEU gives 100 per TEU, and with no deliveries the full
            // cost is used.
            float teu = Mathf.Max(1, teuNumOnTime + teuNumLate);
            float scoreWorkload = Mathf.Round(scoring.scoreByProduct[product].workload);

            stats.productStats[product].costs = scoreCost;
            stats.productStats[product].costsPerTEU = scoreCost / teu;
            stats.productStats[product].emissions = scoreCo2;
            stats.productStats[product].emissionsPerTEU = scoreCo2 / teu;
            stats.productStats[product].deskTime = scoreWorkload;
        }

        // General workload comes from the None entry, which is not tied to any product.
        stats.generalWorkload = scoring.scoreByProduct[ProductType.None].workload;
        
        // final call
        stats.CalculateTotal();

        return stats;
    }
    #endregion

    #region ProviderState
    public void RegisterProvider(ProviderState providerState)
    {
        // Dictionary.Add throws if the same provider is registered twice.
        providerStates.Add(providerState.Provider, providerState);
    }

    public ProviderState GetProviderByIndex(int index)
    {
        // Index order follows the dictionary's enumeration order, and the list is rebuilt on each
        // call; an out-of-range index returns null.
        var candidates = new List<ProviderState>(providerStates.Values);
        if (index >= 0 && index < candidates.Count)
        {
            return candidates[index];
        }

        return null;
    }

    public ProviderState GetProviderBySubstring(string substring)
    {
        foreach (var state in providerStates.Values)
        {
            // Case-insensitive substring match that returns the first hit in enumeration order, so
            // a short substring can match several providers.
            if (state.Provider.name.ToLower().Contains(substring.ToLower()))
            {
                return state;
            }
        }

        return null;
    }

	public ProviderState GetProviderByID(string providerID)
    {
        foreach (var state in providerStates.Values)
        {
            // Unlike the substring search, this needs an exact, case-sensitive match on the
            // provider's name.
            if (state.Provider.name.Equals(providerID))
            {
                return state;
            }
        }

        return null;
    }

    public ProviderState GetProviderStateByProvider(Provider provider)
    {
        // The dictionary indexer throws KeyNotFoundException for a provider that was never
        // registered, instead of returning null.
        return providerStates[provider] as ProviderState;
    }
    #endregion

    #region OrderState
    public void RegisterOrder(OrderState orderState)
    {
        orderStates.Add(orderState.Order, orderState);
    }

    public void UnregisterOrder(OrderState orderState)
    {
    }

    public OrderState GetOrderByIndex(int index)
    {
        var candidates = new List<OrderState>(orderStates.Values);
        if (index >= 0 && index < candidates.Count)
        {
            return candidates[index];
        }

        return null;
    }

    public OrderState GetOrderStateByOrder(Order order)
    {
        // Throws KeyNotFoundException for an unregistered order.
        return orderStates[order] as OrderState;
    }
    #endregion

    #region IncidentState
    public void RegisterIncident(IncidentState incidentState)
    {
        incidentStates.Add(incidentState.Incident, incidentState);
    }

    public void UnregisterIncident(IncidentState incidentState)
    {
    }

	public IncidentState GetIncidentByID(string incidentID)
    {
        foreach (var state in incidentStates.Values)
        {
            // Returns the first incident state whose ID matches exactly, or null.
            if (state.Incident.ID.Equals(incidentID))
            {
                return state;
            }
        }

        return null;
    }
    #endregion
    
    #region Shipments
    public void RegisterShipment(Shipment shipment)
    {
        shipments.Add(shipment);
    }

    public void UnregisterShipment(Shipment shipment)
    {
    }
    #endregion
    
    #region StatusUpdates
    public void RegisterStatusUpdate(StatusUpdate update)
    {
        statusUpdates.Add(update);
    }

    public void UnregisterStatusUpdate(StatusUpdate update)
    {
        statusUpdates.Remove(update);
    }

    public void MarkStatusUpdateStarted(StatusUpdate update)
    {
        startedStatusUpdates.Add(update);
    }

    public bool HasStatusUpdateStarted(StatusUpdate update)
    {
        return startedStatusUpdates.Contains(update);
    }

    public StatusUpdate GetUpdateFromProviderForIncident(ProviderState providerState, Incident incident)
    {
        foreach (StatusUpdate update in statusUpdates)
        {
            // Returns the first update matching both the provider and the incident; the order of
            // the HashSet is unspecified, so with several matches any one may come back.
            if (update.Provider.Equals(providerState.Provider) && update.Incident == incident)
            {
                return update;
            }
        }

        return null;
    }

    /// <summary>
    /// Marks every update for the contract that has not been retrieved yet as retrieved at the
    /// current game date, announces it and logs it as new. If none was new, the previously
    /// retrieved one is announced again and logged as not new; if the provider has no updates for
    /// the contract, a null entry is logged.
    /// </summary>
    public bool RequestUpdateFromProvider(ContractState contractState, ProviderState providerState)
    {
        Date now = GameClock.Get().Date;
        List<StatusUpdateState> updateStates = providerState.GetStatusUpdatesForContract(contractState);

        bool newUpdateReceived = false;
        StatusUpdateState existingInfo = null;

        foreach (StatusUpdateState info in updateStates)
        {
            if (!info.IsRetrieved())
            {
                info.MarkAsRetrieved(now.week, now.day);

                if (GameEvents.Get().onStatusUpdateAvailable != null)
                    GameEvents.Get().onStatusUpdateAvailable.Invoke(info);

                newUpdateReceived = true;

                LoggedEvents.Get().AddEvent(new PlayerAction_StatusUpdateRequested(providerState.Provider, contractState.OrderState, contractState, info, true));
            }
            else
            {
                // Overwritten on each pass, so it keeps the last retrieved update in list order.
                existingInfo = info;
            }
        }

        // if we couldn't find a new one, return the alreadyReceived one
        if (!newUpdateReceived)
        {
            if(existingInfo != null)
            {
                if (GameEvents.Get().onStatusUpdateAvailable != null)
                    GameEvents.Get().onStatusUpdateAvailable.Invoke(existingInfo);

                LoggedEvents.Get().AddEvent(new PlayerAction_StatusUpdateRequested(providerState.Provider, contractState.OrderState, contractState, existingInfo, false));
                
            }
            else
            {
                LoggedEvents.Get().AddEvent(new PlayerAction_StatusUpdateRequested(providerState.Provider, contractState.OrderState, contractState, null, false));
            }
        }

        // True whenever the provider has any update for the contract, whether or not it was new.
        return updateStates.Count > 0;
    }
    #endregion

    #region CEOMessages
    public void RegisterCEOMessage(CEOMessageState ceoMessageState)
    {
        ceoMessageStates.Add(ceoMessageState);
    }
    #endregion

    #region Queries
    public HashSet<IncidentState> FindIncidentAffectingProviderAndRoute(Provider provider, Location departureNode, Location destinationNode)
    {
        HashSet<IncidentState> incidents = new HashSet<IncidentState>();

        foreach (IncidentState incidentState in GetIncidentStates())
        {
            // Pending and ended incidents are skipped; every active match is returned.
            if (incidentState.Status == IncidentStatus.Active && incidentState.Incident.AffectsProviderAndRoute(provider, departureNode, destinationNode))
            {
                incidents.Add(incidentState);
            }
        }

        return incidents;
    }

    public IncidentState FindIncidentAffectingProviderRouteAndModality(Provider provider, Location departureNode, Location destinationNode, Modality modality)
    {
        // Returns only the first active match in set order.
        foreach (IncidentState incidentState in GetIncidentStates())
        {
            if (incidentState.Status == IncidentStatus.Active && incidentState.Incident.AffectsProviderRouteAndModality(provider, departureNode, destinationNode, modality))
            {
                return incidentState;
            }
        }

        return null;
    }
    #endregion
    
    #region getters
    public HashSet<Provider> GetProviders()
    {
        return new HashSet<Provider>(providerStates.Keys);
    }
    public HashSet<ProviderState> GetProviderStates()
    {
        return new HashSet<ProviderState>(providerStates.Values);
    }

    public HashSet<Order> GetOrders()
    {
        return new HashSet<Order>(orderStates.Keys);
    }

    public HashSet<OrderState> GetOrderStates()
    {
        return new HashSet<OrderState>(orderStates.Values);
    }

    public HashSet<Incident> GetIncidents()
    {
        return new HashSet<Incident>(incidentStates.Keys);
    }

    public HashSet<IncidentState> GetIncidentStates()
    {
        return new HashSet<IncidentState>(incidentStates.Values);
    }

    public HashSet<Shipment> GetShipments()
    {
        return new HashSet<Shipment>(shipments);
    }

    public HashSet<StatusUpdate> GetStatusUpdates()
    {
        return new HashSet<StatusUpdate>(statusUpdates);
    }

    public HashSet<ContractState> GetContracts()
    {
        HashSet<ContractState> contractStates = new HashSet<ContractState>();

        // Reads each order's current contract set, which holds contracts that were confirmed and
        // not since stopped (paused ones included); GetRoundStats instead reaches stopped
        // contracts through shipments.
        foreach (OrderState orderState in orderStates.Values)
        {
            foreach (ContractState contract in orderState.GetContracts())
            {
                contractStates.Add(contract);
            }
        }

        return contractStates;
    }


    public HashSet<CEOMessageState> GetCEOMessages()
    {
        return new HashSet<CEOMessageState>(ceoMessageStates);
    }
    #endregion
}
