/*
 * Wraps a double as a currency amount in which NaN means undefined, exposed as the shared
 * UNDEFINED value. Equality treats two NaN amounts as equal, and CompareTo orders NaN below every
 * number, so sorting puts undefined amounts first. Text output uses two decimals by default and is
 * empty when the amount is undefined. Parse accepts an optional leading dollar sign.
 */
using System;


namespace DalleZo.Avalanche {

[Serializable]
public struct TCurrency: IComparable {
	
	private double myValue;

	public TCurrency(double val) {
		this.myValue = val;
	}
	
	// various conversions
	
	public static explicit operator double(TCurrency val) {
		return val.myValue;
	}
	
	public static double Max(double a, double b) {
		// Only a NaN first argument is skipped. Max(NaN, 3) gives 3, and Max(3, NaN) also gives 3
		// because 3 < NaN is false.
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
	
	public static TCurrency UNDEFINED = new TCurrency(double.NaN);
	
	public bool IsUndefined() {
		return double.IsNaN(myValue);
	}
	
	public bool IsDefined() {
		return !double.IsNaN(myValue);
	}
	
	public static bool operator==(TCurrency p1, TCurrency p2) {
		// Both sides undefined counts as equal, unlike a raw double comparison where NaN never
		// equals NaN.
		if (Value.IsDefined(p1) && Value.IsDefined(p2)) return (double) p1 == (double) p2;
		return Value.IsUndefined(p1) && Value.IsUndefined(p2);
	}
	
	public static bool operator!=(TCurrency p1, TCurrency p2) {
		return !(p1 == p2);
	}
	
	
	public override bool Equals(object other) {
		return other != null && other is TCurrency && this == (TCurrency) other;
	}
	
	public override int GetHashCode() {
		return myValue.GetHashCode();
	}
	

	
	public override string ToString() {
        return ToString(2);
	}

    public string ToString(int numDecDigits) {
        if (IsUndefined()) return "";
        // Rounds first, then prints exactly numDecDigits decimals, e.g. 1234.5 with 2 gives
        // "1234.50".
        return Math.Round(myValue, numDecDigits).ToString("f"+numDecDigits.ToString());        
    }
	
	public static TCurrency Parse(string txt) {
		// Only one leading dollar sign is removed. Null or non-numeric text reaches double.Parse
		// and throws.
		if (txt != null && txt.StartsWith("$")) {
			txt = txt.Substring(1);
		}
		double val = double.Parse(txt);
		return new TCurrency(val);  
	}

	public int CompareTo(object obj) {
		double my = myValue;
		double other =  ((TCurrency)obj).myValue;
		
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
