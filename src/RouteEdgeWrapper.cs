using System;
using UnityEngine;

/// <summary>
/// Specification struct for a <see cref="RouteEdge"/>
/// </summary>
[Serializable]
public class RouteEdgeWrapper
{
    /// <summary>
    /// Route edge as string value from JSON
    /// </summary>
    public string routeEdge;

    /// <summary>
    /// RouteEdge enum value
    /// </summary>
    [NonSerialized]
    public RouteEdge routeEdgeEnum;

    /// <summary>
    /// Perform preprocessing to convert secondary data fields to Unity objects
    /// </summary>
    public void Preprocess()
    {
        // try to parse the route edge string into the enumerator value
        try
        {
            // An unparsable edge is logged and routeEdgeEnum keeps its default.
            routeEdgeEnum = (RouteEdge)Enum.Parse(typeof(RouteEdge), routeEdge);
        }
        catch (ArgumentException)
        {
            Debug.LogError("Could not parse " + routeEdge + " as " + typeof(RouteEdge).Name);
        }
    }
}
