/*
 * Translates between three views of travel over a small directed graph: Location pairs or triples,
 * single RouteEdge hops, and whole RouteType routes. Port links to North, South and Desti, while
 * North and South link only to Desti. LocationsToEdge and EdgeToLocations are inverses over the
 * five edges. LocationsToRoute classifies a source, intermediate and destination as one of seven
 * routes, and RouteToEdges and RouteToLocations expand a route in travel order. The expanding
 * methods append to a caller-owned list without clearing it, so the caller decides whether results
 * accumulate.
 */
using System.Collections.Generic;

public class RouteConversion
{
    /// <summary>
    /// Convert two locations to its RouteEdge form. Returns RouteEdge.Invalid if locations are not fully connected.
    /// </summary>
    public static RouteEdge LocationsToEdge(Location source, Location dest)
    {
        // Edges are directed, so reversed pairs such as (North, Port), any pair starting at Desti
        // or None, and a location paired with itself all fall through to Invalid.
        switch (source)
        {
            case Location.Port:
            {
                switch (dest)
                {
                    case Location.North: return RouteEdge.PortToNorth;
                    case Location.South: return RouteEdge.PortToSouth;
                    case Location.Desti: return RouteEdge.PortToDesti;
                }
                // Reached when Port is paired with Port, None or any destination not handled
                // above.
                break;
            }
            case Location.North:
            {
                if (dest == Location.Desti)
                    return RouteEdge.NorthToDesti;
                break;
            }
            case Location.South:
            {
                if (dest == Location.Desti)
                    return RouteEdge.SouthToDesti;
                break;
            }
        }
        return RouteEdge.Invalid;
    }

    /// <summary>
    /// Convert a RouteEdge to its location form. Appends the two locations to the `outResult` list.
    /// If edge if invalid, `outResult` is not changed.
    /// </summary>
    public static void EdgeToLocations(RouteEdge edge, List<Location> outResult)
    {
        // Each valid edge appends exactly two locations, source first, mirroring LocationsToEdge;
        // Invalid or any unlisted value matches no case and adds nothing.
        switch (edge)
        {
            case RouteEdge.PortToDesti:
            {
                outResult.Add(Location.Port);
                outResult.Add(Location.Desti);
                return;
            }
            case RouteEdge.PortToSouth:
            {
                outResult.Add(Location.Port);
                outResult.Add(Location.South);
                return;
            }
            case RouteEdge.SouthToDesti:
            {
                outResult.Add(Location.South);
                outResult.Add(Location.Desti);
                return;
            }
            case RouteEdge.PortToNorth:
            {
                outResult.Add(Location.Port);
                outResult.Add(Location.North);
                return;
            }
            case RouteEdge.NorthToDesti:
            {
                outResult.Add(Location.North);
                outResult.Add(Location.Desti);
                return;
            }
        }
    }

    /// <summary>
    /// Returns RouteType.Invalid when the three locations do not represent any valid route.
    /// </summary>
    public static RouteType LocationsToRoute(Location source, Location intermediate, Location dest)
    {
        // Only a Port-to-Desti route accepts a stop in between; every other pair needs
        // intermediate to be Location.None. For example (Port, North, Desti) gives
        // PortToDestiViaNorth, while (Port, North, North) is Invalid because a direct hop cannot
        // carry an intermediate.
        switch (source)
        {
            case Location.Port:
            {
                // An intermediate other than None, North or South, for example Desti or Port,
                // matches none of these checks and ends in Invalid.
                if (dest == Location.Desti)
                {
                    if (intermediate == Location.None)
                        return RouteType.PortToDestiDirect;
                    if (intermediate == Location.North)
                        return RouteType.PortToDestiViaNorth;
                    if (intermediate == Location.South)
                        return RouteType.PortToDestiViaSouth;
                }
                else if (dest == Location.North)
                {
                    if (intermediate == Location.None)
                        return RouteType.PortToNorth;
                }
                else if (dest == Location.South)
                {
                    if (intermediate == Location.None)
                        return RouteType.PortToSouth;
                }
                // Also reached when dest is Port, None, or an unhandled intermediate was given.
                break;
            }
            case Location.North:
            {
                // North and South are only ever sources of a direct leg to Desti.
                if (dest == Location.Desti && intermediate == Location.None)
                    return RouteType.NorthToDesti;
                break;
            }
            case Location.South:
            {
                if (dest == Location.Desti && intermediate == Location.None)
                    return RouteType.SouthToDesti;
                break;
            }
        }
        return RouteType.Invalid;
    }

