using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

[System.Serializable]
public class Provider
{
    public string name;
    public string shortName;
    public string ID;

    /// <summary>
    /// A value of -1 marks the option as not offered; 0 means included in the base price; a
    /// positive value is the per-TEU purchase price.
    /// </summary>
    public int costLastMile = -1;
    public int costTruckingInCaseOfHindrance = -1;
    public int costInsuranceAgainstLateDelivery = -1;

    public string iconID;

    public ProviderDepartureDays departureDays = new ProviderDepartureDays();

    public string route;

    public int communicationLevel;

    public int daysUnderwayLastMileToShow;

    public List<EdgeCO2Spec> routeCO2;

    public List<ScheduleEntry> arrivalSchedule = new List<ScheduleEntry>();

    public int reviewStars;
    public string reviewText;

    public string motto;

    public string insuranceMessageTitle = "";
    public string insuranceMessageBody = "";

    public int weekActivate;

    /// <summary>
    /// Filled by Preprocess from departureDays, so it stays empty until Preprocess has run.
    /// </summary>
    [NonSerialized]
    public List<Weekday> departureDaysList = new List<Weekday>();

    /// <summary>
    /// Indexed by the integer value of ContractOption; the array holds three slots, so
    /// ContractOption values must stay within 0 to 2.
    /// </summary>
    private int[] optionCosts = new int[3];

    // Enums instead of strings
    [NonSerialized]
    public RouteType routeEnum;
    [NonSerialized]
    public ProviderIcon iconIDEnum;
    [NonSerialized]
    public Location nodeDepartureEnum = Location.None;
    [NonSerialized]
    public Location nodeIntermediateEnum = Location.None;
    [NonSerialized]
    public Location nodeDestinationEnum = Location.None;
    [NonSerialized]
    public CommunicationLevel communicationLevelEnum;

    /// <summary>
    /// Must run once after deserialization and before any CO2, cost, option or route query, since
    /// those read the derived enum fields and optionCosts filled here. Running it twice appends the
    /// departure days a second time.
    /// </summary>
    public void Preprocess()
    {
        // Throws if routeCO2 was absent from the JSON, because that list has no default instance.
        foreach (var edge in routeCO2)
        {
            edge.Preprocess();
        }
        foreach (var entry in arrivalSchedule)
        {
            entry.Preprocess();
        }

        // Order is Monday through Sunday, so index i maps to (Weekday)i; this assumes Weekday
        // starts at Monday with value 0.
        bool[] departureDays = new bool[] { this.departureDays.monday, this.departureDays.tuesday, this.departureDays.wednesday, this.departureDays.thursday, this.departureDays.friday, this.departureDays.saturday, this.departureDays.sunday };
        for (int i = 0; i < departureDays.Length; ++i)
        {
            if (departureDays[i])
            {
                departureDaysList.Add((Weekday)i);
            }
        }


        // A name that does not parse leaves the enum fields at their defaults, and later steps in
        // this block are skipped with an error logged; the option costs below are still set.
        try
        {
            iconIDEnum = (ProviderIcon)Enum.Parse(typeof(ProviderIcon), this.iconID);
            routeEnum = (RouteType)Enum.Parse(typeof(RouteType), this.route);
            // Which locations this route links
            List<Location> locs = new List<Location>();
            RouteConversion.RouteToLocations(this.routeEnum, locs);
            nodeDepartureEnum = locs[0];
            // Only a route of three or more locations has an intermediate node; for example Port,
            // North, Desti gives North, while a two-location route gives None.
            nodeIntermediateEnum = locs.Count >= 3 ? locs[1] : Location.None;
            nodeDestinationEnum = ListExtension.last(locs);
            communicationLevelEnum = (CommunicationLevel)this.communicationLevel;
        } catch (ArgumentException e)
        {
            UnityEngine.Debug.LogError("Provider " + this.name + " has an icon or route that could not be read: " + e.Message);
        }

        SetOptionCost(ContractOption.IncludingLastMile, this.costLastMile);
        SetOptionCost(ContractOption.TruckingInCaseOfHindrance, costTruckingInCaseOfHindrance);
        SetOptionCost(ContractOption.InsuranceAgainstLateArrival, costInsuranceAgainstLateDelivery);
    }

