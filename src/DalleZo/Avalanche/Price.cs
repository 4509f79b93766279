using System;

namespace DalleZo.Avalanche {

/// <summary>
/// A price that may be undefined, held as NaN. A price built from a raw integer also keeps that
/// integer, but only in memory, because both raw fields are non-serialized.
/// </summary>
[Serializable]
public struct Price : IComparable {

	public Price(double val) {
		this.myValue = val;
		this.myRawIntDefined = false;
		this.myRawInt = 0;
	}

	/// <summary>
	/// Example: rawInt 12345 with multiplyer 0.01 gives a value of 123.45 and keeps 12345 as the
	/// raw int.
	/// </summary>
	public Price(int rawInt, double multiplyer) {
		this.myValue = rawInt * multiplyer;
		this.myRawIntDefined = true;
		this.myRawInt = rawInt;
	}

	// various conversions

	public static explicit operator double(Price val) {
		return val.myValue;
	}

	public double AsDouble {
		get {
			return myValue;
		}
		// Setting the double leaves the raw int and its flag unchanged, so the two can stop
		// agreeing.
		set {
			myValue = value;
		}
	}

	private double myValue;

	public static double Max(double a, double b) {
		// Only a NaN in the first argument is skipped; a NaN in the second argument can still be
		// returned.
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

	public static Price UNDEFINED = new Price(double.NaN);

	public bool IsUndefined() {
		return double.IsNaN(myValue);
	}

	public bool IsDefined() {
		return !double.IsNaN(myValue);
	}

	/// <summary>
	/// Two undefined prices compare equal here, unlike a plain double comparison where NaN never
	/// equals NaN.
	/// </summary>
	public static bool operator==(Price p1, Price p2) {
		if (Value.IsDefined(p1) && Value.IsDefined(p2)) return (double) p1 == (double) p2;
		return Value.IsUndefined(p1) && Value.IsUndefined(p2);
	}

	public static bool operator!=(Price p1, Price p2) {
		return !(p1 == p2);
	}

	public override bool Equals(object other) {
		return other != null && other is Price && this == (Price) other;
	}

	/// <summary>
	/// Equal values give equal hashes, and every NaN hashes the same because double.GetHashCode
	/// folds NaNs together.
	/// </summary>
	public override int GetHashCode() {
		return myValue.GetHashCode();
	}

	/// <summary>
	/// Throws InvalidCastException when obj is not a Price, and NullReferenceException when obj is
	/// null.
	/// </summary>
	public int CompareTo(object obj) {
		double my = myValue;
		double other = ((Price) obj).myValue;

		if (double.IsNaN(my)) {
			if (!double.IsNaN(other)) {
				return -1; // NaN is less than other
			} else {
				return 0; // NaN is equal to NaN; needs to be handled since NaN == NaN is false
			}
		} else if (double.IsNaN(other)) {
			return +1; // Other is NaN; other is less
		} else {
			if (my == other) return 0;
			if (my > other) return +1;
			return -1;
		}
	}

	/// <summary>
	/// Returns underlying raw integer value. Raw integer  is a price multiplied by some multyplyer.
	/// Call RawIntDefined first to find out if raw value has been defined.
	/// </summary>
	///

	public int RawInt {
		get {
			return myRawInt;
		}
	}

	/// <summary>
	///  Returns true if Price has underlying raw integer, i.e. if it has been created from
	///  underlying raw int.
	/// </summary>
	///
	public bool RawIntDefined {
		get {
			return myRawIntDefined;
		}
	}

	/// <summary>
	///  Returns string representation of raw integer. Returns "*" if underlying raw integer hasn't been defined.
	/// </summary>
	///
	public string RawIntString {
		get {
			if (myRawIntDefined) {
				return myRawInt.ToString();
			} else {
				return "*";
			}
		}
	}


	/// <summary>
	/// Compares two Prices with key in mind that we must account for rounding errors when comparing 
	/// this sort of quantities.
	/// </summary>
	/// <param name="p1"></param>
	/// <param name="p2"></param>
	/// <returns></returns>
	///
	public static int SoftCompare(Price p1, Price p2) {
		// NOTE: this function can easily be extended to other types
		return Value.SoftCompare(p1, p2);
	}

	/// <summary>
	/// After deserialization this is zero and RawIntDefined is false, whatever it was before.
	/// </summary>
	[NonSerialized]
	private int myRawInt;

	[NonSerialized]
	private bool myRawIntDefined;

	public override string ToString() {
		return ((double) this).ToString();
	}

}
}
