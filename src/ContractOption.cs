/// <summary>
/// Contract options starting at 0; Total comes last, so it equals the option count, 3.
/// </summary>
public enum ContractOption
{
	IncludingLastMile = 0
	,InsuranceAgainstLateArrival
	,TruckingInCaseOfHindrance
	,Total
}
