/// <summary>
/// Unannounced is first, so a new order reads as Unannounced.
/// </summary>
public enum OrderStatus
{
	Unannounced
	, Announced
	, Active
	, TooLate
	, Completed
}
