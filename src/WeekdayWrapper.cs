using System;
using UnityEngine;

/// <summary>
/// Specification struct for <see cref="Weekday"/>
/// </summary>
[Serializable]
public class WeekdayWrapper
{
    /// <summary>
    /// Weekday as string value from JSON
    /// </summary>
    public string day;

    /// <summary>
    /// Weekday enum value
    /// </summary>
    [NonSerialized]
    public Weekday dayEnum;

    /// <summary>
    /// Perform preprocessing to convert secondary data fields to Unity objects
    /// </summary>
    public void Preprocess()
    {
        // try to parse the weekday string into the enumerator value
        try
        {
            // An unparsable day is ignored without logging and dayEnum keeps its default.
            dayEnum = (Weekday)Enum.Parse(typeof(Weekday), day);
        }
        catch (ArgumentException)
        {
            //silently ignore, since we allow drafty JSON for status updates
        }
    }
}
