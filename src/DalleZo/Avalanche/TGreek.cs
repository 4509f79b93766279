/*
 * Wraps a double greek value in which NaN means undefined, together with a flag carried alongside
 * it. The flag only travels with the value: equality, hashing and comparison read the double
 * alone, so two values that differ only in the flag are equal. Text output rounds to four decimals
 * by default and can scale the value first. The result is empty when either the value or the scale
 * is NaN.
 */
using System;


namespace DalleZo.Avalanche {

[Serializable]
public struct TGreek : IComparable {
    public static TGreek UNDEFINED = new TGreek(double.NaN);

    private double myValue;
    /// <summary>
    /// Set only by the two-argument constructor; the one-argument constructor, UNDEFINED and Parse
    /// all leave it false.
    /// </summary>
    private bool myIsFormatted;

    public TGreek(double val) {
        this.myValue = val;
        myIsFormatted = false;
    }

    public TGreek(double val, bool isFormatted) {
        this.myValue = val;
        myIsFormatted = isFormatted;
    }

    // various conversions

    public static explicit operator double(TGreek val) {
        return val.myValue;
    }

    public static double Max(double a, double b) {
        if (double.IsNaN(a)) return b;
        else if (a < b) return b;
        else return a;
    }

    public static double Min(double a, double b) {
        if (double.IsNaN(a)) return b;
        else if (a > b) return b;
        else return a;
    }

    // fuctions

    public bool IsUndefined() {
        return double.IsNaN(myValue);
    }

    public bool IsDefined() {
        return !double.IsNaN(myValue);
    }

    public static bool operator==(TGreek p1, TGreek p2) {
        // Both sides undefined counts as equal, since a raw NaN comparison would be false.
        if (Value.IsDefined(p1) && Value.IsDefined(p2)) return (double) p1 == (double) p2;
        return Value.IsUndefined(p1) && Value.IsUndefined(p2);
    }

    public static bool operator!=(TGreek p1, TGreek p2) {
        return !(p1 == p2);
    }


    public override bool Equals(object other) {
        return other != null && other is TGreek && this == (TGreek) other;
    }

    public override int GetHashCode() {
        return myValue.GetHashCode();
    }
    
    public override string ToString() {
        return ToString(4, 1.0);
    }

    public string ToString(int numDigits) {
        return ToString(numDigits, 1.0);
    }

    public string ToString(int numDigits, double multiplyer) {
        if (IsUndefined() || double.IsNaN(multiplyer)) return "";
        // Scales, then rounds, then prints exactly numDigits decimals, e.g. 0.5 with 1 digit and
        // multiplier 100 gives "50.0".
        return Math.Round(myValue*multiplyer, numDigits).ToString("f"+numDigits.ToString());
    }

    public static TGreek Parse(string txt) {
        // Accepts plain numeric text only; no sign or suffix is stripped, and bad or null text
        // throws from double.Parse.
        double val = double.Parse(txt);
        return new TGreek(val);  
    }


    public int CompareTo(object obj) {
        double my = myValue;
        double other =  ((TGreek)obj).myValue;
        
        // Undefined sorts below every defined value and equal to another undefined one; a
        // non-TGreek argument fails the cast.
        if (double.IsNaN(my)) {
            if (!double.IsNaN(other)) { return -1; // NaN is less than other
            } else { return 0; // NaN is equal to NaN; needs to be handled since NaN == NaN is false
            }
        } else if (double.IsNaN(other)) { return +1; // Other is NaN; other is less
        } else {
            if (my == other) return 0;
            if (my > other) return +1;
            return -1;
        }
    }

    public double DoubleValue {
        get{
            return myValue;
        }
        set {
            // Replaces the number but keeps the formatted flag.
            myValue = value;
        }
    }
    
    /// <summary>
    /// Represented IsFormatted state allows various avalanche components to determine if they thinki they can convert
    /// value into percents, negate if necessary and compute bounds as [-1; 1] range.
    /// </summary>
    public bool IsFormatted {
        get { return myIsFormatted; }
    }
}

}
