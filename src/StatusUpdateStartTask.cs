/// <summary>
/// Simulation task that starts a status update
/// </summary>
public class StatusUpdateStartTask : DateTask
{
    /// <summary>
    /// Delegate status update
    /// </summary>
    public StatusUpdate StatusUpdate { get; private set; }

    /// <summary>
    /// Starting only registers the update; creating states and broadcasting them happen elsewhere.
    /// </summary>
    public StatusUpdateStartTask(Date date, StatusUpdate update) : base(date)
    {
        this.StatusUpdate = update;
    }

    /// <summary>
    /// Execute this task given a simulation that performs the task right now
    /// </summary>
    public override void Execute(GameSimulation simulation)
    {   
        //add a new initial status update to provider
        simulation.State.RegisterStatusUpdate(StatusUpdate);
    }
}
