/// <summary>
/// Simulation task that ends an incident
/// </summary>
public class IncidentEndTask : DateTask
{
    /// <summary>
    /// Incident to end
    /// </summary>
    public IncidentState incidentState;

    public IncidentEndTask(Date date, IncidentState incidentState) : base(date)
    {
        this.incidentState = incidentState;
    }

    /// <summary>
    /// Execute this task given a simulation that performs the task right now
    /// </summary>
    public override void Execute(GameSimulation simulation)
    {
        // The incident leaves the state before it is marked ended and announced, so handlers no
        // longer see it as registered.
        simulation.State.UnregisterIncident(incidentState);
        incidentState.MarkIncidentEnded();
        
        if(simulation.Events.onIncidentEnded != null)
            simulation.Events.onIncidentEnded(incidentState);
    }
}
