using System.Collections.Generic;

/// <summary>
/// Runtime status update state used in simulations, wraps around a template to determine output messages
/// </summary>
public class StatusUpdateState
{
    /// <summary>
    /// Next generated instance ID, ready for making
    /// </summary>
    public static int nextGeneratedInstanceID = 0;
    /// <summary>
    /// This instance's generated ID
    /// </summary>
    public int generatedInstanceID;

    /// <summary>
    /// Underlying status update instantiated from the same status update frame
    /// </summary>
    public StatusUpdate StatusUpdate { get; private set; }
    
    /// <summary>
    /// Current status update state type, indicating the stage of the incident this update communicates
    /// </summary>
    public StatusUpdateType StatusUpdateType { get; private set; }

    /// <summary>
    /// Underlying incident associated with this status update
    /// </summary>
    public Incident Incident
    {
        get { return IncidentState.Incident; }
    }

    /// <summary>
    /// Underlying incidentState associated with this status update
    /// </summary>
    public IncidentState IncidentState { get; private set; }

    /// <summary>
    /// A set of affected contracts included in this update, used for resolving message content
    /// </summary>
    public HashSet<ContractState> AffectedContracts = new HashSet<ContractState>();

    /// <summary>
    /// Context-specific data for parsing the message of this update
    /// </summary>
    public StatusUpdateContext Context { get; private set; }
    
    /// <summary>
    /// Date the communication was created (i.e., sent by a provider)
    /// </summary>
    private Date creationDate;

    /// <summary>
    /// Number of times that this status update has been repeated by the logistics provider
    /// </summary>
    public int RepeatCounter { get; private set; }

    /// <summary>
    /// Has this status update instance been retrieved from the team?
    /// </summary>
    private bool retrieved;

    /// <summary>
    /// The date this update has been retrieved (should be equal to creation date in most setups)
    /// </summary>
    private Date retrievalDate;

    /// <summary>
    /// Constructs a new runtime status update state from a status update frame
    /// </summary>
    /// <param name="statusUpdate"></param>
    /// <param name="incidentState"></param>
    /// <param name="statusUpdateType"></param>
    /// <param name="creationDate"></param>
    public StatusUpdateState(StatusUpdate statusUpdate, IncidentState incidentState, StatusUpdateType statusUpdateType, Date creationDate)
    {
        // The new state registers itself with its template, so StatusUpdateEndTask can later
        // gather every state created from the same update.
        statusUpdate.updateStates.Add(this);
        this.generatedInstanceID = nextGeneratedInstanceID++;

        this.StatusUpdateType = statusUpdateType;
        this.StatusUpdate = statusUpdate;
        this.IncidentState = incidentState;
        this.Context = new StatusUpdateContext();
        this.RepeatCounter = 0;

        // Only week and day are copied into the private date; the caller's value is not kept.
        this.creationDate.day = creationDate.day;
        this.creationDate.week = creationDate.week;
    }

    /// <summary>
    /// Merges this state with another, overriding values and in some cases adding values where applicable
    /// </summary>
    /// <param name="otherState"></param>
    public void MergeFrom(StatusUpdateState otherState)
    {
        // Contracts accumulate across merges, so a merged update lists every contract either state
        // affected.
        foreach (var contract in otherState.AffectedContracts)
            AffectedContracts.Add(contract);
        // The repeat count comes from the other state and grows only when the creation weeks
        // differ; two updates from the same week count as one.
        RepeatCounter = otherState.RepeatCounter;
        if (otherState.creationDate.week != this.creationDate.week)
            RepeatCounter++;
    }

    /// <summary>
    /// Checks contents and maintext of the state with another state and checks for equality
    /// </summary>
    public bool ContentsEqual(StatusUpdateState other)
    {
        if (other == null)
            return false;
        // Comparing resolved title and body strings means two updates match only if their text
        // renders the same with the current contexts.
        return StatusUpdate.Provider == other.StatusUpdate.Provider && Incident == other.Incident &&
               StatusUpdateType == other.StatusUpdateType &&
               GetUpdateTitle().Equals(other.GetUpdateTitle()) &&
               GetUpdateBody().Equals(other.GetUpdateBody());
    }

    /// <summary>
    /// Has this update been retrieved by the team
    /// </summary>
    /// <returns></returns>
    public bool IsRetrieved()
    {
        return retrieved;
    }

    /// <summary>
    /// Returns the date of retrieval of this message from the team's update inbox
    /// </summary>
    public Date GetRetrievalDate()
    {
        // A copy is returned; before retrieval this is the default date, with week zero.
        return new Date(this.retrievalDate.week, this.retrievalDate.day);
    }

    /// <summary>
    /// Returns a resolved title of this status update
    /// </summary>
    public string GetUpdateTitle(bool ApplyRepitition = false)
    {
        // The shown number is RepeatCounter + 1, so a first repeat is labelled "(2)".
        return (RepeatCounter == 0 || !ApplyRepitition) ? 
            StatusUpdate.GetTitle(Context, StatusUpdateType) : //simply return the parsed message
            string.Format("{0} ({1})", StatusUpdate.GetTitle(Context, StatusUpdateType), RepeatCounter + 1); //add some advice to signal how many times this update was repeated
    }

    /// <summary>
    /// Returns a resolved content of this status update
    /// </summary>
    public string GetUpdateBody(bool ApplyRepetition = false)
    {
        return (RepeatCounter == 0 || !ApplyRepetition) ?
            StatusUpdate.GetBody(Context, StatusUpdateType) : //simply return the parsed message
            string.Format("{0}\n{1}", StatusUpdate.GetBody(Context, StatusUpdateType), Localization.GetText(LocalizationTag.STATUSUPDATE_REPEAT_MESSAGE)); //add a message to signal that this update was repeated
    }

    /// <summary>
    /// Marks the state as retrieved from the team
    /// </summary>
    public void MarkAsRetrieved(int week, Weekday day)
    {
        // Only the first retrieval is recorded, so later calls keep the original retrieval date.
        if (retrieved)
            return;

        retrieved = true;
        this.retrievalDate.week = week;
        this.retrievalDate.day = day;
    }
}
