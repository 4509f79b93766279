/*
 * Text codecs that find, read and write values at the front of a StrView and append them to an
 * IStrWriter. Recognize and Decode return how many characters the value takes, with 0 meaning no
 * match; Encode returns the characters written. The integer codecs are built in layers: Sign and
 * ULong combine into SLong, and Signed<T> and Unsigned<T> wrap those two with range checks and
 * copy T to and from 64 bits. The DateTime codec builds on the Date and CUTimeOfDay codecs,
 * TimeSpan on SLong ticks, and StrNamedValueCodec puts a name in front of any value codec.
 */
using System;
using System.Globalization;
using System.Text;
using System.Diagnostics.Contracts;

namespace CU
{
	#region StrNamedValueCodec

	/// <summary>
	/// Writes a value as name=value or [name:value]. The name is matched through a literal
	/// recognizer that can ignore case, but Encode always writes myName as it was given.
	/// </summary>
	public class StrNamedValueCodec<T> : IStrCodec<T>
	{
		public enum EFormat
		{
			NameEqValue,
			BracketedNameValue,
		}

		public StrNamedValueCodec( IStrCodec<T> valueCodec, EFormat format, string name, bool ignoreCase = false )
		{
			myName = name;
			myNameRecognizer = new StrRecognizer.TLiteral( name, ignoreCase );

			myValueCodec = valueCodec;

			myFormat = format;
		}

		public int Recognize( StrView s )
		{
			if( myFormat == EFormat.NameEqValue )			return recognizeNameEqValue( s );
			if( myFormat == EFormat.BracketedNameValue )		return recognizeBracketedNameValue( s );

			// An EFormat value outside the two declared members gives 0, so it never matches.
			return 0;
		}

		public int Decode( StrView s, out T value )
		{
			if( myFormat == EFormat.NameEqValue )			return decodeNameEqValue( s, out value );
			if( myFormat == EFormat.BracketedNameValue )	return decodeBracketedNameValue( s, out value );

			value = default( T );
			return 0;
		}

		public int Encode( IStrWriter wr, T value )
		{
			if( myFormat == EFormat.NameEqValue )			return encodeNameEqValue( wr, value );
			if( myFormat == EFormat.BracketedNameValue )	return encodeBracketedNameValue( wr, value );

			return 0;
		}

		int recognizeNameEqValue( StrView s )
		{
			StrReader s1 = new StrReader( s );

			if( !s1.Skip( myNameRecognizer ) )										return 0;
			if( !s1.Skip( '=' ) )													return 0;
			if( !s1.Skip( myValueCodec ) )											return 0;

			// The count is the starting length minus what is left: for "x=12,y" with an integer
			// value codec, 2 characters remain, so 6 - 2 = 4.
			return s.Length - s1.Length;
		}

		int decodeNameEqValue( StrView s, out T value )
		{
			value = default( T );
			StrReader s1 = new StrReader( s );

			if( !s1.Skip( myNameRecognizer ) )										return 0;
			if( !s1.Skip( '=' ) )													return 0;

			// The value codec sees the whole rest of the input and reports how much of it the
			// value used; the reader then moves forward by exactly that many characters.
			int n = myValueCodec.Decode( s1.PeekToEnd(), out value );
			if( n == 0 )															return 0;
			s1.Skip( n );

			return s.Length - s1.Length;
		}

		int encodeNameEqValue( IStrWriter wr, T value )
		{
			return
				wr.Append( myName ) +
				wr.Append( '=' ) +
				myValueCodec.Encode( wr, value );
		}

		int recognizeBracketedNameValue( StrView s )
		{
			StrReader s1 = new StrReader( s );

			if( !s1.Skip( '[' ) )													return 0;
			if( !s1.Skip( myNameRecognizer ) )										return 0;
			if( !s1.Skip( ':' ) )													return 0;
			if( !s1.Skip( myValueCodec ) )											return 0;
			if( !s1.Skip( ']' ) )													return 0;

			return s.Length - s1.Length;
		}

		int decodeBracketedNameValue( StrView s, out T value )
		{
			value = default( T );
			StrReader s1 = new StrReader( s );

			if( !s1.Skip( '[' ) )													return 0;
			if( !s1.Skip( myNameRecognizer ) )										return 0;
			if( !s1.Skip( ':' ) )													return 0;
			// Read decodes and moves forward in one step. If the value is not followed by ']', the
			// whole match fails with 0.
			if( !s1.Read( myValueCodec, out value ) )								return 0;
			if( !s1.Skip( ']' ) )													return 0;

			return s.Length - s1.Length;
		}

