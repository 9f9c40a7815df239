/// <summary>
/// The units that Localization.GetValue wraps a value in.
/// </summary>
public enum LocalizationUnit
{
	NONE
	, TEU
	, EMISSIONS
	, COST
	, COST_PER_TEU
	, EMISSIONS_PER_TEU
	, TIME_SECONDS
	, WEEK
	, WEEK_SHORT
	, PERCENT
	, WORKLOAD
	, QUARTER
	, MINUTES
}
