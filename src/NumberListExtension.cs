/*
 * Sums a float list, and avg divides that sum by Count, so an empty list averages to NaN.
 */
using System.Collections.Generic;

public static class NumberListExtension
{
	public static float avg(this List<float> numbers)
	{
		return numbers.total() / numbers.Count;
	}
	public static float total(this List<float> numbers)
	{
		var total = 0f;
		foreach(var number in numbers)
		{
			total += number;
		}
		return total;
	}
}
