/// <summary>
/// Incident states: pending, active and ended.
/// </summary>
public enum IncidentStatus
{
	Pending
	, Active
	, Ended
}
