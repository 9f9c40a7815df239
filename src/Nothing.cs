/// <summary>
/// Holds nothing. A field of this type only gives an inspector attribute, such as Buttons, a place
/// to be drawn.
/// </summary>
[System.Serializable]
public class Nothing
{
}