		int encodeBracketedNameValue( IStrWriter wr, T value )
		{
			return
				wr.Append( '[' ) +
				wr.Append( myName ) +
				wr.Append( ':' ) +
				myValueCodec.Encode( wr, value ) +
				wr.Append( ']' );
		}

		string myName;
		IStrRecognizer myNameRecognizer;

		IStrCodec<T> myValueCodec;

		EFormat myFormat;
	}

	#endregion

	#region StrCodec_Bool

	public class StrCodec_Bool : IStrCodec<bool>
	{
		public int Recognize( StrView s )
		{
			return StrUtil.RBool.Recognize( s );
		}

		public int Decode( StrView s, out bool value )
		{
			// The true literal is tried before the false one. When neither matches, the result is
			// false with count 0.
			int n = StrUtil.LTrue.Recognize( s );
			if( n > 0 )
			{
				value = true;
				return n;
			}

			n = StrUtil.LFalse.Recognize( s );
			if( n > 0 )
			{
				value = false;
				return n;
			}

			value = false;
			return 0;
		}


		public int Encode( IStrWriter wr, bool value )
		{
			if( value )		return wr.Append( StrUtil.LTrue.AsString );
			else			return wr.Append( StrUtil.LFalse.AsString );
		}

		public static readonly StrCodec_Bool Instance = new StrCodec_Bool();
	}

	#endregion

	#region StrCodec_LeadingSign

	public class StrCodec_Sign : IStrCodec<bool>
	{
		public int Recognize( StrView s )
		{
			// A sign is always exactly one character, '+' or '-'.
			return isSign( s.Front ) ? 1 : 0;
		}

		public int Decode( StrView s, out bool isNegative )
		{
			char ch = s.Front;
			isNegative = signValue( ch );
			// For a character that is not a sign, isNegative comes out false and the count is 0.
			return isSign( ch ) ? 1 : 0;
		}

		public int Encode( IStrWriter wr, bool isNegative )
		{
			return wr.Append( signChar( isNegative ) );
		}

		/// <summary>
		/// Non-negative values write nothing, so SLong output never has a '+'.
		/// </summary>
		public int EncodeIfNegative( IStrWriter wr, bool isNegative )
		{
			if( !isNegative )				return 0;
			return Encode( wr, isNegative );
		}

		static bool isSign( char ch )
		{
			return ch == '+' || ch == '-';
		}

		static bool signValue( char ch )
		{
			return ch == '-';
		}

		static char signChar( bool isNegative )
		{
			return isNegative ? '-' : '+';
		}

		public static readonly StrCodec_Sign Instance = new StrCodec_Sign();
	}

	#endregion

	#region StrCodec_ULong

	public class StrCodec_ULong : IStrCodec<ulong>
	{
		public int Recognize( StrView s )
		{
			// Counts the characters at the front for which char.IsDigit is true, without checking
			// for overflow. A run of digits that is too large is recognized here but rejected by
			// Decode.
			return s.LeftCount( new DIncludeChar( char.IsDigit ), int.MaxValue );
		}

		public int Decode( StrView s, out ulong value )
		{
			int i = 0;
			ulong l = 0;
			for(;;)
			{
				char ch = s.CharAt( i );
				if( !char.IsDigit( ch ) )									break;

				ulong dl = (ulong)( ch - '0' );
				// A value above ulong.MaxValue is rejected with count 0 instead of wrapping.
				if( l > ( ulong.MaxValue - dl ) / 10 )						{ value = 0;	return 0; }
				l = l * 10 + dl;
				++i;
			}

			value = l;
			// Input with no leading digit returns count 0 and value 0.
			return i;
		}

		public int Encode( IStrWriter wr, ulong value )
		{
			// A ulong has at most 20 decimal digits, so 32 slots are enough. Digits are stored
			// least significant first and then written in reverse.
			char[] ca = new char[ 32 ];

			int i = 0;
			// The do-while writes "0" for zero instead of nothing.
			do
			{
				int dn = (int)(value % 10);
				char ch = (char)( '0' + dn );

				ca[ i++ ] = ch;
				value /= 10; 
			}
			while( value > 0 );
				
			for( int   j = i - 1;   j >= 0;   --j )
				wr.Append( ca[ j ] );

			// Returns the number of digits, not the sum of the writer's return values.
			return i;
		}

		/// <summary>
		/// An out-of-range value fails like a parse error. With a range of 0..255, "300" decodes 3
		/// characters but returns 0 with value 0.
		/// </summary>
		public int DecodeInRange( StrView s, out ulong value, ulong minValue, ulong maxValue )
		{
			int n = Decode( s, out value );
			if
			(
				n > 0 &&
				value >= minValue && value <= maxValue
			)
				return n;

			value = 0;
			return 0;
		}

