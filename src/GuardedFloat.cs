/*
 * Holds a float as four key-shifted bytes plus a separate sign flag, so no field holds the plain
 * value. SetValue splits off the sign, draws a fresh random key and adds a multiple of it to each
 * byte. GetValue subtracts the same multiples and restores the sign. Operators and comparisons
 * decode both sides, work on plain floats and wrap the result in a new instance, leaving the
 * operands unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class GuardedFloat : IComparable<GuardedFloat> {
    [SerializeField] private byte hashKey;
    [SerializeField] private byte[] data;
    [SerializeField] private bool minus;

    /// <summary>
    /// Matches the byte count BitConverter returns for a float, which sizes the data array.
    /// </summary>
    public static readonly int NUMBER_OF_FLOAT_DIGITS = 4;

    public GuardedFloat() {
        data = null;
        Init();
    }

    public GuardedFloat(float value) {
        data = null;
        Init();

        SetValue(value);
    }

    public GuardedFloat(GuardedFloat rhs) {
        data = null;
        Init();

        SetValue(rhs.GetValue());
    }

    /// <summary>
    /// Allocates the byte array before the first SetValue writes into it, so every constructor must
    /// go through here first.
    /// </summary>
    private void Init() {
        if (data != null) {
            data = null;
        }

        minus = false;

        data = new byte[NUMBER_OF_FLOAT_DIGITS];
        SetValue(0.0f);
    }

    public void SetValue(float value) {
        if (value < 0) {
            minus = true;
            value = -value;
        }
        else {
            minus = false;
        }

        var rnd = new System.Random();
        hashKey = (byte)rnd.Next(0, 254);

        var rawData = BitConverter.GetBytes(value);

        // Byte i gets key*(i+1) added, wrapping at 256; for example, key 100 adds 100, 200, 44 and
        // 144 to the four bytes.
        for (int i = 0; i < NUMBER_OF_FLOAT_DIGITS; ++i) {
            data[i] = (byte)(rawData[i] + (hashKey * (i + 1)));
        }
    }

    public float GetValue() {
        var rawData = new byte[NUMBER_OF_FLOAT_DIGITS];

        int i;
        // Subtracting the same multiples and casting to byte undoes the wraparound, so the
        // original magnitude bytes come back exactly.
        for (i = 0; i < NUMBER_OF_FLOAT_DIGITS; ++i) {
            rawData[i] = (byte)(data[i] - (hashKey * (i + 1)));
        }

        var value = BitConverter.ToSingle(rawData, 0);

        if (minus) {
            value = -value;
        }

        return value;
    }

    public static implicit operator GuardedFloat(float value) {
        return new GuardedFloat(value);
    }

    public static implicit operator float(GuardedFloat rhs) {
        return rhs.GetValue();
    }

    //*****
    public static GuardedFloat operator +(GuardedFloat c1, GuardedFloat c2) {
        var value = c1.GetValue() + c2.GetValue();
        return new GuardedFloat(value);
    }

    public static GuardedFloat operator -(GuardedFloat c1, GuardedFloat c2) {
        var value = c1.GetValue() - c2.GetValue();
        return new GuardedFloat(value);
    }

    public static GuardedFloat operator *(GuardedFloat c1, GuardedFloat c2) {
        var value = c1.GetValue() * c2.GetValue();
        return new GuardedFloat(value);
    }

    public static GuardedFloat operator /(GuardedFloat c1, GuardedFloat c2) {
        var value = c1.GetValue() / c2.GetValue();
        return new GuardedFloat(value);
    }
    
    public int CompareTo(GuardedFloat rhs) {
        if (GetValue() > rhs.GetValue()) {
            return 1;
        }
        else if (GetValue() < rhs.GetValue()) {
            return -1;
        }

        return 0;
    }

    public override string ToString() {
        return GetValue().ToString();
    }
}
