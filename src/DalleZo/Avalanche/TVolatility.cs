/*
 * Wraps a double volatility in which NaN means undefined, with two text forms: a plain fraction or
 * a percentage. The static FormatInPercents switch, shared by every instance, picks which form the
 * parameterless ToString uses. Parse reads either form back and turns anything it cannot read into
 * UNDEFINED instead of throwing. Equality and ordering follow the other value wrappers: NaN equals
 * itself and sorts below all numbers.
 */
using System;


namespace DalleZo.Avalanche {

[Serializable]
public struct TVolatility : IComparable {
    
    /// <summary>
    /// Read on each parameterless ToString call, so changing it alters the output of every instance
    /// from then on.
    /// </summary>
    public static bool FormatInPercents = false;

    private double myValue;

    public TVolatility(double val) {
        this.myValue = val;
    }

    // various conversions
    
    public static explicit operator double(TVolatility val) {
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
    public static readonly TVolatility UNDEFINED = new TVolatility(double.NaN);
    
    public bool IsUndefined() {
        return double.IsNaN(myValue);
    }
    
    public bool IsDefined() {
        return !double.IsNaN(myValue);
    }
    
    public static bool operator==(TVolatility p1, TVolatility p2) {
        if (Value.IsDefined(p1) && Value.IsDefined(p2)) return (double) p1 == (double) p2;
        return Value.IsUndefined(p1) && Value.IsUndefined(p2);
    }
    
    public static bool operator!=(TVolatility p1, TVolatility p2) {
        return !(p1 == p2);
    }
    
    
    public override bool Equals(object other) {
        return other != null && other is TVolatility && this == (TVolatility) other;
    }
    
    public override int GetHashCode() {
        return myValue.GetHashCode();
    }

    public string ToString(int nDecDigits, bool inPercents) {
        if (IsUndefined()) return "";
        if (inPercents) {
            // The percent form multiplies by 100 before formatting and then appends the percent
            // sign.
            return (myValue*100.0).ToString("f" + nDecDigits.ToString()) + "%"; 
        } else {
            return myValue.ToString("f" + nDecDigits.ToString());
        }
    }

    public override string ToString() {
        // Two decimals for percents, four otherwise, e.g. 0.25 prints as "25.00%" or "0.2500".
        if (FormatInPercents) return ToString(2, true);
        else return ToString(4, false);
    }

    /// <summary>
    /// Parses string output of ToString method above
    /// in either format
    /// </summary>
    /// <param name="txt"></param>
    /// <returns></returns>
    /// 
    public static TVolatility Parse(string txt) {
        try {
            double val;
            // A trailing percent sign marks the percent form and divides by 100, so "25.00%" gives
            // 0.25; the number part is trimmed first.
            if (txt.EndsWith("%")) {
                string numTxt = txt.Substring(0, txt.Length-1).Trim();
                double num = double.Parse(numTxt);
                val = num/100;
            } else val = double.Parse(txt);
            return new TVolatility(val);
        } catch {
            return TVolatility.UNDEFINED;
        }
    }
    
    public int CompareTo(object obj) {
        double my = myValue;
        double other =  ((TVolatility)obj).myValue;
        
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
            myValue = value;
        }
    }
}

}
