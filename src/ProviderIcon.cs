/// <summary>
/// The iconID names of the scenario data; the value is the index of the provider logo.
/// </summary>
public enum ProviderIcon
{
	Icon01 = 0
	, Icon02
	, Icon03
	, Icon04
}
