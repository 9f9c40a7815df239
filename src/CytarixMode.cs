/// <summary>
/// Three display modes for Cytarix: normal, highlight and shadow.
/// </summary>
public enum CytarixMode
{
	NORMAL
	, HIGHLIGHT
	, SHADOW
}
