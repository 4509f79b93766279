using System;

using DalleZo.Utility;

namespace DalleZo.Avalanche {
	/// <summary>
	/// Defines undefined values and utility functions over these values. 
	/// <para>
	/// Any number of functions can be added do this class as it progresses.	
	/// </para>
	/// </summary>
	/// 
	public abstract class Value {

		/// <summary>
		/// Time set to 1970/01/01. 
		/// Used in computations as a start value for our time(s).
		/// </summary>
        public static DateTime DateTimeZero = new DateTime(1970, 1, 1);


		/// <summary>
		/// Because NaN never equals itself, tests against this constant must use IsUndefined and
		/// never ==.
		/// </summary>
		public const double UndefinedDouble = double.NaN;
		/// <summary>
		/// The minimum value acts as the undefined marker, so Int32.MinValue itself cannot be
		/// stored as a real value.
		/// </summary>
		public const int UndefinedInt = Int32.MinValue;
		public const long UndefinedLong = Int64.MinValue;
		public const float UndefinedFloat = float.NaN;

		public static readonly Price UndefinedPrice = Price.UNDEFINED;
		public static readonly TVolatility UndefinedVolatility = TVolatility.UNDEFINED;
		public static readonly TGreek UndefinedGreek = TGreek.UNDEFINED;
		public static readonly TCurrency UndefinedCurrency = TCurrency.UNDEFINED;

		public static readonly DateTime UndefinedDateTime = DateTime.MinValue;
		public static readonly Date UndefinedDate = Date.Undefined;		
		public static TimeSpan UndefinedTimeSpan = TimeSpan.MinValue;
		

		public static bool IsDefined (Price p) { return p.IsDefined(); }
		public static bool IsUndefined (Price p) { return p.IsUndefined(); }

		public static bool IsDefined (TVolatility p) { return p.IsDefined(); }
		public static bool IsUndefined (TVolatility p) { return p.IsUndefined(); }

		public static bool IsDefined (TGreek p) { return p.IsDefined(); }
		public static bool IsUndefined (TGreek p) { return p.IsUndefined(); }

		public static bool IsDefined (TCurrency p) { return p.IsDefined(); }
		public static bool IsUndefined (TCurrency p) { return p.IsUndefined(); }

		public static bool IsDefined (double p) { return !double.IsNaN(p); }
		/// <summary>
		/// Works because every comparison involving NaN is false, so only NaN fails both tests.
		/// </summary>
		public static bool IsUndefined (double p) { return IsNaN(p); }


		public static bool IsNaN(double d) {
			bool less = (d < 0.0);
			bool notLess = (d >= 0.0);
			if (!(less || notLess)) {
				return true;
			} else {
				return false;
			}
		}


		public static bool IsDefined (float p) { return !float.IsNaN(p); }
		public static bool IsUndefined (float p) { return float.IsNaN(p); }

		public static bool IsDefined (DateTime t) { return (t != DateTime.MinValue); }
		public static bool IsUndefined (DateTime t) { return (t == DateTime.MinValue); }
		
		public static bool IsDefined (int i) { return i != UndefinedInt; }
		public static bool IsUndefined (int i) { return i == UndefinedInt; }

		public static bool IsDefined (long l) { return l != UndefinedLong; }
		public static bool IsUndefined (long l) { return l == UndefinedLong; }

		public static bool IsUndefined (Date d) { return d.IsUndefined; }
		public static bool IsDefined (Date d) { return d.IsDefined; }

		/// <summary>
		/// These use reference comparison, because InstrumentType does not overload ==.
		/// </summary>
		public static bool IsUndefined (InstrumentType type) { return type == InstrumentType.UNKNOWN_TYPE; }
		public static bool IsDefined (InstrumentType type) { return type != InstrumentType.UNKNOWN_TYPE; }

		public static bool IsDefined (DateOrDateTime d) { return !d.IsUndefined; }
		public static bool IsUndefined (DateOrDateTime d) { return d.IsUndefined; }
		
