/// <summary>
/// Simulation task that begins an incident
/// </summary>
public class IncidentStartTask : DateTask
{
    /// <summary>
    /// Incident to start
    /// </summary>
    public IncidentState incidentState;

    public IncidentStartTask(Date date, IncidentState incidentState) : base(date)
    {
        this.incidentState = incidentState;
    }

    /// <summary>
    /// Execute this task given a simulation that performs the task right now
    /// </summary>
    public override void Execute(GameSimulation simulation)
    {
        // Registration comes before activation and the event, so listeners can look up the running
        // incident.
        simulation.State.RegisterIncident(incidentState);
        incidentState.MarkIncidentActive();
        
        if (simulation.Events.onIncidentStarted != null)
            simulation.Events.onIncidentStarted(incidentState);
    }
}
