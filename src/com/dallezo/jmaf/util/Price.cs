using System;


namespace com.dallezo.jmaf.util
{
    /// <summary>
    /// A Price value. 
    /// </summary>
    public class Price : ConstPrice
    {
        /// <summary>
        /// Constructs an invalid Price object.
        /// </summary>
        public Price()
            : base()
        {

        }

        /// <summary>
        /// Constructs an Price object with the specified value.
        /// </summary>
        /// <param name="value">The value for the Price object.</param>
        public Price(double value)
            : base(value)
        {

        }

        /// <summary>
        /// Will return the double representation of the Price value. You should NOT use this method to format the values 
        /// for display, use FormatDefinition.FormatPrice() instead.
        /// </summary>
        public override String ToString()
        {
            // Formats with the current culture. This is for debugging, not display.
            return Convert.ToString(myValue);
        }

        /// <summary>
        /// Allows implicit conversion of Price type to double.
        /// </summary>
        /// <param name="p">Price instance.</param>
        /// <returns>double.</returns>
        public static implicit operator double(Price p)
        {
            // A null Price throws here. An undefined Price converts to NaN.
            return p.Value;
        }

        /// <summary>
        /// Gets the maximum value of a series of Prices.
        /// </summary>
        /// <returns>The maximum value of the series of Prices.</returns>
        public static double Max(double a, double b)
        {
            // Only a NaN first argument is skipped. A NaN second argument fails both comparisons,
            // so a is returned.
            if (Double.IsNaN(a)) return b;
            return a < b ? b : a;
        }

        /// <summary>
        /// Gets the minimum value of a series of Prices.
        /// </summary>
        /// <returns>The minimum value of the series of Prices.</returns>
        public static double Min(double a, double b)
        {
            if (Double.IsNaN(a)) return b;
            return a > b ? b : a;
        }

        public static int Min(int a, int b)
        {
            // Undefined ints are skipped, so Min(undefined, 5) is 5, not int.MinValue.
            if (a == undefinedInt) return b;

            if (b == undefinedInt) return a;


            return a < b ? a : b;
        }

        public static int Max(int a, int b)
        {
            if (a == undefinedInt) return b;

            if (b == undefinedInt) return a;

            return a > b ? a : b;
        }

        public static long Min(long a, long b)
        {
            if (a == undefinedLong) return b;

            if (b == undefinedLong) return a;

            return a < b ? a : b;
        }

        public static long Max(long a, long b)
        {
            if (a == undefinedLong) return b;

            if (b == undefinedLong) return a;

            return a > b ? a : b;
        }

        /// <summary>
        /// Gets the undefined value for the specified class.
        /// The supported classes (other that Price) is double, int 
        /// and long.
        /// </summary>
        /// <param name="type"> The class name.</param>
        /// <returns>The undefined value as an object. Which then needs to be cast to the correct type</returns>
        public static Object GetUndefinedFor(System.Type type)
        {
            // Returns NaN for double, MinValue for int and long, false for bool, and null for any
            // other type.
            if (type == typeof(double)) return double.NaN;
            if (type == typeof(Int32)) return Int32.MinValue;
            if (type == typeof(Int64)) return Int64.MinValue;
            if (type == typeof(Boolean)) return false;
            return null;
        }

        /// <summary>
        /// Gets the undefined value of the Price class.
        /// </summary>
        public static readonly Double undefined = Double.NaN;

        public static bool IsUndefined(double price)
        {
            // Any NaN counts as undefined, not only the undefined constant.
            return Double.IsNaN(price);
        }

        public static bool IsDefined(double price)
        {
            return !Double.IsNaN(price);
        }

        public static double GetDefined(double price, double dflt)
        {
            return IsDefined(price) ? price : dflt;
        }

        /// <summary>
        /// Gets the undefined value of the Integer class.
        /// </summary>
        public static readonly Int32 undefinedInt = unchecked((int)0x80000000);
        public static bool IsUndefined(int val)
        {
            return val == undefinedInt;
        }

        public static bool IsDefined(int val)
        {
            return val != undefinedInt;
        }

        /// <summary>
        /// Gets the undefined value of the Long class.
        /// </summary>
        public static readonly Int64 undefinedLong = unchecked((long)0x8000000000000000L);
        public static bool IsUndefined(long val)
        {
            return val == undefinedLong;
        }
        public static bool IsDefined(long val)
        {
            return val != undefinedLong;
        }

        /// <summary>
        /// Treat undefined as if it were 0.
        /// </summary>
        public static int Accumulate(int val1, int val2)
        {
            if (IsUndefined(val1)) return val2;
            if (IsUndefined(val2)) return val1;

            // Two defined values are added without an overflow check, and the sum can land on the
            // undefined marker.
            return val1 + val2;
        }

        /// <summary>
        /// Treat undefined as if it were 0.
        /// </summary>
        public static long Accumulate(long val1, long val2)
        {
            if (IsUndefined(val1)) return val2;
            if (IsUndefined(val2)) return val1;

            return val1 + val2;
        }

        public static double ToDouble(int val)
        {
            return IsUndefined(val) ? undefined : val;
        }

        public static double ToDouble(long val)
        {
            return IsUndefined(val) ? undefined : val;
        }

        public static bool Equal(double v1, double v2)
        {
            // Plain == means NaN never equals NaN, even when both prices are undefined.
            return v1 == v2;
        }
    }
}