    /// <summary>
    /// Equality and hashing use only the name, so two providers with the same name count as the
    /// same key in sets and dictionaries.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == this)
            return true;

        return obj is Provider ? ((Provider)(obj)).name.Equals(this.name) : false;
    }

    public override int GetHashCode()
    {
        return this.name.GetHashCode();
    }

    public void SetName(string name)
    {
        this.name = name;
    }

    /// <summary>
    /// Gets the minimum required usage of CO2.
    /// </summary>
    /// <returns>Minimum amount of CO2.</returns>
    public int GetMinimumCO2Usage(out bool isExactCO2)
    {
        // An empty list counts as an exact zero.
        if (routeCO2.Count == 0)
        {
            isExactCO2 = true;
            return 0;
        }
        // If no entry matches the relevant edge, minCO2 stays at Int32.MaxValue and that value is
        // returned.
        int minCO2 = Int32.MaxValue;
        int maxCO2 = Int32.MinValue;

        if (this.nodeIntermediateEnum == Location.None)
        {
            // Straight route, no intermediate connection. Use the direct edge.
            RouteEdge directEdge = RouteConversion.LocationsToEdge(this.nodeDepartureEnum, this.nodeDestinationEnum);
            foreach (var co2 in routeCO2)
            {
                if (co2.edgeEnum == directEdge)
                {
                    minCO2 = Mathf.Min(minCO2, co2.CO2);
                    maxCO2 = Mathf.Max(maxCO2, co2.CO2);
                }
            }
        } else
        {
            // Route is split over two edges

            RouteEdge firstEdge = RouteConversion.LocationsToEdge(this.nodeDepartureEnum, this.nodeIntermediateEnum);
            RouteEdge secondEdge = RouteConversion.LocationsToEdge(this.nodeIntermediateEnum, this.nodeDestinationEnum);

            foreach (var firstEdgeCO2 in routeCO2)
            {
                if (firstEdgeCO2.edgeEnum == firstEdge)
                {
                    // When last mile is not included (purchasable or unavailable), only the first
                    // leg counts.
                    if (!IsOptionIncluded(ContractOption.IncludingLastMile))
                    {
                        // If no last-mile included, the CO2 is definite already.
                        // Otherwise, need to add lastMile spec.
                        minCO2 = Mathf.Min(minCO2, firstEdgeCO2.CO2);
                        maxCO2 = Mathf.Max(maxCO2, firstEdgeCO2.CO2);
                    }
                    else
                    {
                        // option last mile included. Need to search for the smallist second and 
                        // the largest!
                        // very inefficient search...
                        int minLastMileCO2 = Int32.MaxValue;
                        int maxLastMileCO2 = Int32.MinValue;
                        foreach (var lastMileEdgeCO2 in routeCO2)
                        {
                            if (lastMileEdgeCO2.edgeEnum == secondEdge && IsOptionIncluded(ContractOption.IncludingLastMile))
                            {
                                minLastMileCO2 = Mathf.Min(minLastMileCO2, lastMileEdgeCO2.CO2);
                                maxLastMileCO2 = Mathf.Max(maxLastMileCO2, lastMileEdgeCO2.CO2);
                            }
                        }

                        // With no second-edge entry the last mile adds nothing, as GetCO2Usage
                        // counts it.
                        if (minLastMileCO2 == Int32.MaxValue)
                        {
                            minLastMileCO2 = maxLastMileCO2 = 0;
                        }
                        minCO2 = Mathf.Min(minCO2, firstEdgeCO2.CO2 + minLastMileCO2);
                        maxCO2 = Mathf.Max(maxCO2, firstEdgeCO2.CO2 + maxLastMileCO2);
                    }
                }
            }

        }

        // also not exact if option for lastmile can still be selected: there is still variance
        // in the upcoming CO2
        isExactCO2 = (minCO2 == maxCO2) && !this.IsOptionPurchasable(ContractOption.IncludingLastMile);
        return minCO2;
    }

    /// <summary>
    /// Gets if whether the provider listed as a possible source of CO2 info
    /// </summary>
    /// <param name="edge">The route edge of the derived context.</param>
    /// <param name="modality">The chosen modality.</param>
    /// <returns>If there is a specified amount of CO2.</returns>
    public bool HasCO2Usage(RouteEdge edge, Modality modality)
    {
        foreach (var co2 in routeCO2)
        {
            if (co2.edgeEnum == edge && co2.modalityEnum == modality)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Gets the specified usage of CO2.
    /// </summary>
    /// <param name="edge">The route edge of the derived context.</param>
    /// <param name="modality">The chosen modality.</param>
    /// <returns>Amount of CO2 it costs to use this provider.</returns>
    public int GetCO2Usage(RouteEdge edge, Modality modality)
    {
        // Returns the first matching entry; logs an error and returns 0 when none matches.
        foreach (var co2 in routeCO2)
        {
            if (co2.edgeEnum == edge && co2.modalityEnum == modality)
            {
                return co2.CO2;
            }
        }
        UnityEngine.Debug.LogError("Provider " + this.name + " specified no CO2 for " + edge + " and " + modality);
        return 0;
    }

    public HashSet<Modality> GetModalities()
    {
        HashSet<Modality> modalities = new HashSet<Modality>();
        foreach (var entry in arrivalSchedule)
        {
            foreach (var choice in entry.simulationOptions)
            {
                modalities.Add(choice.modalityEnum);
            }
        }
        return modalities;
    }

    /// <summary>
    /// Gets all possible departure days.
    /// </summary>
    /// <returns>All possible departure days.</returns>
    public ReadOnlyCollection<Weekday> GetDepartureDays()
    {
        return departureDaysList.AsReadOnly();
    }

    public ReadOnlyCollection<ScheduleEntry> GetArrivalDays()
    {
        return arrivalSchedule.AsReadOnly();
    }

    /// <summary>
    /// maxi starts at 0, so with an empty schedule mini stays Int32.MaxValue and is returned.
    /// </summary>
    public int GetMinCost(out bool isExactCost)
    {
        int mini = Int32.MaxValue;
        int maxi = 0;
        foreach (var arrival in arrivalSchedule)
        {
            mini = Mathf.Min(arrival.baseCost, mini);
            maxi = Mathf.Max(arrival.baseCost, maxi);
        }

        // also not exact if option for lastmile can still be selected: there is still variance
        // in the upcoming cost
        isExactCost = (mini == maxi) && !this.HasAnyPurchasableOption();
        return mini;
    }

    public bool HasAnyPurchasableOption()
    {
        for (int i = 0; i < optionCosts.Length; ++i)
        {
            // Only strictly positive costs count as purchasable; included (0) and unavailable (-1)
            // do not.
            if (optionCosts[i] > 0)
            {
                return true;
            }
        }
        return false;
    }

    public int GetOptionCostPerTEU(ContractOption option)
    {
        return optionCosts[(int)option];
    }

    public void SetOptionCost(ContractOption option, int cost)
    {
        optionCosts[(int)option] = cost;
    }

    public bool IsOptionAvailable(ContractOption option)
    {
        // True for both included and purchasable options.
        return GetOptionCostPerTEU(option) >= 0;
    }

    public bool IsOptionIncluded(ContractOption option)
    {
        return GetOptionCostPerTEU(option) == 0;
    }

    public bool IsOptionPurchasable(ContractOption option)
    {
        return GetOptionCostPerTEU(option) > 0;
    }

    /// <summary>
    /// Get the route type corresponding the last mile option: includes the destination,
    /// or the route to the destination.
    /// </summary>
    public RouteType GetRouteType(bool IncludeLastMile=true)
    {
        switch (this.nodeDepartureEnum) // dep node
        {
            case Location.Port:
                switch (this.nodeIntermediateEnum) // int node
                {
                    case Location.North:
                        return IncludeLastMile
                            ? RouteType.PortToDestiViaNorth
                            : RouteType.PortToNorth;
                    case Location.South:
                        return IncludeLastMile
                            ? RouteType.PortToDestiViaSouth
                            : RouteType.PortToSouth;
                    default:
                        switch (this.nodeDestinationEnum)
                        {
                            case Location.North:
                                return RouteType.PortToNorth;
                            case Location.South:
                                return RouteType.PortToSouth;
                            case Location.Desti:
                                return RouteType.PortToDestiDirect;
                        }
                        break;
                }
                break;

            case Location.North:
                return RouteType.NorthToDesti;
                
            case Location.South:
                return RouteType.SouthToDesti;
        }

        return RouteType.Invalid;
    }

    public override string ToString()
    {
        return this.name;
    }
}