		public static bool IsDefined (TimeSpan ts) { return ts != Value.UndefinedTimeSpan; }
		public static bool IsUndefined (TimeSpan ts) { return ! IsDefined(ts); }


		/// <summary>
		/// Returns an undefined value for a given type that must one of our value types 
		/// from this file (Price, TVolatility etc) Returns null if given a unkown type as an argument.
		/// </summary>
		/// <param name="t"></param>
		/// <returns></returns>
		/// 
		public static object GetUndefinedFor(Type t) {
			// Value types are returned boxed, and an unknown type gives null.
			if (t == typeof(Price)) {
                return Value.UndefinedPrice;
			} else if (t == typeof(TVolatility)) {
                return Value.UndefinedVolatility;
			} else if (t == typeof(TGreek)) {
                return Value.UndefinedGreek;
			} else if (t == typeof(TCurrency)) {
                return Value.UndefinedCurrency;
			} else if (t == typeof(InstrumentType)) {
                return InstrumentType.UNKNOWN_TYPE;
			} else if (t == typeof(DateTime)) {
                return Value.UndefinedDateTime;
			} else if (t == typeof(double)) {
                return double.NaN;
			} else if (t == typeof(int)) {
                return Value.UndefinedInt;
			} else if (t == typeof(long)) {
                return Value.UndefinedLong;
			} else if (t == typeof(string)) {
                return "";
			} else if (t == typeof(Date)) {
                return Value.UndefinedDate;
			} else if (t == typeof(DateOrDateTime)) {
                return DateOrDateTime.Undefined;
			} else if (t == typeof(char)) {
                return ' ';
			} else if (t == typeof(bool)) {
                return false;
			} else if (t == typeof(SymbolName)) {
                return new SymbolName("");
			} 

			return null;
		}

		/// <summary>
		/// Returns max(a, b), where max returns non-NaN number if one argument is NaN,
		/// or returns NaN for both NaN arguments.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		/// 
		public static double Max(double a, double b) {
			// Unlike the Price.Max helper, a NaN is skipped in either position.
			if (IsUndefined(a)) return b;
			if (IsUndefined(b)) return a;
			if (a > b) return a; 
			return b;
		}

		/// <summary>
		/// Returns min(a, b), where min returns non-NaN number if one argument is NaN,
		/// or returns NaN for both NaN arguments.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		/// 
		public static double Min(double a, double b) {
			if (IsUndefined(a)) return b;
			if (IsUndefined(b)) return a;
			if (a < b) return a; 
			return b;
		}

		public static Price Max(Price a, Price b) {
            return new Price(Max((double) a, (double) b));
		}

		public static DateTime Max(DateTime a, DateTime b) {
			    if (a >= b) return a;
			    return b;
		    }

		public static Price Min(Price a, Price b) {
            return new Price(Min((double) a, (double) b));
		}

		/// <summary>
		/// Permits undefined arguments, and in that case returns the other argument,
		/// returns undefined only if both arguments were undefined.
		/// </summary>
		/// <param name="i1"></param>
		/// <param name="i2"></param>
		/// <returns></returns>
		public static int Add(int i1, int i2) {
			// Does not check for overflow, so defined sums wrap in an unchecked context.
			if (IsUndefined(i1)) return i2;
			if (IsUndefined(i2)) return i1;
			return i1 + i2;
		}

		public static long Add(long l1, long l2) {
			if (IsUndefined(l1)) return l2;
			if (IsUndefined(l2)) return l1;
			return l1 + l2;
		}

		/// <summary>
		/// NaN==NaN by supposition.
		/// 
		/// Equality test works as correlated to IsUndefined methods. 
		/// They have to be in sync because we access via these methods when battling 
		/// with undefined value propagation.
		/// </summary>
		/// <param name="d1"></param>
		/// <param name="d2"></param>
		/// <returns></returns>
		/// 
		public static bool Equal(double d1, double d2) {
			// Kept in step with IsUndefined, so NaN counts as equal to NaN.
			if (IsDefined(d1) && IsDefined(d2)) return d1 == d2;
			return IsUndefined(d1) && IsUndefined(d2);
		}

