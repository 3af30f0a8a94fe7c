/*
 * Keeps a uint XOR-combined with a random byte key that is repeated into all four bytes. SetValue
 * draws a new key from the shared static Random and stores the combined value. GetValue applies
 * the same XOR again, which restores the number. Outside code reads and writes only through the
 * implicit conversions and the operators, and these create new instances.
 */
using System;
using UnityEngine;

[Serializable]
public class GuardedUnsignedInt : IComparable<GuardedUnsignedInt> {
	[SerializeField] protected byte key;

	[SerializeField] private uint data;

	private const int SIZE_OF_UINT = 4;

	/// <summary>
	/// default constructor
	/// </summary>
	public GuardedUnsignedInt() {
		SetValue(0);
	}

	/// <summary>
	/// constructor
	/// </summary>
	/// <param name="initialValue"></param>
	public GuardedUnsignedInt(uint initialValue) {
		SetValue(initialValue);
	}

	/// <summary>
	/// copy constructor
	/// </summary>
	/// <param name="rhs"></param>
	public GuardedUnsignedInt(GuardedUnsignedInt rhs) {
		SetValue(rhs.GetValue());
	}

	/// <summary>
	/// 값을 설정한다.
	/// </summary>
	/// <param name="value"></param>
	protected void SetValue(uint value) {
		// Next(255) gives a key from 0 to 254, and a new key is drawn on every write.
		key = (byte)dice.Next(255);
		data = Hash(value, key);
	}

	/// <summary>
	/// 복구된 값을 가져온다.
	/// </summary>
	/// <returns></returns>
	protected uint GetValue() {
		return Hash(data, key);
	}

	/// <summary>
	/// hashing
	/// </summary>
	/// <param name="value"></param>
	/// <param name="key"></param>
	/// <returns></returns>
	private static uint Hash(uint value, byte key) {
		// Multiplication binds tighter than the shift, so the key lands at bit offsets 0, 8, 16
		// and 24. For key 0x12 and value 5 the result is 0x12121217, and hashing that again yields
		// 5.
		for (int i = 0; i < SIZE_OF_UINT; ++i) {
			value ^= (uint)key << i * 8;
		}
		
		return value;
	}

	//-------------------------------메서드-----------------------------
	//===================operator==================
	public static implicit operator GuardedUnsignedInt(uint rhs) {
		return new GuardedUnsignedInt(rhs);
	}

	public static implicit operator uint(GuardedUnsignedInt rhs) {
		return rhs.GetValue();
	}

	public static GuardedUnsignedInt operator +(GuardedUnsignedInt c1, GuardedUnsignedInt c2) {
		var value = c1.GetValue() + c2.GetValue();
		return new GuardedUnsignedInt(value);
	}

	public static GuardedUnsignedInt operator -(GuardedUnsignedInt c1, GuardedUnsignedInt c2) {
		// In an unchecked context, 2 - 3 wraps to 4294967295.
		var value = c1.GetValue() - c2.GetValue();
		return new GuardedUnsignedInt(value);
	}

	public static GuardedUnsignedInt operator *(GuardedUnsignedInt c1, GuardedUnsignedInt c2) {
		var value = c1.GetValue() * c2.GetValue();
		return new GuardedUnsignedInt(value);
	}

	public static GuardedUnsignedInt operator /(GuardedUnsignedInt c1, GuardedUnsignedInt c2) {
		// Dividing by a zero value throws DivideByZeroException.
		var value = c1.GetValue() / c2.GetValue();
		return new GuardedUnsignedInt(value);
	}

	//가독성을 높이기 위해 <,>방향 통일
	public int CompareTo(GuardedUnsignedInt rhs) {
		if (GetValue() > rhs.GetValue()) {
			return 1;
		}
		else if (GetValue() < rhs.GetValue()) {
			return -1;
		}
    
		return 0;
	}
    
	//디버깅을 위해 ToString 오버로딩
	public override string ToString() {
		return GetValue().ToString();
	}

	private static readonly System.Random dice = new System.Random();
}
