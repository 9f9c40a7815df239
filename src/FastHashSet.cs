/*
 * A HashSet<T> under another name that adds no members of its own.
 */
using System.Collections.Generic;

public class FastHashSet<T> : HashSet<T>
{
}
