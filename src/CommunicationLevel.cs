/// <summary>
/// Communication levels with Manual at 0; Total comes last and equals 3.
/// </summary>
public enum CommunicationLevel
{
    Manual = 0
	, Automatic
	, TrackAndTrace
	, Total
}
