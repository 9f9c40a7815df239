using System;
using UnityEngine;

/// <summary>
/// Specification of the CO2 emission for a <see cref="RouteEdge"/> and <see cref="Modality"/> pair
/// </summary>
[Serializable]
public class EdgeCO2Spec
{
    /// <summary>
    /// Route edge as string value from JSON
    /// </summary>
    public string edge;

    /// <summary>
    /// RouteEdge enum value
    /// </summary>
    [NonSerialized]
    public RouteEdge edgeEnum;

    /// <summary>
    /// Type of modality relative to a given edge, used to determine CO2 emissions
    /// </summary>
    public string modality;

    /// <summary>
    /// Modality enum value
    /// </summary>
    [NonSerialized]
    public Modality modalityEnum;

    /// <summary>
    /// CO2 emission of this edge/modality pair
    /// </summary>
    public int CO2;

    /// <summary>
    /// Perform preprocessing to convert secondary data fields to Unity objects
    /// </summary>
    public void Preprocess()
    {
        // try to parse the edge and modality strings into the enumerator values
        try
        {
            // If the edge fails to parse, the modality is never attempted and both enums keep
            // their defaults.
            edgeEnum = (RouteEdge)Enum.Parse(typeof(RouteEdge), edge);
            modalityEnum = (Modality)Enum.Parse(typeof(Modality), modality);
        }
        catch (ArgumentException)
        {
            //silently ignore, since we allow drafty JSON for status updates
        }
    }
}
