/// <summary>
/// Two values of the same type.
/// </summary>
[System.Serializable]
public class Pair<T>
{
    public T one;
    public T two;
}
