/// <summary>
/// Unpopped is first, so a popper starts out unpopped.
/// </summary>
public enum TransitionState
{
	Unpopped
	, Popped
}
