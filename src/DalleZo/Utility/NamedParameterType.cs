/*
 * Describes the five value kinds a NamedParameter can hold. For each kind it records the CLR type
 * and a safe default, and it supplies three conversions: list text (null written as "."), RTD text
 * (null written as an empty string) and parsing. One shared instance of each private subclass is
 * exposed through the static fields.
 */
using System;
using System.Globalization;
using CommonUtility;

namespace DalleZo.Utility
{
	public abstract class NamedParameterType
	{
    public static readonly NamedParameterType Bool = new _Bool();
		public static readonly NamedParameterType Int = new _Int();
    public static readonly NamedParameterType Double = new _Double();
    public static readonly NamedParameterType DateTime = new _DateTime();
    public static readonly NamedParameterType Text = new _Text();

    public NamedParameterType( Type type, object safeValue)
		{
			this.Type = type;
			this.SafeValue = safeValue;
		}

		public readonly Type Type;
		/// <summary>
		/// SetSafeValue and the SafeValue getters on NamedParameter fall back to this default.
		/// </summary>
		public readonly object SafeValue;
    public abstract string ToString(object value);
    public abstract string ToRtdString(object value);
    public abstract object Parse(string strValue);


    private class _Bool : NamedParameterType
		{
			public _Bool( bool safeValue) : base( typeof( Boolean), safeValue) {}
			public _Bool() : this( false) {}
			public override string ToString( object value)
			{
				if ( value == null)
					return ".";
				if ( (bool) value)
					return "T";
				return "F";
			}
			public override string ToRtdString( object value)
			{
				if ( value == null)
					return "";
				else
					return ToString( value);
			}
			/// <summary>
			/// Only the first character is examined, so "True" and "t" give true, "." or an empty
			/// string gives null, and any other text, such as "1", gives false.
			/// </summary>
			public override object Parse( string strValue)
			{
				if ( strValue == null || strValue == "" || strValue[0] == '.')
					return null;
				else if ( strValue[0] == 'T' || strValue[0] == 't')
					return true;
				return false;
			}
		}
    private class _Int : NamedParameterType
		{
			public _Int( int safeValue) : base( typeof( int), safeValue) {}
			public _Int() : this( 0) {}
			public override string ToString( object value)
			{
				if ( value == null)
					return ".";
				return ((int) value).ToString();
			}
			public override string ToRtdString( object value)
			{
				if ( value == null)
					return "";
				else
					return ToString( value);
			}
			public override object Parse( string strValue)
			{
				if ( strValue == null || strValue == "" || strValue == ".")
					return null;
				// int.Parse uses the current culture and throws on malformed or out-of-range text,
				// whereas _Double.Parse returns null instead.
				return int.Parse( strValue);
			}
		}
    private class _Double : NamedParameterType
		{
			public _Double( double safeValue) : base( typeof( double), safeValue) {}
			/// <summary>
			/// NaN serves as the safe value, and ToRtdString shows it as an empty string.
			/// </summary>
			public _Double() : this( double.NaN) {}
			public override string ToString( object value)
			{
				if ( value == null)
					return ".";
				// Rounding to 10 decimals tidies binary noise: 0.1+0.2 is stored as
				// 0.30000000000000004 and is written as "0.3".
				return Math.Round( (double) value, 10).ToString( CultureInfo.InvariantCulture);
			}
			public override string ToRtdString( object value)
			{
				if ( value == null)
					return "";
				if ( double.IsNaN( (double) value))
					return "";
				return ToString( value);
			}
			public override object Parse( string strValue)
			{
				if ( strValue == null || strValue == "" || strValue == ".")
					return null;
				double val;
        // NumberStyles.Any also accepts forms such as "1e3"; text that still fails to parse
        // becomes null instead of throwing.
        if ( !double.TryParse( strValue, NumberStyles.Any, CultureInfo.InvariantCulture, out val))
					return null;
				return val;
			}
		}
    private class _DateTime : NamedParameterType
		{
			public _DateTime( System.DateTime safeValue) : base( typeof( System.DateTime), safeValue) {}
			public _DateTime() : this( System.DateTime.MinValue) {}
			public override string ToString( object value)
			{
				if ( value == null)
					return ".";
				// The invariant culture's general format has no fractional seconds, so
				// milliseconds are lost on a round trip.
				return ((System.DateTime) value).ToString( CultureInfo.InvariantCulture);
			}
			public override string ToRtdString( object value)
			{
				if ( value == null)
					return "";
				else
					return ToString( value);
			}
			public override object Parse( string strValue)
			{
				if ( strValue == null || strValue == "" || strValue == ".")
					return null;
        // Malformed text throws rather than giving null.
        return System.DateTime.Parse( strValue, CultureInfo.InvariantCulture);
			}
		}
    private class _Text : NamedParameterType
		{
			public _Text( object safeValue) : base( typeof( string), safeValue) {}
			public _Text() : this( "") {}
			public override string ToString( object value)
			{
				// EncodeStrValue writes null as "." and escapes a literal "." value, so the two
				// stay distinct.
				return NamedParameterUtility.EncodeStrValue( (string) value);
			}
			public override string ToRtdString( object value)
			{
				if ( value == null)
					return "";
				else
					return ToString( value);
			}
      /// <summary>
      /// Only the exact string "." decodes to null; an empty string stays empty.
      /// </summary>
      public override object Parse( string eString)
			{
				return NamedParameterUtility.DecodeStrValue( eString);
			}
		}
  }
}
