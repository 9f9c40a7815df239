using System;
using UnityEngine;

/// <summary>
/// Specification struct for a <see cref="Location"/>
/// </summary>
[Serializable]
public class LocationWrapper
{
    /// <summary>
    /// Location as string value from JSON
    /// </summary>
    public string stringVal;

    /// <summary>
    /// Location enum value
    /// </summary>
    [NonSerialized]
    public Location enumVal;

    /// <summary>
    /// Perform preprocessing to convert secondary data fields to Unity objects
    /// </summary>
    public void Preprocess()
    {
        // try to parse the location string into the enumerator value
        try
        {
            // On failure the error is logged and enumVal keeps its previous or default value.
            enumVal = (Location)Enum.Parse(typeof(Location), stringVal);
        }
        catch (ArgumentException)
        {
            Debug.LogError("Could not parse " + stringVal + " as " + typeof(Location).Name);
        }
    }
}
