/*
 * Converts prices between doubles and text in three styles chosen by a ValueDisplayFormat: plain
 * invariant decimals, a 'classic' all-digit form and a 'pretty' separated form. PriceFormatterBase
 * owns the public Format and Parse entry points. They handle undefined or empty input, dispatch on
 * the format, and turn any exception thrown by a parser into Price.UNDEFINED. It also supplies
 * shared rounding, sign and min-move helpers. Each derived formatter fixes its scale in its
 * constructor and implements the classic and pretty pair, using decimal digits, one denominator,
 * or a primary and a secondary denominator. Truncated variants snap values to steps of 2.5 units
 * of the finest scale.
 */
using System;
using System.Globalization;

namespace DalleZo.Avalanche
{
	#region PriceFormatterBase

	/// <summary>
	/// Base class for derived price formatters
	/// </summary>
	[Serializable] 
    public abstract class PriceFormatterBase : IPriceFormatter
	{
		#region Implementation
		protected PriceFormatterBase()
		{
		}

		protected abstract string Format_Classic( double p);
		protected abstract double Parse_Classic( string s);

		protected abstract string Format_Pretty( double p);
		protected abstract double Parse_Pretty( string s);
		#endregion


		#region IPriceFormater
        public abstract string Describe();

        public abstract bool IsTruncated { get; }

        /// <summary>
        /// Uses the global FormatDefinition.ValueDisplayFormat, so the output changes whenever that
        /// setting changes.
        /// </summary>
        public string Format(Avalanche.Price p)
		{
			return Format( p, FormatDefinition.ValueDisplayFormat);
		}

		/// <summary>
		/// Undefined prices give an empty string. Any format value other than Classic or Pretty,
		/// Decimal included, goes to Format_Decimal with myDefaultDecimalDigits.
		/// </summary>
		public string Format( Price p, DalleZo.Avalanche.ValueDisplayFormat fmt)
		{
			if( p.IsUndefined())
			{
				return "";
			}
			else
			{
				switch( fmt)
				{
					case DalleZo.Avalanche.ValueDisplayFormat.Classic:
						return Format_Classic( (double)p);
					case DalleZo.Avalanche.ValueDisplayFormat.Pretty:
						return Format_Pretty( (double)p);
					case DalleZo.Avalanche.ValueDisplayFormat.Decimal:
						return Format_Decimal( (double)p);
					default:
						return Format_Decimal( (double)p);
				}
			}
		}

		/// <summary>
		/// Picks the parser from the global format plus the text itself. In Decimal mode it uses
		/// the invariant decimal parser. Otherwise an all-digit string (see IsClassic) is read as
		/// classic and anything else as pretty, so "10116" and "101'16" are both accepted. Null or
		/// empty input, and any exception thrown by a parser, give Price.UNDEFINED.
		/// </summary>
		public Price Parse( string s)
		{
			if( s == null || s.Length == 0)
			{
				return Price.UNDEFINED;
			}
			else
			{
				try
				{
					double d;
					if( FormatDefinition.ValueDisplayFormat == DalleZo.Avalanche.ValueDisplayFormat.Decimal)
					{
						// Parse_Decimal does not throw; bad text yields NaN, which is passed on to
						// new Price rather than mapped to UNDEFINED here.
						d = Parse_Decimal( s);
					}
					else if( IsClassic( s))
					{
						d = Parse_Classic( s);
					}
					else
					{
						d = Parse_Pretty( s);
					}

					return new Price( d);
				}
				catch
				{
					return Price.UNDEFINED;
				}
			}
		}

		/// <summary>
		/// Parses price using specified <paramref name="fmt"/> (not current globally specified price format)
		/// </summary>
		public Price Parse( string s, DalleZo.Avalanche.ValueDisplayFormat fmt)
		{
			if( s == null || s.Length == 0)
			{
				return Price.UNDEFINED;
			}
			else
			{
				try
				{
					double d;

					// Unlike the one-argument overload, the string content is not inspected:
					// Decimal uses Parse_Decimal, Classic uses Parse_Classic, and Pretty or any
					// other value uses Parse_Pretty.
					if( fmt == ValueDisplayFormat.Decimal)
					{
						d = Parse_Decimal( s);
					}
					else if( fmt == ValueDisplayFormat.Classic)
					{
						d = Parse_Classic( s);
					}
					else
					{
						d = Parse_Pretty( s);
					}

					return new Price( d);
				}
				catch
				{
					return Price.UNDEFINED;
				}
			}
		}
		#endregion


		#region Helpers
		/// <summary>
		/// Default decimal digits for FormatDecimal
		/// </summary>
		protected int myDefaultDecimalDigits = -1;


