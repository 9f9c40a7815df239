/*
 * Static helpers with no state: a generic swap, loop wrappers that call an action for each index
 * of a 1D, 2D or 3D range, and in-place sorting of three values by a Comparison delegate or by
 * IComparable. The paired Sort overloads move a companion Q value along with each T key, so obj1
 * to obj3 end in the same order as val1 to val3.
 */
using UnityEngine;

//Splitting these up makes them easier to Ctrl+F.

//Lowest level types (not depended on by anything else).*
public static class CodeUtils {
	public static void Swap<V> (ref V a, ref V b) {
		V temp = a;
		a = b;
		b = temp;
	}
	
	//Ways to make loop easier to read.
	public static void For (int count, System.Action<int> action) {
		for(int c = 0; c < count; ++c) {
			action(c);
		}
	}

	/// <summary>
	/// x varies fastest, then y, so width 2 and height 2 give the calls (0,0), (1,0), (0,1), (1,1);
	/// zero or negative sizes make no calls.
	/// </summary>
	public static void For (int width, int height, System.Action<int, int> action) {
		for(int y = 0; y < height; ++y) {
			for(int x = 0; x < width; ++x) {
				action(x,y);
			}
		}
	}

	public static void For (int width, int height, int depth, System.Action<int, int, int> action) {
		for(int z = 0; z < depth; ++z) {
			for(int y = 0; y < height; ++y) {
				for(int x = 0; x < width; ++x) {
					action(x,y,z);
				}
			}
		}
	}

	public static void Sort <T> (
		ref T val1,
		ref T val2,
		ref T val3,
		System.Comparison<T> comparison
	) {
		// After the first two compare-and-swaps val3 holds the largest value, and the third orders
		// val1 and val2, giving ascending order; for example (3,1,2) becomes (2,1,3), then
		// (1,2,3). Equal values are never swapped.
		if(comparison(val3,val1) < 0) {
			Swap(ref val3, ref val1);
		}
		if(comparison(val3,val2) < 0) {
			Swap(ref val3, ref val2);
		}
		if(comparison(val2,val1) < 0) {
			Swap(ref val2, ref val1);
		}
	}
	public static void Sort<T, Q> (
		ref T val1,
		ref Q obj1,
		ref T val2,
		ref Q obj2,
		ref T val3,
		ref Q obj3,
		System.Comparison<T> comparison
	) {
		// Each obj swap sits under the same condition as its val swap, which keeps every key
		// paired with its object.
		if(comparison(val3, val1) < 0) {
			Swap(ref obj3, ref obj1);
			Swap(ref val3, ref val1);
		}
		if(comparison(val3, val2) < 0) {
			Swap(ref obj3, ref obj2);
			Swap(ref val3, ref val2);
		}
		if(comparison(val2, val1) < 0) {
			Swap(ref obj2, ref obj1);
			Swap(ref val2, ref val1);
		}
	}
	public static void Sort <T> (ref T val1, ref T val2, ref T val3) where T : System.IComparable<T> {
		if(val3.CompareTo(val1) < 0) {
			Swap(ref val3, ref val1);
		}
		if(val3.CompareTo(val2) < 0) {
			Swap(ref val3, ref val2);
		}
		if(val2.CompareTo(val1) < 0) {
			Swap(ref val2, ref val1);
		}
	}
	public static void Sort<T, Q> (
		ref T val1,
		ref Q obj1,
		ref T val2,
		ref Q obj2,
		ref T val3,
		ref Q obj3
	) where T : System.IComparable<T>
	{
		if(val3.CompareTo(val1) < 0) {
			Swap(ref obj3, ref obj1);
			Swap(ref val3, ref val1);
		}
		if(val3.CompareTo(val2) < 0) {
			Swap(ref obj3, ref obj2);
			Swap(ref val3, ref val2);
		}
		if(val2.CompareTo(val1) < 0) {
			Swap(ref obj2, ref obj1);
			Swap(ref val2, ref val1);
		}
	}
}
