/*
 * Holds a clamped int as decimal digits, each shifted by a multiple of a random key, with the sign
 * stored separately. Init fixes the allowed range and sizes the digit array to the longer bound.
 * SetValue clamps and encodes, and GetValue decodes and checks that each digit and the range are
 * still plausible. A failed check pauses scaled game time and yields 0; operators, comparisons,
 * hashing and ToString all go through GetValue.
 */
using System;
using UnityEngine;

[Serializable]
public class GuardedInteger : IComparable<GuardedInteger> {
    public const int MIN = int.MinValue;
    public const int MAX = int.MaxValue;

    [SerializeField] private byte hashKey;
    [SerializeField] private byte[] data;
    [SerializeField] private int numberOfDigits;
    [SerializeField] private bool minus;

    [SerializeField] private int minimumValue = GuardedInteger.MIN;
    [SerializeField] private int maximumValue = GuardedInteger.MAX;

    public GuardedInteger() {
        data = null;
        Init(MIN, MAX);
    }

    public GuardedInteger(int value) {
        data = null;
        Init(MIN, MAX);
        SetValue(value);
    }


    public GuardedInteger(GuardedInteger rhs) {
        data = null;
        Init(MIN, MAX);

        SetValue(rhs.GetValue());
    }

    /// <summary>
    /// The value starts at 0 clamped into the range, so a range of 5 to 9 stores 5.
    /// </summary>
    public GuardedInteger(int minimumValue, int maximumValue) {
        data = null;
        Init(minimumValue, maximumValue);
    }

    private void Init(int minimumValue, int maximumValue) {
        if (data != null) {
            data = null;
        }
        this.minimumValue = Math.Max(GuardedInteger.MIN, minimumValue);
        this.maximumValue = Math.Min(GuardedInteger.MAX, maximumValue);

        minus = false;
        // The digit count comes from the longer of the two bounds, so a range of 0 to 999 gives 3
        // digits and the default full range gives 10.
        numberOfDigits = Math.Max(GetNumberOfDigitsOfIntegerExcludingSign(this.minimumValue), GetNumberOfDigitsOfIntegerExcludingSign(this.maximumValue));

        data = new byte[numberOfDigits];
        SetValue(0);
    }

    /// <summary>
    /// Rebuilds the digit array and discards the current value, which becomes 0 clamped into the
    /// new range.
    /// </summary>
    public void ResetMinMax(int minimumValue, int maximumValue) {
        Init(minimumValue, maximumValue);
    }

    public void SetValue(int value) {
        // Out-of-range input is clamped without notice; for example, 1234 in a 0 to 999 range is
        // stored as 999.
        value = Math.Max(value, minimumValue);
        value = Math.Min(value, maximumValue);

        if (value < 0) {
            minus = true;
            value = -value;
        }
        else {
            minus = false;
        }

        var rnd = new System.Random();
        hashKey = (byte)rnd.Next(0, 254);

        var digit = 0;
        // Digits are stored least significant first. With key 7, the value 42 over 3 digits
        // becomes 2+7, 4+14 and 0+21, that is 9, 18 and 21.
        for (int i = 0; i < numberOfDigits; ++i) {
            digit = (value % 10);
            value /= 10;
            data[i] = (byte)(digit + (hashKey * (i + 1)));
        }
    }


    public int GetValue() {
        // NOTE: 복구가 완전하지 않아서 자연스러운 결과가 나왔는지 확인한다.
        var isPreservesFine = false;

        var rawValue = 0;
        var temp = 0;
        // Reads from the most significant digit down: 21, 18 and 9 give 0, 4 and 2 after
        // subtraction, rebuilding 42. Any decoded byte above 9 is not a digit and marks the value
        // as inconsistent.
        for (int i = numberOfDigits - 1; i >= 0; --i) {
            temp = (byte)(data[i] - (hashKey * (i + 1)));
            if (temp > 9) {
                isPreservesFine = true;
                break;
            }

            rawValue *= 10;
            rawValue += temp;
        }

        if (minus) {
            rawValue = -rawValue;
        }

        if (rawValue < minimumValue) {
            isPreservesFine = true;
        }
        else if (rawValue > maximumValue) {
            isPreservesFine = true;
        }

        // For an inconsistent value, Time.timeScale is set to 0, which stops scaled time and
        // time-based waits, and 0 is returned instead of the decoded number.
        if (isPreservesFine) {
            Time.timeScale = 0;
            rawValue = 0;
        }

        return rawValue;
    }

    private int GetNumberOfDigitsOfIntegerExcludingSign(int value) {
        if (value < 0) {
            value = -value;
        }

        var digit = 1;
        while (value >= 10) {
            value /= 10;
            ++digit;
        }

        return digit;
    }

    public static implicit operator GuardedInteger(int value) {
        return new GuardedInteger(value);
    }

    public static implicit operator int(GuardedInteger rhs) {
        return rhs.GetValue();
    }

    /// <summary>
    /// Negative values wrap in an unchecked cast, so -1 becomes 4294967295.
    /// </summary>
    public static implicit operator uint(GuardedInteger rhs) {
        return (uint)rhs.GetValue();
    }

    //*****
    public static GuardedInteger operator +(GuardedInteger c1, GuardedInteger c2) {
        // Results are built with the full int range; the operands' own minimum and maximum are not
        // carried over.
        var value = c1.GetValue() + c2.GetValue();
        return new GuardedInteger(value);
    }

    public static GuardedInteger operator -(GuardedInteger c1, GuardedInteger c2) {
        var value = c1.GetValue() - c2.GetValue();
        return new GuardedInteger(value);
    }

    public static GuardedInteger operator *(GuardedInteger c1, GuardedInteger c2) {
        var value = c1.GetValue() * c2.GetValue();
        return new GuardedInteger(value);
    }

    public static GuardedInteger operator /(GuardedInteger c1, GuardedInteger c2) {
        var value = c1.GetValue() / c2.GetValue();
        return new GuardedInteger(value);
    }

    //******
    public static bool operator ==(GuardedInteger c1, GuardedInteger c2) {
        return (c1.GetValue() == c2.GetValue());
    }

    public static bool operator !=(GuardedInteger c1, GuardedInteger c2) {
        return !(c1 == c2);
    }

    public static bool operator ==(GuardedInteger c1, int c2) {
        return (c1.GetValue() == c2);
    }

    public static bool operator !=(GuardedInteger c1, int c2) {
        return !(c1 == c2);
    }

    public static bool operator ==(int c1, GuardedInteger c2) {
        return (c1 == c2.GetValue());
    }

    public static bool operator !=(int c1, GuardedInteger c2) {
        return !(c1 == c2);
    }

    public override bool Equals(object obj) {
        if (obj == null) {
            return false;
        }

        GuardedInteger l = obj as GuardedInteger;
        // Casting to object makes this a reference null check, because the overloaded != would
        // call GetValue on null.
        if((object)l != null) {
            return this== l;
        }

        int? r = obj as int?;
        if(r != null) {
            return this==r;
        }

        return false;
    }

    /// <summary>
    /// Returns the decoded value, so instances that are equal under == share a hash code.
    /// </summary>
    public override int GetHashCode() {
        return GetValue();
    }

    public int CompareTo(GuardedInteger rhs) {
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
