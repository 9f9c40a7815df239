/// <summary>
/// Monday is first, so a default value reads as Monday. The names match the scenario JSON.
/// </summary>
public enum Weekday
{
	Monday = 0
	, Tuesday
	, Wednesday
	, Thursday
	, Friday
	, Saturday
	, Sunday
}
