/// <summary>
/// Truck is first, so a default value reads as Truck.
/// </summary>
public enum Modality
{
	Truck = 0
	, Train
	, Barge
}
