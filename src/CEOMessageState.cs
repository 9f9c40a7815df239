/// <summary>
/// Runtime state of one CEO message: the missing TEU count substituted into its text and when the
/// player read it.
/// </summary>
public class CEOMessageState
{
	public CEOMessage CEOMessage { get; private set; }
    public int MissingTEU = 0;

	public bool IsRetrieved { get; private set; }
	public Date RetrievalDate { get; private set; }

	public CEOMessageState(CEOMessage CEOMessage)
	{
		this.CEOMessage = CEOMessage;
        this.IsRetrieved = false;
        this.RetrievalDate = new Date();
    }

    /// <summary>
    /// Replaces {NUM_TEU} in the title or body with MissingTEU; the number is inserted on its own,
    /// with no singular or plural handling.
    /// </summary>
    private string ConstructMessage(string format)
    {
        // note: because German only has one amount per TEU (in contrast to French etc.), we use the plural (i.e. "TEU")
        return format.Replace("{NUM_TEU}", this.MissingTEU.ToString()); 
    }

    public string GetMessageTitle()
    {
        return ConstructMessage(this.CEOMessage.title);
    }

    public string GetMessageBody()
    {
        return ConstructMessage(this.CEOMessage.message);
    }

    public void MarkAsRetrieved(int week, Weekday day)
	{
		IsRetrieved = true;
        RetrievalDate = new Date(week, day);
	}
}