		/// <summary>
		/// Formats with the digit count that each derived constructor stores in
		/// myDefaultDecimalDigits; the base field starts at -1.
		/// </summary>
		protected string Format_Decimal( double p)
		{
			return Format_Decimal( p, myDefaultDecimalDigits);
		}

		/// <summary>
		/// Rounds half-up with AdjustedRound before formatting, so the fixed-point string follows
		/// this class's rounding rather than ToString's. For example, 0.125 with 2 digits becomes
		/// 0.13 and prints "0.13".
		/// </summary>
		protected string Format_Decimal( double p, int numDecimals) 
		{
			// round number to specifyed number of digits after floating point
			double adjP = AdjustedRound( p, numDecimals);

			// negative number of digits means default formatting
			if( numDecimals < 0)
			{
				// Negative digit count means no fixed number of decimals; ToString here uses the
				// invariant culture.
				return adjP.ToString( NumberFormatInfo.InvariantInfo);
			}

			return adjP.ToString( "f" + numDecimals.ToString(), NumberFormatInfo.InvariantInfo);
		}

		/// <summary>
		/// Uses the invariant culture, so '.' is the decimal separator regardless of the machine's
		/// locale. Any parse failure, null included, comes back as NaN.
		/// </summary>
		protected double Parse_Decimal( string s)
		{
			try
			{
				return double.Parse( s, NumberFormatInfo.InvariantInfo);
			}
			catch
			{
				return double.NaN;
			}
		}

