/// <summary>
/// Simulation task that ends a status update, sending a closing message where applicable
/// </summary>
public class StatusUpdateEndTask : DateTask
{
    /// <summary>
    /// Delegate status update
    /// </summary>
    public StatusUpdate StatusUpdate { get; private set; }

    public StatusUpdateEndTask(Date date, StatusUpdate update) : base(date)
    {
        this.StatusUpdate = update;
    }

    /// <summary>
    /// Execute this task given a simulation that performs the task right now
    /// </summary>
    public override void Execute(GameSimulation simulation)
    {
        // A closing message goes out only if the update actually started and its template has a
        // resolved title or body.
        if (simulation.State.HasStatusUpdateStarted(StatusUpdate))
        {
            //implement logic to launch a conclusive communication
            if(StatusUpdate.Template.incidentResolvedBody.Length > 0 || StatusUpdate.Template.incidentResolvedTitle.Length > 0)
            {
                //fetch incident state
                IncidentState incidentState = simulation.State.GetIncidentByID(StatusUpdate.Template.incidentID);

                //create and add a status update state of the closing message type
                StatusUpdateState conclusiveUpdateState = new StatusUpdateState(StatusUpdate, incidentState, StatusUpdateType.ClosingMessage, simulation.Clock.Date);
                // The closing message collects contracts from every state of this update, so it
                // covers all contracts affected over the incident.
                foreach (var updateState in StatusUpdate.updateStates)
                    foreach (var contract in updateState.AffectedContracts)
                        conclusiveUpdateState.AffectedContracts.Add(contract);

                // fetch the provider state of the status update provider
                Provider provider = conclusiveUpdateState.StatusUpdate.Provider;
                // The provider keeps the closing update even if its communication level is None;
                // only broadcasting is skipped.
                ProviderState providerState = simulation.State.GetProviderStateByProvider(provider);
                
                //add this update to the provider
                providerState.AddStatusUpdate(conclusiveUpdateState);

                //don't broadcast any message if provider has no communication
                if (providerState.Provider.communicationLevelEnum != CommunicationLevel.Manual)
                {                    
                    //announce to client
                    if (GameEvents.Get().onStatusUpdateAvailable != null)
                    {
                        // The update is marked retrieved on send, so its retrieval date equals its
                        // creation date.
                        conclusiveUpdateState.MarkAsRetrieved(simulation.Clock.Date.week, simulation.Clock.Date.day);
                        GameEvents.Get().onStatusUpdateAvailable(conclusiveUpdateState);
                    }
                }
                
            }
        }

        //remove all ongoing status update states of this type, since incident is now no more ongoing
        simulation.State.UnregisterStatusUpdate(StatusUpdate);
    }
}
