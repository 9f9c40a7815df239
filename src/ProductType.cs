/// <summary>
/// The three priorities in order; None stands for general desk work and is iterated with them.
/// </summary>
public enum ProductType
{
	HighPriority = 0
	, MediumPriority
	, LowPriority
	, None
}
