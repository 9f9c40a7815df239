using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScheduleModality
{
    public string modality;
    public int daysUnderwayBase;
    public int daysUnderwayLastMile;
    /// <summary>
    /// The weight defaults to one when JSON leaves it out.
    /// </summary>
    public int weight = 1;
    [NonSerialized]
    public Modality modalityEnum;

    /// <summary>
    /// Perform preprocessing to convert secondary data fields to Unity objects
    /// </summary>
    public void Preprocess()
    {
        // An empty modality is skipped without an error, leaving modalityEnum at its default.
        if (modality.Equals(""))
            return;

        // try to parse the modality string into the enumerator value
        try
        {
            modalityEnum = (Modality)Enum.Parse(typeof(Modality), modality);
        }
        catch (ArgumentException)
        {
            Debug.LogError("Could not parse " + modality + " as " + typeof(Modality).Name);
        }
    }
}

[Serializable]
public class ScheduleEntry
{
    public int baseCost;
    public int daysUnderwayToShow;
    public List<ScheduleModality> simulationOptions;
    /// <summary>
    /// Perform preprocessing to convert secondary data fields to Unity objects
    /// </summary>
    public void Preprocess()
    {
        // Throws if simulationOptions is null, such as when the JSON lacks the list.
        foreach (ScheduleModality entry in simulationOptions)
            entry.Preprocess();
    }
    /// <summary>
    /// Returns the first option that matches, in list order, and 1 day if none matches.
    /// </summary>
    public int GetDaysUnderway(Location location, Location nextLocation, Modality modality)
    {
        foreach (ScheduleModality opt in simulationOptions)
        {
            // determine valid options according to modality or location combinations
            if (opt.modalityEnum == modality || 
                (nextLocation == Location.Desti && modality == Modality.Truck))
            {
                // determine if we're moving from the port to a provider node, or across the western edge between two provider nodes
                bool isNonWestwardTransition = (location == Location.Port && nextLocation == Location.Desti);
                bool isWestwardTransition = (nextLocation == Location.South || nextLocation == Location.North);

                if (isNonWestwardTransition)
                {
                    return opt.daysUnderwayBase;
                }
                else if (isWestwardTransition)
                {
                    return opt.daysUnderwayBase;
                }
                else
                {
                    // Moves not from Port to Desti and not into South or North use the last-mile
                    // duration.
                    return opt.daysUnderwayLastMile;
                }
            }
        }

        //default value
        return 1;
    }

    public override bool Equals(object obj)
    {
        if (obj is ScheduleEntry)
        {
            ScheduleEntry other = (ScheduleEntry)obj;

            // baseCost is not compared, so entries differing only in cost are equal.
            if (daysUnderwayToShow != other.daysUnderwayToShow)
                return false;
            
            if (simulationOptions.Count != other.simulationOptions.Count)
                return false;
            
            // Options are compared by their contents, so entries read separately can be equal.
            for (int i = 0; i < simulationOptions.Count; i++)
            {
                ScheduleModality option = simulationOptions[i], otherOption = other.simulationOptions[i];
                if (option.modality != otherOption.modality || option.daysUnderwayBase != otherOption.daysUnderwayBase
                    || option.daysUnderwayLastMile != otherOption.daysUnderwayLastMile || option.weight != otherOption.weight)
                    return false;
            }

            return true;
        }
        
        return false;
    }

    public override int GetHashCode()
    {
        // The hash depends only on fields Equals also checks, so equal entries hash alike; 2 days
        // with 3 options gives 8.
        return Mathf.FloorToInt(Mathf.Pow(daysUnderwayToShow, simulationOptions.Count));
    }
}
