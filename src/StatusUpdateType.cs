/// <summary>
/// OpeningMessage is first, so a default value reads as OpeningMessage.
/// </summary>
public enum StatusUpdateType
{
	OpeningMessage
	, InsuranceTriggered
	, ClosingMessage
}
