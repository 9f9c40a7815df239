using System;
using System.Collections.Generic;

public static class EnumUtils
{
    /// <summary>
    /// Every value of the enum, in order of value.
    /// </summary>
    public static T[] GetValues<T>()
    {
        return (T[])Enum.GetValues(typeof(T));
    }

    public static List<T> List<T>()
    {
        return new List<T>(GetValues<T>());
    }
}
