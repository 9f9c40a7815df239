/// <summary>
/// Simulation task that ends the current round
/// </summary>
public class RoundEndTask : DateTask
{
    /// <summary>
    /// The round ends through the simulation when the clock reaches this task's date.
    /// </summary>
    public RoundEndTask(Date date) : base(date)
    {
    }

    /// <summary>
    /// Execute this task given a simulation that performs the task right now
    /// </summary>
    public override void Execute(GameSimulation simulation)
    {
        simulation.EndRound();
    }
}