		public unsafe int DecodeInRangeT<T>( StrView s, out T value, ulong minValue, ulong maxValue )
			where T : unmanaged
		{
			int n = DecodeInRange( s, out ulong ul, minValue, maxValue );

			// Reads the first sizeof(T) bytes of ul as a T. On a little-endian platform these are
			// the low-order bytes, so a value within T's range keeps its numeric value.
			value = n <= 0 ? default( T ) : *( T* )&ul;
			return n;
		}

		public static readonly StrCodec_ULong Instance = new StrCodec_ULong();
	}

	#endregion

	#region StrCodec_SLong

	public class StrCodec_SLong : IStrCodec<long>
	{
		/// <summary>
		/// long.MaxValue (2^63 - 1) as a ulong. The negative limit is one more, 2^63, the magnitude
		/// of long.MinValue.
		/// </summary>
		const ulong maxPositiveUValue = (ulong.MaxValue >> 1);
		const ulong maxNegativeUValue = maxPositiveUValue + 1;

		public int Recognize( StrView s )
		{
			// Takes the optional sign off the front of s, so the digits are searched for after it.
			// n1 is 0 or 1.
			int n1 = StrCodec_Sign.Instance.Skip( ref s );

			int n2 = StrCodec_ULong.Instance.Recognize( s );
			if( n2 <= 0 )																return 0;

			return n1 + n2;
		}

		public int Decode( StrView s, out long value )
		{
			int n1 = StrCodec_Sign.Instance.ReadDecoded( ref s, out bool isNegative );

			// The magnitude limit depends on the sign: "-9223372036854775808" is accepted, while
			// "+9223372036854775808" is rejected.
			int n2 = StrCodec_ULong.Instance.DecodeInRange( s, out ulong uValue, 0, maxUValue( isNegative ) );
			// A sign with no valid digits after it gives 0 overall.
			int n = n2 > 0 ? n1 + n2 : 0;

			// On failure, DecodeInRange has set uValue to 0, so value is 0. For 2^63 with a minus
			// sign, the default unchecked cast gives long.MinValue, and negating that leaves
			// long.MinValue, which is correct.
			value = fromUValue( isNegative, uValue );
			return n;
		}

		

		public int Encode( IStrWriter wr, long value )
		{
			// encode sign
			int n1 = StrCodec_Sign.Instance.EncodeIfNegative( wr, value < 0 );

			// encode magnitude
			ulong uValue = toAbsUValue( value );
			// -5 writes "-" and then "5", for a count of 2.
			int n2 = StrCodec_ULong.Instance.Encode( wr, uValue );

			return n1 + n2;
		}

		public int DecodeInRange( StrView s, out long value, long minValue, long maxValue )
		{
			int n = Decode( s, out value );
			if
			(
				n > 0 &&
				value >= minValue && value <= maxValue
			)
				return n;

			value = 0;
			return 0;
		}

		public unsafe int DecodeInRangeT<T>( StrView s, out T value, long minValue, long maxValue )
			where T : unmanaged
		{
			int n = DecodeInRange( s, out long l, minValue, maxValue );

			value = n <= 0 ? default( T ) : *( T* )&l;
			return n;
		}


		static ulong maxUValue( bool isNegative )
		{
			return isNegative ? maxNegativeUValue : maxPositiveUValue;
		}

		static long fromUValue( bool isNegative, ulong uValue )
		{
			return isNegative ? - (long)uValue : (long)uValue;
		}

		static ulong toAbsUValue( long value )
		{
			if( value >= 0 )
				return (ulong)value;

			return
				value == long.MinValue ?
					maxNegativeUValue :				// -value would be incorrect
					(ulong)( - value );
		}

		public static readonly StrCodec_SLong Instance = new StrCodec_SLong();
	}

	#endregion

	#region StrCodec_Unsigned<T>

	public class StrCodec_Unsigned<T> : IStrCodec<T>
		where T : unmanaged
	{
		/// <summary>
		/// The limits are given as ulong and checked before the decoded value is copied into T.
		/// </summary>
		public StrCodec_Unsigned( ulong minValue, ulong maxValue )
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}

		public int Recognize( StrView s )
		{
			return StrCodec_ULong.Instance.Recognize( s );
		}

		public int Decode( StrView s, out T value )
		{
			return StrCodec_ULong.Instance.DecodeInRangeT( s, out value, MinValue, MaxValue );
		}

		public int Encode( IStrWriter wr, T value )
		{
			return StrCodec_ULong.Instance.Encode( wr, toULong( value ) );
		}

