/*
 * Holds the process-wide price display mode in static state, which FormatDefinition reads while
 * formatting. It also provides helpers that format numbers to two or up to five decimals and strip
 * separators for classic display.
 */
using RenviRio;
using CommonUtility;
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
namespace com.dallezo.jmaf.util
{

	/// <summary>
	/// Holds the three price format types possible: CLASSIC, FORMATTED, and DECIMAL.
	/// </summary>
	public class PriceFormatType
	{
		/// <summary>
		/// The possible price format types: CLASSIC, FORMATTED, and DECIMAL.
		/// </summary>
		public enum PFType : int
		{
			CLASSIC   = 0,
			FORMATTED = 1,
			DECIMAL   = 2
		}

		
		/// <summary>
		/// Starts as FORMATTED and is shared by every caller.
		/// </summary>
		private static PFType type = PFType.FORMATTED;

		private static String formater            = "0.00";
		/// <summary>
		/// Allows up to five decimals: 1.23456789 gives "1.23457", where the two-decimal format
		/// gives "1.23".
		/// </summary>
		private static String formaterFullPrecision            = "0.00###";
		

		private static String pattern = @"[,\.']";

		//Static utility class
		public static PFType PrFType
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		public static int IType
		{
			set
			{
				// Integer form of PrFType: 0, 1 and 2 map to CLASSIC, FORMATTED and DECIMAL.
				PriceFormatType.type = (PFType)value;
			}
		}

		public static bool Classic
		{
			get
			{
				return (type ==  PFType.CLASSIC);
			}
		}

		public static bool Formatted
		{
			get
			{
				return (PFType.FORMATTED == type);
			}
		}

		public static bool Decimal
		{
			get
			{
				return (PFType.DECIMAL == type);
			}
		}

		public static String FormatToDecimal(double price, bool fullPrecision)
		{
		    if(!fullPrecision)
		    {
		        return price.ToString(formater);
		    }
		    else
		    {
		        return price.ToString(formaterFullPrecision);    
		    }
		}

		public static String FormatToClassic(String price)
		{			
			// Removes every comma, dot and apostrophe, so "1,234.50" becomes "123450".
			return Regex.Replace(price, pattern, "");
		}

	}
}
