/*
 * Stores flags in one uint, with bit i holding flag i, and keeps a separate logical length numBits
 * that bounds every loop over the flags: counting, listing indices, combining with another
 * instance and the string form. FromString and ToString use one character per bit, with the first
 * character for bit 0, so "101" sets bits 0 and 2 and makes numBits 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class BooleanBits {
	public uint booleanBits;

	/// <summary>
	/// Defaults to all 32 bits of the uint; only the string constructor changes it.
	/// </summary>
	public int numBits = 32;

	public BooleanBits() {
		this.booleanBits = 0;
	}
	public BooleanBits(uint booleanBits) {
		this.booleanBits = booleanBits;
	}
	public BooleanBits(string booleanBitsString) {
		this.FromString(booleanBitsString);
	}
	
	

	/// <summary>
	/// C# uses only the low five bits of a shift count on a uint, so index 33 touches bit 1;
	/// numBits does not limit Set or Get.
	/// </summary>
	public void Set(int index, bool state) {
		if (state) {
			this.booleanBits |= ((uint)1 << index);
		} else {
			this.booleanBits &= ~((uint)1 << index);
		}
	}

	public bool Get(int index) {
		return ((this.booleanBits & ((uint)1 << index)) != 0);
	}

	public void SetNumBits(int numBits) {
		this.numBits = numBits;
	}
	public List<int> GetTrueIndices() {
		List<int> returnVal = new List<int>();
		for(int i = 0; i < this.numBits; ++i) {
			if(this.Get(i) == true) {
				returnVal.Add(i);
			}
		}
		return returnVal;
	}
	public List<int> GetFalseIndices() {
		List<int> returnVal = new List<int>();
		for(int i = 0; i < this.numBits; ++i) {
			if(this.Get(i) == false) {
				returnVal.Add(i);
			}
		}
		return returnVal;
	}
	public int GetNumBits() {
		return this.numBits;
	}
	public int GetNumRaisedBits () {
		int returnVal = 0;
		for(int i = 0; i < this.numBits; ++i) {
			if(this.Get(i)) {
				returnVal ++;
			}
		}
		return returnVal;
	}
	public int GetNumUnraisedBits () {
		return this.GetNumBits() - this.GetNumRaisedBits();
	}
	public float GetRaisedBitsPercentage () {
		// Mathf.Max keeps the divisor at least 1, so numBits of 0 gives 0 instead of dividing by
		// zero.
		return (float)this.GetNumRaisedBits()/Mathf.Max(this.numBits, 1);
	}
	public void Clear() {
		this.booleanBits = 0;
	}

	public void Or (BooleanBits other) {
		// Only the first min(numBits, other.numBits) bits are combined; higher bits in this
		// instance keep their values.
		int l = PrimitiveExtenstion.min(this.numBits, other.numBits);
		for(int i = 0; i < l; ++i) {
			this.Set(i, this.Get(i) || other.Get(i));
		}
	}
	public void And (BooleanBits other) {
		int l = PrimitiveExtenstion.min(this.numBits, other.numBits);
		for(int i = 0; i < l; ++i) {
			this.Set(i, this.Get(i) && other.Get(i));
		}
	}
	public void Xor (BooleanBits other) {
		int l = PrimitiveExtenstion.min(this.numBits, other.numBits);
		for(int i = 0; i < l; ++i) {
			this.Set(i, this.Get(i) != other.Get(i));
		}
	}
	public void Subtract (BooleanBits other) {
		int l = PrimitiveExtenstion.min(this.numBits, other.numBits);
		for(int i = 0; i < l; ++i) {
			this.Set(i, this.Get(i) && !other.Get(i));
		}
	}

	public override string ToString() {
		string returnVal = "";
		for(int i = 0; i < this.numBits; ++i) {
			returnVal += this.Get(i) ? "1" : "0";
		}
		return returnVal;
	}

	public void FromString(string str) {
		// Clearing first stops bits from the previous value surviving past the new length; any
		// character other than '1' reads as false.
		this.Clear();

		this.SetNumBits(str.Length);
		for (int i = 0; i < this.numBits; i++) {
			this.Set(i, str[i]=='1');
		}
	}
}