		public static double ToDouble(int val) {
			if (IsDefined(val)) return val;
			return double.NaN;
		}

		public static double ToDouble(long val) {
			if (IsDefined(val)) return val;
			return double.NaN;
		}

        public static double ToDouble(string val)
        {
            try
            {
                double result;
                // Example: "12.5 %" gives 0.125. Null or unparsable input gives NaN.
                if (val.EndsWith("%"))
                {
                    // take care of percent
                    string new_val = val.Substring(0, val.Length - 1).Trim();
                    double part = double.Parse(new_val);
                    result = part / 100;
                }
                else
                {
                    result = double.Parse(val);
                }
                return result;
		    } catch {
			    return double.NaN;
		    }
	    }

		public static DateTime ToDateTime(Date d) {
			if (d != UndefinedDate) return Date.ToDateTime(d);
			return UndefinedDateTime;
		}

		public static Date ToDate(DateTime t) {
			if (t != UndefinedDateTime) return Date.From(t);
			return UndefinedDate;
		}
		
		
		/// <summary>
		/// Compares two doubles and returns either 0, if they are found to be within a very small distance from each other,
		/// or, otherwise sign(d1-d2) like int.CompareTo does, if they are not soft equal. Undefined numbers are considered
		/// smaller than any defined numbers.
		/// </summary>
		/// <param name="d1"></param>
		/// <param name="d2"></param>
		/// <returns></returns>
		/// 
		public static int SoftCompare(double d1, double d2) {
			if (Double.IsNaN(d1)) {
				if (!Double.IsNaN(d2)) {
					return -1; //NaN is less then anything else
				} else {
					return 0; //NaN is equal to NaN; needs to be handled since NaN == NaN is false
				}
			} else if (Double.IsNaN(d2)) {
				return +1; //other is NaN; other is less
			}
			
			double eps = d1-d2;			
			// The tolerance is relative, one part in 10^10 of the smaller magnitude. If either
			// value is 0, delta is 0, so only exact equality returns 0.
			double delta = Math.Min(Math.Abs(d1), Math.Abs(d2))/10000000000.0; //Cannot be (almost) zero
			
			if (Math.Abs(eps) < delta) {
				return 0; //Too close
			} else {
				// For ±Infinity, eps can be NaN, and Math.Sign then throws ArithmeticException.
				return Math.Sign(eps); 
			} 		
		}
		
		/// <summary>
		/// This should be safe
		/// </summary>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <returns></returns>
		/// 
		public static int SoftCompare(Price p1, Price p2) {
			return SoftCompare(p1.AsDouble, p2.AsDouble);
		}
		
		/// <summary>
		/// This should be safe
		/// </summary>
		/// <param name="v1"></param>
		/// <param name="v2"></param>
		/// <returns></returns>
		/// 
		public static int SoftCompare(TVolatility v1, TVolatility v2) {
			return SoftCompare(v1.DoubleValue, v2.DoubleValue);
		}
		
		/// <summary>
		/// This should be safe
		/// </summary>
		/// <param name="g1"></param>
		/// <param name="g2"></param>
		/// <returns></returns>
		/// 
		public static int SoftCompare(TGreek g1, TGreek g2) {
			return SoftCompare(g1.DoubleValue, g2.DoubleValue);
		}
		
		/// <summary>
		/// In the worst case we let SoftCompare do the job, however we may override it with 
		/// much faster and efficient hardcore comparisons
		/// </summary>
		/// <param name="d1"></param>
		/// <param name="d2"></param>
		/// <returns></returns>
		/// 
		public static bool IsSoftEqual(double d1, double d2) {
			return (SoftCompare(d1, d2) == 0);
		}
		
		public static bool IsSoftEqual(Price p1, Price p2) {
			return (SoftCompare(p1, p2) == 0);
		}

		public static bool IsSoftEqual(TVolatility v1, TVolatility v2) {
			return (SoftCompare(v1, v2) == 0);
		}

		public static bool IsSoftEqual(TGreek g1, TGreek g2) {
			return (SoftCompare(g1, g2) == 0);
		}
	}
}