    /// <summary>
    /// Convert a route to its RouteEdge form. Appends the individual edges to the `outResult` list.
    /// If route is invalid, `outResult` is not changed.
    /// </summary>
    public static void RouteToEdges(RouteType route, List<RouteEdge> outResult)
    {
        // One edge is appended per hop, in travel order: direct and single-leg routes add one
        // edge, and via routes add two. Feeding these edges one at a time to EdgeToLocations
        // repeats the shared middle stop, so PortToDestiViaNorth would give [Port, North, North,
        // Desti]; RouteToLocations gives [Port, North, Desti] instead.
        switch (route)
        {
            // Direct means one edge, with no stop at North or South.
            case RouteType.PortToDestiDirect:
            {
                outResult.Add(RouteEdge.PortToDesti);
                return;
            }
            case RouteType.PortToDestiViaNorth:
            {
                outResult.Add(RouteEdge.PortToNorth);
                outResult.Add(RouteEdge.NorthToDesti);
                return;
            }
            case RouteType.PortToDestiViaSouth:
            {
                outResult.Add(RouteEdge.PortToSouth);
                outResult.Add(RouteEdge.SouthToDesti);
                return;
            }
            case RouteType.PortToNorth:
            {
                outResult.Add(RouteEdge.PortToNorth);
                return;
            }
            case RouteType.PortToSouth:
            {
                outResult.Add(RouteEdge.PortToSouth);
                return;
            }
            case RouteType.NorthToDesti:
            {
                outResult.Add(RouteEdge.NorthToDesti);
                return;
            }
            case RouteType.SouthToDesti:
            {
                outResult.Add(RouteEdge.SouthToDesti);
                return;
            }
        }
    }

    /// <summary>
    /// Convert a route to its Location form. Appends the individual locations to the `outResult` list.
    /// If route is invalid, `outResult` is not changed.
    /// </summary>
    public static void RouteToLocations(RouteType route, List<Location> outResult)
    {
        // Locations are appended in travel order with each shared stop listed once, so the count
        // is always one more than RouteToEdges adds for the same route. A three-element result
        // passed back as (first, middle, last) to LocationsToRoute returns the same via route.
        switch (route)
        {
            case RouteType.PortToDestiDirect:
            {
                outResult.Add(Location.Port);
                outResult.Add(Location.Desti);
                return;
            }
            // The middle element is the intermediate stop that LocationsToRoute expects as its
            // second argument.
            case RouteType.PortToDestiViaNorth:
            {
                outResult.Add(Location.Port);
                outResult.Add(Location.North);
                outResult.Add(Location.Desti);
                return;
            }
            case RouteType.PortToDestiViaSouth:
            {
                outResult.Add(Location.Port);
                outResult.Add(Location.South);
                outResult.Add(Location.Desti);
                return;
            }
            case RouteType.PortToNorth:
            {
                outResult.Add(Location.Port);
                outResult.Add(Location.North);
                return;
            }
            case RouteType.PortToSouth:
            {
                outResult.Add(Location.Port);
                outResult.Add(Location.South);
                return;
            }
            case RouteType.NorthToDesti:
            {
                outResult.Add(Location.North);
                outResult.Add(Location.Desti);
                return;
            }
            case RouteType.SouthToDesti:
            {
                outResult.Add(Location.South);
                outResult.Add(Location.Desti);
                return;
            }
        }
    }
}