		/// <summary>
		/// Copies T into the low bytes of a zeroed ulong without sign extension, so a byte holding
		/// 200 encodes as "200".
		/// </summary>
		static unsafe ulong toULong( T value )
		{
			ulong ul = 0;
			*( T* )&ul = value;
			return ul;
		}

		readonly ulong MinValue;
		readonly ulong MaxValue;
	}

	#endregion

	#region StrCodec_Signed<T>

	public class StrCodec_Signed<T> : IStrCodec<T>
		where T : unmanaged
	{
		public StrCodec_Signed( long minValue, long maxValue )
		{
			MinValue = minValue;
			MaxValue = maxValue;
		}

		public int Recognize( StrView s )
		{
			return StrCodec_SLong.Instance.Recognize( s );
		}

		public int Decode( StrView s, out T value )
		{
			return StrCodec_SLong.Instance.DecodeInRangeT( s, out value, MinValue, MaxValue );
		}

		public int Encode( IStrWriter wr, T value )
		{
			return StrCodec_SLong.Instance.Encode( wr, toLong( value ) );
		}

		static unsafe long toLong( T value )
		{
			// Copies T into the low bytes of a zeroed long, then sign-extends from the width of T
			// so a negative int or short stays negative.
			long l = 0;
			*( T* )&l = value;
			// For T = int, shift is 32: -1 first becomes 0x00000000FFFFFFFF, and shifting left
			// then arithmetic-shifting right gives -1 again. For an 8-byte T the shift is 0.
			int shift = 64 - 8 * sizeof( T );
			l = ( l << shift ) >> shift;
			return l;
		}

		readonly long MinValue;
		readonly long MaxValue;
	}

	#endregion

	#region StrCodec_Double

	/// <summary>
	/// StrRecognizer.Number finds how far the number extends, and the parse and format delegates
	/// handle the conversion through StrCodecProxy.
	/// </summary>
	public class StrCodec_Double : StrCodecProxy<double>
	{
		public StrCodec_Double() : base( StrRecognizer.Number, tryParse, toString ) {}

		/// <summary>
		/// The invariant culture keeps '.' as the decimal separator whatever the thread's culture.
		/// </summary>
		static string toString( double d ) {			return d.ToString( CultureInfo.InvariantCulture ); }

		/// <summary>
		/// NumberStyles.Any with the invariant culture accepts signs, exponents and group
		/// separators in the recognized text.
		/// </summary>
		static bool tryParse( string s, out double value ) {	return double.TryParse( s.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out value ); }

		public static readonly StrCodec_Double Instance = new StrCodec_Double();
	}

	#endregion

	#region StrCodec_DateTime

	public class StrCodec_DateTime : IStrCodec<DateTime>
	{
		public int Recognize( StrView s )
		{
			StrReader s1 = new StrReader( s );
			if( !s1.Skip( Date.Codec ) )												return 0;

			int n = s.Length - s1.Length;
			// The time is optional. A 'T' without a valid time after it is not counted, so n
			// covers only the date.
			if( s1.Skip( 'T', ignoreCase: true )  &&  s1.Skip( CUTimeOfDay.Codec ) )
			{
				n = s.Length - s1.Length;
			}

			return n;
		}

		public int Decode( StrView s, out DateTime value )
		{
			StrReader s1 = new StrReader( s );
			if( !s1.Read( Date.Codec, out Date d ) )									{ value = default( DateTime );		return 0; }

			CUTimeOfDay t = CUTimeOfDay.MinValue;
			// Commit is called only when both the 'T' and a time of day were read.
			using( StrReaderTransaction i = s1.Begin() )
			if( s1.Skip( 'T', ignoreCase: true ) && s1.Read( CUTimeOfDay.Codec, out t ) )
			{
				i.Commit();
			}

			value = d.ToDateTime() + t.ToTimeSpan();
			return s.Length - s1.Length;
		}

		public int Encode( IStrWriter wr, DateTime value )
		{
			Date d = new Date( value );
			// Only the date and time of day are written. value.Kind is not encoded here.
			var t = new CUTimeOfDay( value, DateTimeKind.Unspecified );

			int       n =     Date.Codec.Encode( wr, d );

			// When t.IsBegin is true, only the date is written, with no 'T' part.
			if( !t.IsBegin )
			{
				n +=          wr.Append( 'T' );
				n +=          CUTimeOfDay.Codec.Encode( wr, t );
			}

			return n;
		}

		public static readonly StrCodec_DateTime Instance = new StrCodec_DateTime();
	}

	#endregion

	#region StrCodec_DateTimeKind

	/// <summary>
	/// Unspecified has an empty text form. It encodes as 0 characters, and on decode it shows up as
	/// a count of 0, the same as no match.
	/// </summary>
	public class StrCodec_DateTimeKind : IStrCodec<DateTimeKind>
	{
		public int Recognize( StrView s )
		{
			if( s.IsFront( 'U', ignoreCase: true )   ||   s.IsFront( 'L', ignoreCase: true ) )
				return 1;

			return 0;
		}

		public int Decode( StrView s, out DateTimeKind value )
		{
			if( s.IsFront( 'U', ignoreCase: true ) )
			{
				value = DateTimeKind.Utc;
				return 1;
			}

			if( s.IsFront( 'L', ignoreCase: true ) )
			{
				value = DateTimeKind.Local;
				return 1;
			}

			value = DateTimeKind.Unspecified;
			return 0;
		}

		public int Encode( IStrWriter wr, DateTimeKind value )
		{
			switch( value )
			{
			case DateTimeKind.Utc:				return wr.Append( 'U' );
			case DateTimeKind.Local:			return wr.Append( 'L' );
			case DateTimeKind.Unspecified:		return 0;
			}

			return 0;
		}

		public static readonly StrCodec_DateTimeKind Instance = new StrCodec_DateTimeKind();
	}

	#endregion

	#region StrCodec_TimeSpan

	/// <summary>
	/// A TimeSpan is written as its signed tick count in decimal: one second becomes "10000000".
	/// </summary>
	public class StrCodec_TimeSpan : IStrCodec<TimeSpan>
	{
		public int Recognize( StrView s )
		{
			return innerCodec.Recognize( s );
		}

		public int Decode( StrView s, out TimeSpan value )
		{
			int n = innerCodec.Decode( s, out long l );
			// On failure SLong sets l to 0, so value is TimeSpan.Zero with count 0.
			value = TimeSpan.FromTicks( l );

			return n;
		}

		public int Encode( IStrWriter wr, TimeSpan value )
		{
			long l = value.Ticks;
			return innerCodec.Encode( wr, l );
		}

		static IStrCodec<long> innerCodec { get { return StrCodec_SLong.Instance; } }

		public static readonly StrCodec_TimeSpan Instance = new StrCodec_TimeSpan();
	}

	#endregion

	#region StrCodec_String

	public class StrCodec_String : IStrCodec<string>
	{
		public int Recognize( StrView s )
		{
			return StrUtil.TString.Recognize( s );
		}

		public int Decode( StrView s, out string value )
		{
			// StrUtil.TString fixes the extent of the string, and only that part is decoded.
			int len = Recognize( s );
			if( len == 0 )																{ value = null;		return 0; }



			var sb = new StringBuilder();
			if( !decodeStringValue( sb, s.Left( len ) ) )								{ value = null;		return 0; }

			value = sb.ToString();

			return len;
		}

		public int Encode( IStrWriter wr, string value )
		{
			// The count is taken from the growth of the writer's length, not from Append return
			// values.
			int n = wr.Length;
			encodeStringValue( wr, value );
			return wr.Length - n;
		}

		
		internal static void encodeStringValue( IStrWriter wr, StrView toEncode )
		{
			// Quotes and backslashes get a backslash in front: a"b\ is written as "a\"b\\".
			wr.Append( '\"' );
			foreach( char ch in toEncode )
			{
				if( shouldEncodeChar( ch ) )
					wr.Append( escapeChar );

				wr.Append( ch );
			}
			wr.Append( '\"' );
		}

		internal static bool decodeStringValue( StringBuilder sb, StrView toDecode )
		{
			// The input must be quoted. Unquoted gives the characters between the quotes.
			if( !toDecode.IsQuoted )													return false;

			bool escaped = false;
			foreach( var chEsc in toDecode.Unquoted )
			{
				if( escaped )
				{
					escaped = false;
					// An escaped character is kept as written, so \n decodes to the letter n, not
					// a newline.
					sb.Append( chEsc );
				}
				else if( isEscapeChar( chEsc ) )
				{
					escaped = true;
				}
				else
				{
					sb.Append( chEsc );
				}
			}

			// A lone backslash at the end leaves escaped set, so decoding fails.
			return !escaped;
		}


		static char escapeChar { get { return '\\'; } }

		static bool shouldEncodeChar( char ch )
		{
			return
				ch == '"'  ||  ch == '\\';
		}

		static bool isEscapeChar( char ch ) { return ch == escapeChar; }

		public static readonly StrCodec_String Instance = new StrCodec_String();
	}

	#endregion
}