		/// <summary>
		/// Any non-digit other than a leading '-', such as a separator, makes the string
		/// non-classic; an empty string counts as classic.
		/// </summary>
		protected virtual bool IsClassic( string s)
		{
			// default implementation:
			// any string that contains a non-digit character after leading '-' is not a classic format
			foreach( char c in s.TrimStart( '-').ToCharArray())
			{
				if( !char.IsDigit( c))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Rounds to the nearest integer with halves going up toward positive infinity: 7.5 becomes
		/// 8 and -2.5 becomes -2.
		/// </summary>
		protected static double AdjustedRound( double d)
		{
			// workaround: applying implicit positive rounding for all .5 values
			double floorVal = Math.Floor( d);
			double fracVal = d - floorVal;

			bool doPositiveRound = fracVal >= 0.5;
			double ret = floorVal + (doPositiveRound ? 1 : 0);

			return ret;
		}

		/// <summary>
		/// Applies the same half-up rule at numDecimals digits. It scales by 10^numDecimals,
		/// rounds, scales back, then calls Math.Round to the same digits to drop binary noise left
		/// by the division. Example: 0.125 with 2 digits gives 12.5, then 13, then 0.13.
		/// </summary>
		protected static double AdjustedRound( double d, int numDecimals)
		{
			double mul = Math.Pow( 10, numDecimals);
			double val = d * mul;
			double floorVal = Math.Floor( val);
			double fracVal = val - floorVal;

			bool doPositiveRound = fracVal >= 0.5;
			double adjVal = floorVal + (doPositiveRound ? 1 : 0);
			double ret = Math.Round( adjVal / mul, numDecimals);

			return ret;
		}

		/// <summary>
		/// Rounds a non-multiple up to the next multiple of minMove; a zero step or an exact
		/// multiple returns val unchanged. Example: val 1270 with minMove 25 leaves 20 over, so
		/// 1270/25+1 = 51 and the result is 1275.
		/// </summary>
		protected static long ApplyMinMove( long val, long minMove)
		{
			if( minMove == 0)
			{
				return val;
			}

			long fracVal = val % minMove;
			if( fracVal == 0)
			{
				return val;
			}

			long minMoves = val / minMove + 1;
			long ret = minMoves * minMove;

			return ret;
		}

		/// <summary>
		/// Unlike the long overload, snaps to the nearest multiple (half up) rather than always up.
		/// Example: 1.3 with step 0.25 is 5.2 steps, which rounds to 5, giving 1.25.
		/// </summary>
		protected static double ApplyMinMove( double val, double minMove)
		{
			if( minMove == 0)
			{
				return val;
			}

			double minMoves = AdjustedRound( val / minMove);
			double ret = minMoves * minMove;

			return ret;
		}

		/// <summary>
		/// Maps a last digit onto the truncated marks 0, 2, 5 and 7 by rounding down to the nearest
		/// mark; values outside 0..9 give 0.
		/// </summary>
		protected static long AdjustTruncatedDigit( long truncDigit)
		{
			switch( truncDigit)
			{
				case 0:
				case 1:
					return 0;

				case 2:
				case 3:
				case 4:
					return 2;

				case 5:
				case 6:
					return 5;

				case 7:
				case 8:
				case 9:
					return 7;

				default:
					return 0;
			}
		}

		/// <summary>
		/// Replaces only the last decimal digit of truncVal with its mark, so 13 becomes 12 and 19
		/// becomes 17. A digit already on a mark returns the input unchanged.
		/// </summary>
		protected static long AdjustTruncatedIntValue( long truncVal)
		{
			long digit = truncVal % 10;
			long adjDigit = AdjustTruncatedDigit( digit);

			if( digit == adjDigit)
			{
				return truncVal;
			}

			long adjVal = truncVal - digit + adjDigit;

			return adjVal;
		}

		/// <summary>
		/// The loop stops one short of the end, so at least one character survives: "0008" becomes
		/// "8" and "000" becomes "0".
		/// </summary>
		protected static string RemoveLeadingZeros( string s)
		{
			int numZeros = 0;

			int n = s.Length - 1;
			for( int i = 0; i < n; ++i)
			{
				if( s[i] != '0')
				{
					break;
				}
				++numZeros;
			}

			return s.Substring( numZeros);
		}

		/// <summary>
		/// Consumes the whole leading run of '-', '+' and spaces, stopping at the first other
		/// character. An odd number of '-' means negative, so "- -5" leaves "5" and returns false.
		/// </summary>
		protected static bool ExtractSign( ref string s)
		{
			bool isNegative = false;

			int i = 0;
			for( i = 0; i < s.Length; ++i)
			{
				char c = s[i];
				if( c == '-')
				{
					// each '-' flips the sign
					isNegative = !isNegative;
				}
				else if( c == '+' || c == ' ')
				{
					// skip
				}
				else
				{
					break;
				}
			}

			if( i > 0)
			{
				s = s.Substring( i);
			}

			return isNegative;
		}

		/// <summary>
		/// Makes d non-negative and reports whether it was negative. NaN and zero, negative zero
		/// included, report false and stay as they are.
		/// </summary>
		protected static bool ExtractSign( ref double d)
		{
			if( d < 0)
			{
				d = Math.Abs( d);
				return true;
			}

			return false;
		}

		protected static string ApplySign( bool isNegative, string priceStr)
		{
			if( isNegative)
			{
				return "-" + priceStr;
			}

			return priceStr;
		}

		protected static double ApplySign( bool isNegative, double price)
		{
			if( isNegative)
			{
				return -price;
			}

			return price;
		}
		#endregion
	}

	#endregion PriceFormatterBase

	#region PriceFormatter_Decimal
	/// <summary>
	/// Formats prices with a fixed count of decimals. The classic form is the price scaled by
	/// 10^displayDecimals as an integer; the pretty form is the decimal text.
	/// </summary>
	[Serializable] 
	public class PriceFormatter_Decimal : PriceFormatterBase
	{
		#region Fields
		/// <summary>
		/// Digits kept when rounding the value. This may exceed myDisplayDecimals, in which case
		/// Format_Pretty cuts the extra digits off.
		/// </summary>
		private int myRoundDecimals;
		private int myDisplayDecimals;
		/// <summary>
		/// Equals 10^myDisplayDecimals and converts between the price and the classic integer.
		/// </summary>
		private double myDoubleToIntMultiplicator;

		private bool myIsTruncated;
		/// <summary>
		/// Snap step for truncated formatters, 2.5 units of the last display digit; zero otherwise.
		/// </summary>
		private double myTruncatedMinMove;

		private bool myUsingFLFormat;
		/// <summary>
		/// Custom pattern built only when the FL option is on and myRoundDecimals is below 4;
		/// otherwise it stays null.
		/// </summary>
		private string myFLFormatString;
		#endregion

		#region Implementation
		public PriceFormatter_Decimal( int numDecimals) : this( false, numDecimals)
		{
		}

		public PriceFormatter_Decimal( bool usingFLFormat, int numDecimals)
		{
			myRoundDecimals = numDecimals;
			myDisplayDecimals = numDecimals;
			myDoubleToIntMultiplicator = Math.Pow( 10.0, myDisplayDecimals);

			myIsTruncated = false;
			myTruncatedMinMove = 0;

			myUsingFLFormat = usingFLFormat;
			if( myUsingFLFormat && myRoundDecimals < 4)
			{
				// Required digits up to myRoundDecimals, then optional ones up to four in total: 2
				// decimals give "0.00##" and 0 gives "0.####".
				myFLFormatString = "0." + "0000".Substring( 0, myRoundDecimals) + "####".Substring( 0, 4 - myRoundDecimals);
			}
			myDefaultDecimalDigits = myDisplayDecimals;
		}

		/// <summary>
		/// Rounds to roundDecimals but shows dispDecimals, with no FL pattern and no truncation.
		/// </summary>
		public PriceFormatter_Decimal( int roundDecimals, int dispDecimals)
		{
			myRoundDecimals = roundDecimals;
			myDisplayDecimals = dispDecimals;
			myDoubleToIntMultiplicator = Math.Pow( 10.0, myDisplayDecimals);

			myIsTruncated = false;
			myTruncatedMinMove = 0;

			myDefaultDecimalDigits = myDisplayDecimals;
		}

		public PriceFormatter_Decimal( int numDecimals, bool isTruncated)
		{
			myRoundDecimals = numDecimals;
			myDisplayDecimals = numDecimals;
			myDoubleToIntMultiplicator = Math.Pow( 10.0, myDisplayDecimals);

			myIsTruncated = isTruncated;
			if( myIsTruncated)
			{
				// One quarter of the unit of the digit that truncated output drops; 3 display
				// decimals give a step of 0.0025.
				myTruncatedMinMove = 2.5 * Math.Pow( 10.0, -myDisplayDecimals);
			}
			else
			{
				myTruncatedMinMove = 0;
			}

			myDefaultDecimalDigits = myDisplayDecimals;
		}

		protected override string Format_Classic( double p)
		{
			bool isNegative = ExtractSign( ref p);

			double adjP = AdjustPriceValue( p);

			// Example with 3 display decimals, truncated: 1.235 snaps to 494 steps of 0.0025,
			// scales to 1235, and the last digit is dropped to give "123".
			long lv = (long)AdjustedRound( adjP * myDoubleToIntMultiplicator);
			if( myIsTruncated)
			{
				lv /= 10;
			}

			return ApplySign( isNegative, lv.ToString());
		}

		protected override double Parse_Classic( string s)
		{
			bool isNegative = ExtractSign( ref s);

			// long.Parse throws on non-numeric text, which the public Parse overloads turn into
			// Price.UNDEFINED.
			long lv = long.Parse( s);
			if( myIsTruncated)
			{
				// Restores the dropped digit as a multiple of 25 by rounding up: "127" becomes
				// 1270, then 1275, which is 1.275 at 3 display decimals.
				lv = ApplyMinMove( lv * 10, 25);
			}

			double p = lv / myDoubleToIntMultiplicator;

			return ApplySign( isNegative, p);
		}

		protected override string Format_Pretty( double p)
		{
			bool isNegative = ExtractSign( ref p);

			double adjVal = AdjustPriceValue( p);

			string s;
			// With no display decimals, the adjusted value is printed as a rounded integer. This
			// branch comes first, so truncation and the FL pattern are not applied in that case.
			if( myDisplayDecimals == 0)
			{
				s = ((long)AdjustedRound( adjVal)).ToString();
			}
			else if( myRoundDecimals > myDisplayDecimals)
			{
				// Cuts the extra digits rather than rounding them: with 4 round and 2 display
				// decimals, 1.2345 prints as "1.2345" and becomes "1.23".
				string l = adjVal.ToString( "f" + myRoundDecimals.ToString(), NumberFormatInfo.InvariantInfo);

				int ldn = myRoundDecimals - myDisplayDecimals;
				s = l.Substring( 0, l.Length - ldn);
			}
			else if( myUsingFLFormat && myFLFormatString != null)
			{
				// Applies the pattern to p itself rather than to the adjusted value.
				s = p.ToString( myFLFormatString, NumberFormatInfo.InvariantInfo);
			}
			else
			{
				s = adjVal.ToString( "f" + myDisplayDecimals.ToString(), NumberFormatInfo.InvariantInfo);

				if( myIsTruncated)
				{
					// Truncated output drops the last fixed digit, matching Format_Classic's
					// division by 10.
					s = s.Substring( 0, s.Length - 1);
				}
			}

			return ApplySign( isNegative, s);
		}

		protected override double Parse_Pretty( string s)
		{
			double val = Parse_Decimal( s);
			// Only truncated formatters adjust the parsed value, snapping it to the nearest
			// multiple of myTruncatedMinMove. Other formatters return the decimal as typed,
			// unrounded.
			if( myIsTruncated)
			{
				val = AdjustPriceValue( val);
			}

			return val;
		}


		/// <summary>
		/// Builds a multi-line summary for display, including the global format name read from
		/// FormatDefinition.
		/// </summary>
		public override string Describe()
		{
			return 
				"Decimal price formatter:" + "\n" +
				"Round to decimals: " + myRoundDecimals.ToString() + "\n" + 
				"Display decimals : " + myDisplayDecimals.ToString() + "\n" + 
				"Truncated        : " + (myIsTruncated ? "Yes" : "No") + "\n" + 
				"\n" + 
				"Global price formatting option: " + FormatDefinition.ValueDisplayFormatName + "\n" +  
				"Using eSignal's FL1, FL2, FL3 format: " + (myUsingFLFormat ? "Yes" : "No");
		}

		/// <summary>
		/// Truncated formatters snap to the nearest multiple of myTruncatedMinMove; all others
		/// round half-up to myRoundDecimals.
		/// </summary>
		private double AdjustPriceValue( double val)
		{
			double adjVal;
			if( myIsTruncated)
			{
				adjVal = ApplyMinMove( val, myTruncatedMinMove);
			}
			else
			{
				adjVal = AdjustedRound( val, myRoundDecimals);
			}

			return adjVal;
		}

		public override bool IsTruncated
		{
			get
			{
				return myIsTruncated;
			}
		}
		#endregion
	}
	#endregion PriceFormatter_Decimal

	#region PriceFormatter_OneFraction

	/// <summary>
	/// Writes prices as a whole part plus a numerator over one denominator, such as 32nds. The
	/// classic form concatenates the two, and the pretty form separates them with an apostrophe.
	/// </summary>
	[Serializable] 
	public class PriceFormatter_OneFraction : PriceFormatterBase
	{
		#region Implementation
		public PriceFormatter_OneFraction( int denominator)
		{
			myDenominator = denominator;
			// Sets the width of the numerator field to ceil(log10(denominator)): 32 gives 2, 8
			// gives 1 and 100 gives 2.
			myNumDigits = (int)Math.Ceiling( Math.Log10( (double)myDenominator));
			myIsTruncated = false;
			myMinMove = calcMinMove( denominator, false);
			myDefaultDecimalDigits = myNumDigits;
		}

		public PriceFormatter_OneFraction( int denominator, bool isTruncated)
		{
			myDenominator = denominator;
			myNumDigits = (int)Math.Ceiling( Math.Log10( (double)myDenominator));
			myIsTruncated = isTruncated;
			myMinMove = calcMinMove( denominator, isTruncated);
			myDefaultDecimalDigits = myNumDigits;
		}

		public override bool IsTruncated
		{
			get
			{ 
				return myIsTruncated;
			}
		}

		protected override string Format_Classic( double p) 
		{
			bool isNegative = ExtractSign( ref p);

			double adjP = AdjustPriceValue( p);

			string intStr;
			string fracStr;
			IntStrings( adjP, out intStr, out fracStr);

			// Example with denominator 32: 101.5 becomes 3248/32, split into whole 101 and
			// numerator 16, giving "10116". Likewise 0.25 gives "008", which becomes "8".
			string priceStr = RemoveLeadingZeros( intStr + fracStr);
			return ApplySign( isNegative, priceStr);
		}

		protected override double Parse_Classic( string s) 
		{
			bool isNegative = ExtractSign( ref s);
			// The last myNumDigits characters are the numerator and the rest is the whole part;
			// shorter strings are a numerator alone. With 32, "10116" gives 101*32+16 = 3248,
			// which is 101.5.
			if( s.Length > myNumDigits)
			{
				string hiStr = s.Substring( 0, s.Length - myNumDigits);

				string loStr = s.Substring( s.Length - myNumDigits);

				long hi = long.Parse( hiStr);
				long lo = long.Parse( loStr);

				long lv = hi * myDenominator + lo;

				double d = DoubleFromInternalInt( lv);
				return ApplySign( isNegative, d);
			}
			else
			{
				long hi = 0;

				string loStr = s;
				long lo = long.Parse( loStr);

				long lv = hi * myDenominator + lo;

				double d = DoubleFromInternalInt( lv);
				return ApplySign( isNegative, d);
			}
		}

		protected override string Format_Pretty( double p) 
		{
			bool isNegative = ExtractSign( ref p);

			double adjP = AdjustPriceValue( p);

			string intStr;
			string fracStr;
			IntStrings( adjP, out intStr, out fracStr);

			// With 32, 101.5 becomes "101'16"; the numerator is zero-padded to myNumDigits.
			string fmt = intStr + SEPARATOR + fracStr;
			return ApplySign( isNegative, fmt);
		}

		protected override double Parse_Pretty( string s) 
		{
			bool isNegative = ExtractSign( ref s);

			// Without the separator, i is -1 and the whole string is read as a numerator: "16"
			// with 32 is 0.5.
			int i = s.IndexOf( SEPARATOR);
			string intStr;
			if( i != -1)
			{
				intStr = s.Substring( 0, i);
			}
			else
			{
				intStr = "0";
			}
			string fracStr = s.Substring( i + 1);
			long intPart = long.Parse( intStr);
			long fracPart = long.Parse( fracStr);
			long lv = intPart * myDenominator + fracPart;

			double d = DoubleFromInternalInt( lv);
			return ApplySign( isNegative, d);
		}

		private void IntStrings( double d, out string intStr, out string fracStr)
		{
			long intPart;
			long fracPart;
			IntParts( d, out intPart, out fracPart);

			intStr = intPart.ToString();
			fracStr = fracPart.ToString().PadLeft( myNumDigits, '0');
		}

		private void IntParts( double d, out long intPart, out long fracPart)
		{
			long lv = InternalIntFromDouble( d);

			fracPart = lv % myDenominator;
			// Truncated formatters move the numerator's last digit to a mark (0, 2, 5, 7), so 13
			// becomes 12. The whole part comes from the unadjusted integer.
			if( myIsTruncated)
			{
				fracPart = AdjustTruncatedIntValue( fracPart);
			}
	
			intPart = lv / myDenominator;
		}

		private long InternalIntFromDouble( double d)
		{
			double dv = d * myDenominator;
			//double.ToString("#.##") returns rounded val
			// so we need to round it ourselfs to force exactly the same rounding rules
			long lv = (long)AdjustedRound( dv);
			return lv;
		}
		
		private double DoubleFromInternalInt( long lv)
		{
			// Divides back to a price and snaps it to myMinMove, so parsed values land on the
			// formatter's grid.
			return AdjustPriceValue( ((double)lv) / myDenominator);
		}
        public override string Describe()
        {
            return
                "Fractional price formatter:" + "\n" +
                "Denominator         : " + myDenominator.ToString() + "\n" +
                "Truncated           : " + (myIsTruncated ? "Yes" : "No") + "\n" +
                "\n" +
                "Global price formatting option: " + FormatDefinition.ValueDisplayFormatName;
        }

        private double AdjustPriceValue( double p)
		{
			return ApplyMinMove( p, myMinMove);
		}

		/// <summary>
		/// The step is one unit of the denominator, or 2.5 units when truncated, for example 1/32
		/// or 2.5/32.
		/// </summary>
		private static double calcMinMove( double denominator, bool isTruncated)
		{
			if( isTruncated)
			{
				return 2.5 / denominator;
			}
			else
			{
				return 1.0 / denominator;
			}
		}


		/// <summary>
		/// Denominator of the numerator field; myNumDigits is its digit width.
		/// </summary>
		private int myDenominator;
		private int myNumDigits;

		private bool myIsTruncated;
		private double myMinMove;


		/// <summary>
		/// Separates the whole part from the numerator in pretty text; being a non-digit, it also
		/// makes IsClassic reject the string.
		/// </summary>
		private const char SEPARATOR = '\'';
		#endregion
	}
	#endregion PriceFormatter_OneFraction

	#region PriceFormatter_TwoFractions

	/// <summary>
	/// Writes prices with a whole part, a primary numerator and a secondary numerator, such as
	/// 32nds split into tenths. All arithmetic works on one integer count of units of
	/// 1/(primary*secondary).
	/// </summary>
	[Serializable] 
    public class PriceFormatter_TwoFractions : PriceFormatterBase
	{
		#region Implementation
		public PriceFormatter_TwoFractions( int primDenominator, int secDenominator, bool useTreasuryNoteFormatting)
		{
			myPrimDenominator = primDenominator;
			mySecDenominator = secDenominator;
			myUseTreasuryNoteFormatting = useTreasuryNoteFormatting;

			// Example: 32 and 10 give 320 units per point, 2 primary digits, 1 secondary digit and
			// 3 default decimals.
			myDoubleToInternalIntMultiplier = (double)myPrimDenominator * mySecDenominator;
			myPrimDigits = (int)Math.Ceiling( Math.Log10( myPrimDenominator));
			mySecDigits = (int)Math.Ceiling( Math.Log10( mySecDenominator));

			myIsTruncated = false;
			myMinMove = calcMinMove( myDoubleToInternalIntMultiplier, false);
			myDefaultDecimalDigits = (int)Math.Ceiling( Math.Log10( myDoubleToInternalIntMultiplier));
		}

		public PriceFormatter_TwoFractions( int primDenominator, int secDenominator, bool isTruncated, bool useTreasuryNoteFormatting)
		{
			myPrimDenominator = primDenominator;
			mySecDenominator = secDenominator;
			myUseTreasuryNoteFormatting = useTreasuryNoteFormatting;

			myDoubleToInternalIntMultiplier = (double)myPrimDenominator * mySecDenominator;
			myPrimDigits = (int)Math.Ceiling( Math.Log10( myPrimDenominator));
			mySecDigits = (int)Math.Ceiling( Math.Log10( mySecDenominator));

			myIsTruncated = isTruncated;
			myMinMove = calcMinMove( myDoubleToInternalIntMultiplier, isTruncated);
			myDefaultDecimalDigits = (int)Math.Ceiling( Math.Log10( myDoubleToInternalIntMultiplier));
		}

		public override bool IsTruncated
		{
			get
			{ 
				return myIsTruncated;
			}
		}

		protected override string Format_Classic( double p)
		{
			bool isNegative = ExtractSign( ref p);

			double adjP = AdjustPriceValue( p);

			string intStr;
			string iFracStr;
			string fFracStr;
			IntStrings( adjP, out intStr, out iFracStr, out fFracStr);

			// Example with 32 and 10: 101.5 is 32480 units, split into 101, 16 and 0, giving
			// "101160".
			string priceStr = RemoveLeadingZeros( intStr + iFracStr + fFracStr);
			return ApplySign( isNegative, priceStr);
		}

        protected override double Parse_Classic(string s)
        {
            bool isNegative = ExtractSign(ref s);
            // Reads from the right: the last mySecDigits characters are the secondary numerator,
            // the myPrimDigits before them the primary one, and the rest the whole part. Shorter
            // strings drop the whole part, then the primary part. "101160" gives (101*32+16)*10+0
            // = 32480 units, or 101.5.
            if (s.Length > myPrimDigits + mySecDigits)
            {
                string hiStr = s.Substring(0, s.Length - myPrimDigits - mySecDigits);
                long hi = long.Parse(hiStr);

                string iLoStr = s.Substring(hiStr.Length, myPrimDigits);
                long iLo = long.Parse(iLoStr);

                string fLoStr = s.Substring(s.Length - mySecDigits);
                // In treasury mode, a '+' in the secondary field stands for half the secondary
                // denominator.
                if (myUseTreasuryNoteFormatting && fLoStr == "+")
                {
                    fLoStr = (mySecDenominator / 2).ToString();
                }

                long fLo = long.Parse(fLoStr);

                long lv = (hi * myPrimDenominator + iLo) * mySecDenominator + fLo;

                double d = DoubleFromInternalInt(lv);
                return ApplySign(isNegative, d);
            }
            else if (s.Length > mySecDigits)
            {
                long hi = 0;

                string iLoStr = s.Substring(0, s.Length - mySecDigits);
                long iLo = long.Parse(iLoStr);

                string fLoStr = s.Substring(iLoStr.Length);
                long fLo = long.Parse(fLoStr);

                long lv = (hi * myPrimDenominator + iLo) * mySecDenominator + fLo;

                double d = DoubleFromInternalInt(lv);
                return ApplySign(isNegative, d);
            }
            else
            {
                long hi = 0;
                long iLo = 0;

                string fLoStr = s;
                long fLo = long.Parse(fLoStr);

                long lv = (hi * myPrimDenominator + iLo) * mySecDenominator + fLo;

                double d = DoubleFromInternalInt(lv);
                return ApplySign(isNegative, d);
            }
        }

        protected override string Format_Pretty( double p)
		{
			bool isNegative = ExtractSign( ref p);

			double adjP = AdjustPriceValue( p);

			string intStr;
			string iFracStr;
			string fFracStr;
			IntStrings( adjP, out intStr, out iFracStr, out fFracStr);

			string fmt;
			if( myUseTreasuryNoteFormatting)
			{
				// In treasury style, a secondary value ending in half the secondary denominator is
				// shown as '+', and a zero secondary value is dropped. This gives "101 16+" for
				// 101 + 16.5/32 and "101 16" for 101.5.
				if( fFracStr.EndsWith( (mySecDenominator / 2).ToString()))
				{
					fFracStr = fFracStr.Substring( 0, fFracStr.Length - 1) + "+";
				}
				else if( fFracStr == "0")
				{
					fFracStr = "";
				}

				fmt = intStr + " " + iFracStr + fFracStr;
				return ApplySign( isNegative, fmt);
			}
			else
			{
				// Default style gives "101'16.0" for 101.5 with 32 and 10.
				fmt = intStr + PRIM_SEPARATOR + iFracStr + SEC_SEPARATOR + fFracStr;
				return ApplySign( isNegative, fmt);
			}
		}

		protected override double Parse_Pretty( string s)
		{
			bool isNegative = ExtractSign( ref s);

			int k = s.IndexOf( ' ');
			if( myUseTreasuryNoteFormatting && k != -1)
			{
				// Treasury-note style: whole part, space, primary digits, then secondary digits or '+'.
				string tail = s.Substring( k + 1);
				// Rewrites treasury text into the separator form before the common parse: "101
				// 16+" becomes "101'16.5" and "101 16" becomes "101'16.0".
				string secStr = tail.Length > myPrimDigits ? tail.Substring( myPrimDigits) : "0";
				if( secStr == "+")
				{
					secStr = (mySecDenominator / 2).ToString();
				}
				s = s.Substring( 0, k) + PRIM_SEPARATOR + tail.Substring( 0, Math.Min( myPrimDigits, tail.Length)) + SEC_SEPARATOR + secStr;
			}

			// When PRIM_SEPARATOR is missing, i is -1 and the search for SEC_SEPARATOR starts at
			// 0. With neither separator, the whole string is read as the secondary numerator, so
			// "7" is 7 units.
			int i = s.IndexOf( PRIM_SEPARATOR);
			int j = s.IndexOf( SEC_SEPARATOR, i + 1);

			string intStr;
			if( i != -1)
			{
				intStr = s.Substring( 0, i);
			}
			else
			{
				intStr = "0";
			}

			string iFracStr;
			if( j != -1)
			{
				iFracStr = s.Substring( i + 1, j - i - 1);
			}
			else
			{
				iFracStr = "0";
			}

			string fFracStr = s.Substring( j + 1);

			long intPart = long.Parse( intStr);
			long iFracPart = long.Parse( iFracStr);
			long fFracPart = long.Parse( fFracStr);
			long lv = (intPart * myPrimDenominator + iFracPart) * mySecDenominator + fFracPart;

			double d = DoubleFromInternalInt( lv);
			return ApplySign( isNegative, d);
		}

		private void IntStrings( double d, out string intStr, out string primFracStr, out string secFracStr)
		{
			long intPart;
			long iFracPart;
			long fFracPart;
			IntParts( d, out intPart, out iFracPart, out fFracPart);

			intStr = intPart.ToString();
			primFracStr = iFracPart.ToString().PadLeft( myPrimDigits, '0');
			secFracStr = fFracPart.ToString().PadLeft( mySecDigits, '0');
		}

		private void IntParts( double d, out long intPart, out long primFracPart, out long secFracPart)
		{
			// Peels the unit count from the smallest field up: first the secondary part by
			// mySecDenominator, then the primary part by myPrimDenominator; the rest is the whole
			// part. Truncation adjusts only the secondary digit.
			long lv = InternalIntFromDouble( d);

			secFracPart = lv % mySecDenominator;

			if( myIsTruncated)
			{
				secFracPart = AdjustTruncatedIntValue( secFracPart);
			}

			lv /= mySecDenominator;

			primFracPart = lv % myPrimDenominator;

			intPart = lv / myPrimDenominator;
		}

		private long InternalIntFromDouble( double d)
		{
			double dv = d * myDoubleToInternalIntMultiplier;
			//double.ToString("#.##") returns rounded val
			// so we need to round it ourselfs to force exactly the same rounding rules
			long lv = (long)AdjustedRound( dv);
			return lv;
		}
		
		private double DoubleFromInternalInt( long lv)
		{
			// Converts units back to a price and snaps it to myMinMove.
			return AdjustPriceValue( ((double)lv) / myDoubleToInternalIntMultiplier);
		}

        public override string Describe()
        {
            return
                "Fractional price formatter:" + "\n" +
                "Denominators        : " + myPrimDenominator.ToString() + "; " + mySecDenominator.ToString() + "\n" +
                "Truncated           : " + (myIsTruncated ? "Yes" : "No") + "\n" +
                "\n" +
                "Global price formatting option: " + FormatDefinition.ValueDisplayFormatName;
        }
        /// <summary>
        /// The step is one unit of 1/(primary*secondary), or 2.5 units when truncated: 1/320 or
        /// 2.5/320 for 32 and 10.
        /// </summary>
        private static double calcMinMove( double compoundedDenominator, bool isTruncated)
		{
			if( isTruncated)
			{
				return 2.5 / compoundedDenominator;
			}
			else
			{
				return 1.0 / compoundedDenominator;
			}
		}

		private double AdjustPriceValue( double p)
		{
			return ApplyMinMove( p, myMinMove);
		}

		public static void Test( int primDenominator, int secDenominator, bool isTruncated, double price)
		{
			PriceFormatter_TwoFractions pf = new PriceFormatter_TwoFractions( primDenominator, secDenominator, isTruncated);

			string dec = pf.Format_Decimal( price);
			string classic = pf.Format_Classic( price);
			string pretty = pf.Format_Pretty( price);
		}

		public static void Test()
		{
			double price = 108.240625;

			Test( 32, 10, true, price);
		}

		private int myPrimDenominator;
		private int mySecDenominator;
		private bool myUseTreasuryNoteFormatting;

		/// <summary>
		/// Primary times secondary denominator, the number of internal units per whole point.
		/// </summary>
		private double myDoubleToInternalIntMultiplier;
		private int myPrimDigits;
		private int mySecDigits;

		private bool myIsTruncated;
		private double myMinMove;


		/// <summary>
		/// Pretty-form separators: an apostrophe before the primary numerator and a period before
		/// the secondary one.
		/// </summary>
		private const char PRIM_SEPARATOR = '\'';
		private const char SEC_SEPARATOR = '.';
		#endregion
	}
	#endregion PriceFormatter_TwoFractions
}
