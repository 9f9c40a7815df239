/// <summary>
/// Contract lifecycle states: creating, aborted, active, paused and stopped.
/// </summary>
public enum ContractStatus
{
	Creating
	, Aborted
	, Active
	, Paused
	, Stopped
}
