/// <summary>
/// Tracks an incident's lifecycle, which only moves forward from Pending to Active to Ended. Each
/// Mark call is ignored unless the incident is in the preceding status, so each delegate fires at
/// most once. AffectedContracts is a public, mutable set of contracts.
/// </summary>
public class IncidentState
{
	public Incident Incident { get; private set; }
	public IncidentStatus Status { get; private set; }

    public FastHashSet<ContractState> AffectedContracts = new FastHashSet<ContractState>();

    public GameEvents.IncidentStarted onIncidentStarted = null;
    public GameEvents.IncidentEnded onIncidentEnded = null;

	public IncidentState(Incident incident)
	{
		Incident = incident;
		Status = IncidentStatus.Pending;
	}

	public void MarkIncidentActive()
	{
		if (Status != IncidentStatus.Pending)
		{
			return;
		}

		Status = IncidentStatus.Active;

		if (onIncidentStarted != null)
		{
			onIncidentStarted(this);
		}
	}

	public void MarkIncidentEnded()
	{
		if (Status != IncidentStatus.Active)
		{
			return;
		}

		Status = IncidentStatus.Ended;

		if (onIncidentEnded != null)
		{
			onIncidentEnded(this);
		}
	}
}
