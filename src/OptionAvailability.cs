/// <summary>
/// Included is first, so a default value reads as Included.
/// </summary>
public enum OptionAvailability
{
	Included
	, Available
	, Unavailable
}
