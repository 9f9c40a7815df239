/// <summary>
/// Invalid is last; the other routes are listed in the order every switch uses.
/// </summary>
public enum RouteType
{
	PortToNorth = 0
	, PortToSouth
	, PortToDestiDirect
	, PortToDestiViaNorth
	, PortToDestiViaSouth
	, NorthToDesti
	, SouthToDesti
	, Invalid
}
