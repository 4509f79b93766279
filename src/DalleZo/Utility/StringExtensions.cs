/*
 * Adds string extensions for taking a tail or slice and splitting at an index or separator;
 * negative indices count from the end.
 */
using System;
using CommonUtility;

namespace DalleZo.Utility
{
	public static class StringExtensions
	{
		[ParametersChecked]
		public static string Right( this string value, int length  )
		{
			if ( string.IsNullOrEmpty( value ) )
				return string.Empty;
            // A length at or beyond the string's length returns it whole: "abcdef".Right(2) is
            // "ef", Right(10) is "abcdef".
            if ( value.Length > length )
				return value.Substring( value.Length - length );
            return value;
        }

		[ParametersChecked]
		public static string Range( this string value, int first, int last )
		{
			if ( string.IsNullOrEmpty( value ) )
				return string.Empty;
			if ( first > value.Length )
				return string.Empty;
			if ( first < 0 )
				first = value.Length + first;
			// last is an exclusive end, and zero counts from the end: "abcdef".Range(-3, 0) gives
			// first 3, last 6, "def"; Range(1, 3) gives "bc".
			if ( last < 0 && last <= -value.Length )
				last = value.Length;
			else if ( last <= 0 )
				last = value.Length + last;
			return value.Substring( first, last - first );
		}

		[ParametersChecked]
		public static string[] SplitAt( this string value, int index )
		{
			if ( index < 0 )
				index = value.Length + index;
			return new[] { value.Substring( 0, index ), value.Substring( index ) };
		}

		[ParametersChecked]
		public static string[] SplitAround( this string value, int index )
		{
			if ( index < 0 )
				index = value.Length + index;
			// The character at index is dropped: "key=val" split around 3 gives "key" and "val".
			return new[] { value.Substring( 0, index ), value.Substring( index +  1 ) };
		}

		[ParametersChecked]
		public static string[] SplitAroundFirstSeparator( this string value, char separator )
		{
			int ndx = value.IndexOf( separator );
			// Without the separator the whole string comes back with an empty second part.
			return ndx >= 0 ? SplitAround( value, ndx ) : new[] { value, "" };
		}

		[ParametersChecked]
		public static string[] SplitAroundLastSeparator( this string value, char separator )
		{
			int ndx = value.LastIndexOf( separator );
			return ndx >= 0 ? SplitAround( value, ndx ) : new[] { value, "" };
		}
	}
}
