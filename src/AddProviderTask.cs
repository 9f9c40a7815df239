using UnityEngine;

/// <summary>
/// Simulation task that registers a given provider
/// </summary>
public class AddProviderTask : DateTask
{
    /// <summary>
    /// Provider to register
    /// </summary>
    public ProviderState providerState;

    public AddProviderTask(Date date, ProviderState providerState) : base(date)
    {
        this.providerState = providerState;
    }

    /// <summary>
    /// Execute this task given a simulation that performs the task right now
    /// </summary>
    public override void Execute(GameSimulation simulation)
    {
        // The provider is registered before the event fires, so handlers already find it in the
        // simulation state.
        simulation.State.RegisterProvider(providerState);

        if (simulation.Events.onProviderAdded != null)
            simulation.Events.onProviderAdded(providerState);
    }
}
