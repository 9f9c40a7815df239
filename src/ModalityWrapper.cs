using System;
using UnityEngine;

/// <summary>
/// Specification struct for a <see cref="Modality"/>
/// </summary>
[Serializable]
public class ModalityWrapper
{
    /// <summary>
    /// Modality as string value from JSON
    /// </summary>
    public string modality;

    /// <summary>
    /// Modality enum value
    /// </summary>
    [NonSerialized]
    public Modality modalityEnum;

    /// <summary>
    /// Perform preprocessing to convert secondary data fields to Unity objects
    /// </summary>
    public void Preprocess()
    {
        // try to parse the modality string into the enumerator value
        try
        {
            // On failure modalityEnum stays unchanged; callers cannot tell a parse error from the
            // default value.
            modalityEnum = (Modality)Enum.Parse(typeof(Modality), modality);
        }
        catch (ArgumentException)
        {
            Debug.LogError("Could not parse " + modality + " as " + typeof(Modality).Name);
        }
    }
}
