/// <summary>
/// None is first, so an unset node reads as None. Port to Desti follow in the order of the
/// NODE_0 to NODE_3 texts.
/// </summary>
public enum Location
{
	None
	, Port
	, North
	, South
	, Desti
}
