/// <summary>
/// Invalid is first, so an unset edge reads as Invalid.
/// </summary>
public enum RouteEdge
{
	Invalid
	, PortToDesti
	, PortToNorth
	, PortToSouth
	, NorthToDesti
	, SouthToDesti
}
