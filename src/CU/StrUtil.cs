/*
 * Collects the text grammar and the value conversions used by the string readers and writers.
 * Character and literal matchers are combined into recognizers for numbers, identifiers, quoted
 * strings, dates, lists and comments. Those recognizers are wrapped into tokens and, paired with a
 * parse method and a write method, into typed values. The parse methods take a StrView that a
 * recognizer has already cut out and convert it, reporting failure with false and a fallback out
 * value rather than by throwing. The write methods append an invariant-culture form to a
 * StringBuilder. Static field initializers run in declaration order and later fields are built
 * from earlier ones, so a field must be declared after everything it uses.
 */
using System;
using System.Globalization;

namespace CU
{
    public static class StrUtil
    {
        /// <summary>
        /// Wraps the text in double quotes and puts the escape character before every double quote
        /// and backslash, leaving all other characters unchanged; for example the text say "hi" is
        /// appended as "say \"hi\"". decodeStringValue reverses this.
        /// </summary>
        internal static void encodeStringValue( System.Text.StringBuilder sb, StrView toEncode )
        {
            sb.Append( '"' );
            foreach( char ch in toEncode )
            {
                if( shouldEncodeChar( ch ) )
                    sb.Append( escapeChar );
                sb.Append( ch );
            }
            sb.Append( '"' );
        }

        /// <summary>
        /// Requires a quoted view and decodes its inner text: a backslash is dropped and the
        /// character after it is kept literally, whatever it is, so \n decodes to the letter n and
        /// a\"b decodes to a"b. Returns false when the input is not quoted or ends in a lone
        /// backslash; in the second case the characters decoded so far have already been appended
        /// to sb.
        /// </summary>
        internal static bool decodeStringValue( System.Text.StringBuilder sb, StrView toDecode )
        {
            if( !toDecode.IsQuoted )
                return false;

            bool bEscaped = false;
            foreach( char ch in toDecode.Unquoted )
            {
                if( bEscaped )
                {
                    bEscaped = false;
                    sb.Append( ch );
                }
                else if( isEscapeChar( ch ) )
                {
                    bEscaped = true;
                }
                else
                {
                    sb.Append( ch );
                }
            }

            return !bEscaped;
        }

        static private char escapeChar => '\\';

        static private string toEncodeChars = "\\\"";
        
        /// <summary>
        /// Must stay in step with decodeStringValue: each character escaped here is restored by the
        /// decoder, which drops the backslash in front of it.
        /// </summary>
        static bool shouldEncodeChar( char ch )
        {
            return ch == '"' || ch=='\\';
        }

        static bool isEscapeChar( char ch )
        {
            return ch == escapeChar;
        }

        static int encodeIndex( char ch )
        {
            return toEncodeChars.IndexOf( ch );
        }
        
        
        /// <summary>
        /// Literal and single-character matchers that the recognizers below are built from. null,
        /// true and false match in any letter case, while the escaped-sequence literals are case
        /// sensitive.
        /// </summary>
        public static readonly StrRecognizer.TLiteral LNull = StrRecognizer.TLiteral.CaseInsensitive( "null" );
        public static readonly StrRecognizer.TLiteral LTrue = StrRecognizer.TLiteral.CaseInsensitive( "true" );
        public static readonly StrRecognizer.TLiteral LFalse = StrRecognizer.TLiteral.CaseInsensitive( "false" );
        public static readonly StrRecognizer.TChar LPlus = StrRecognizer.TChar.Single( '+' );
        public static readonly StrRecognizer.TChar LMinus = StrRecognizer.TChar.Single( '-' );
        public static readonly StrRecognizer.TChar LComma = StrRecognizer.TChar.Single( ',' );
        public static readonly StrRecognizer.TChar LDot = StrRecognizer.TChar.Single( '.' );
        public static readonly StrRecognizer.TChar LDash = StrRecognizer.TChar.Single( '-' );
        public static readonly StrRecognizer.TChar LColon = StrRecognizer.TChar.Single( ':' );
        public static readonly StrRecognizer.TCharCI LExpChar = StrRecognizer.TCharCI.Single( 'e' );
        
        public static readonly StrRecognizer.TChar LSingleQuote = StrRecognizer.TChar.Single( '\'' );
        public static readonly StrRecognizer.TChar LDoubleQuote = StrRecognizer.TChar.Single( '"' );
        public static readonly StrRecognizer.TChar LUnderscore = StrRecognizer.TChar.Single( '_' );
        public static readonly StrRecognizer.TChar LListBegin = StrRecognizer.TChar.Single( '[' );
        public static readonly StrRecognizer.TChar LListEnd = StrRecognizer.TChar.Single( ']' );
        public static readonly StrRecognizer.TChar LListSeparator = StrRecognizer.TChar.Single( ',' );
        public static readonly StrRecognizer.TChar LEscapeChar = StrRecognizer.TChar.Single( '\\' );
        public static readonly StrRecognizer.TLiteral LEscapedSingleQuote= StrRecognizer.TLiteral.CaseSensitive( "\\'" );
        public static readonly StrRecognizer.TLiteral LEscapedDoubleQuote = StrRecognizer.TLiteral.CaseSensitive( "\\\"" );
        public static readonly StrRecognizer.TLiteral LEscapedEscapeChar= StrRecognizer.TLiteral.CaseSensitive( "\\\\" );
        
        /// <summary>
        /// RBlanks matches a run of whitespace, and RNonBlanks matches a run of anything else.
        /// </summary>
        public static readonly IStrRecognizer RBlanks = StrRecognizer.TCharInclude.Multi( char.IsWhiteSpace );
        public static readonly IStrRecognizer RNonBlanks = StrRecognizer.TCharExclude.Multi( char.IsWhiteSpace );
        
        public static readonly IStrRecognizer RSign = StrRecognizer.TCharSet.Single( "+-" );
        /// <summary>
        /// The TCharInclude arguments are predicate, maximum count and minimum count, as
        /// RDigitCount shows. RDigits therefore needs at least one digit and has no practical upper
        /// limit.
        /// </summary>
        public static readonly IStrRecognizer RDigits = new StrRecognizer.TCharInclude( char.IsDigit, int.MaxValue, 1 );
        public static readonly IStrRecognizer RHexDigits = new StrRecognizer.TCharInclude( Uri.IsHexDigit, int.MaxValue, 1 );
        /// <summary>
        /// The number grammar is built up in steps. RInteger is an optional sign followed by
        /// digits. RDecimal accepts forms such as -12, 12. or 12.5, and .5 through its second
        /// alternative, because the first alternative needs leading digits. RNumber adds an
        /// optional exponent such as e-3 or E+10, with the letter matched in either case.
        /// </summary>
        public static readonly IStrRecognizer RInteger = StrRecognizer.TSequence.Begin().AddOptional( RSign ).Add( RDigits );
        public static readonly IStrRecognizer RDecimalV1 = StrRecognizer.TSequence.Begin().Add( RInteger ).AddOptional( LDot ).AddOptional( RDigits );
        public static readonly IStrRecognizer RDecimalV2 = StrRecognizer.TSequence.Join( LDot, RDigits );
        public static readonly IStrRecognizer RDecimal = StrRecognizer.TFirst.Join( RDecimalV1, RDecimalV2 );
        public static readonly IStrRecognizer RExp = StrRecognizer.TSequence.Join( LExpChar, RInteger );
        public static readonly IStrRecognizer RNumber = StrRecognizer.TSequence.Begin().Add( RDecimal ).AddOptional( RExp );

        public static readonly IStrRecognizer RLetter = StrRecognizer.TCharInclude.Single( char.IsLetter );
        public static readonly IStrRecognizer RLetterOrDigit = StrRecognizer.TCharInclude.Single( char.IsLetterOrDigit );
        /// <summary>
        /// An identifier starts with a letter or underscore and continues with letters, digits or
        /// underscores, so _a1 matches but 1a does not.
        /// </summary>
        public static readonly IStrRecognizer RIdentifierFirstChar = StrRecognizer.TFirst.Join( RLetter, LUnderscore );
        public static readonly IStrRecognizer RIdentifierNextChar = StrRecognizer.TFirst.Join( RLetterOrDigit, LUnderscore );
        public static readonly IStrRecognizer RIdentifierNext = new StrRecognizer.TRepeat( RIdentifierNextChar );
        public static readonly IStrRecognizer RIdentifier = StrRecognizer.TSequence.Begin().Add( RIdentifierFirstChar ).AddOptional( RIdentifierNext );
        
        /// <summary>
        /// Quote-delimited strings: RSimpleString takes double- or single-quoted text with no
        /// escape recognizer given, while REscapedStringDQ gives TBeginEnd an escape recognizer
        /// built on the same backslash that encodeStringValue uses.
        /// </summary>
        public static readonly IStrRecognizer RSimpleStringSQ = new StrRecognizer.TBeginEnd( LSingleQuote, LSingleQuote );
        public static readonly IStrRecognizer RSimpleStringDQ = new StrRecognizer.TBeginEnd( LDoubleQuote, LDoubleQuote );
        public static readonly IStrRecognizer RSimpleString = StrRecognizer.TFirst.Join( RSimpleStringDQ, RSimpleStringSQ );

        public static readonly IStrRecognizer REscapeSequence = new StrRecognizer.TEscape( LEscapeChar.AsChar );

        public static readonly IStrRecognizer REscapedStringDQ = new StrRecognizer.TBeginEnd( LDoubleQuote, LDoubleQuote, REscapeSequence );

        /// <summary>
        /// A string value is either an escaped double-quoted string or the null literal in any
        /// case, which matches the two forms Write(string) produces.
        /// </summary>
        public static readonly IStrRecognizer RString = StrRecognizer.TFirst.Join( REscapedStringDQ, LNull );
        public static readonly IStrRecognizer RBool = StrRecognizer.TFirst.Join( LTrue, LFalse );

        /// <summary>
        /// Date and date-time shapes: digits-dash-digits-dash-digits,
        /// digits-colon-digits-colon-digits, and the two joined by a T in either case. Only the
        /// shape is checked here; field values are left to the parse methods.
        /// </summary>
        public static readonly IStrRecognizer RDate = StrRecognizer.TSequence.Join( RDigits, LDash, RDigits, LDash, RDigits );
        public static readonly IStrRecognizer RTime = StrRecognizer.TSequence.Join( RDigits, LColon, RDigits, LColon, RDigits );
        public static readonly IStrRecognizer RDateTime = StrRecognizer.TSequence.Join( RDate, StrRecognizer.TCharCI.Single( 'T' ), RTime );

        public static readonly IStrRecognizer RListBegin = StrRecognizer.TChar.Single( '[' );
        public static readonly IStrRecognizer RListEnd = StrRecognizer.TChar.Single( ']' );
        public static readonly IStrRecognizer RListSeparator = StrRecognizer.TChar.Single( ',' );
        
        public static readonly IStrRecognizer RComma = StrRecognizer.TChar.Single( ',' );
        /// <summary>
        /// Matches the character that ends one list item: a separator or the closing bracket.
        /// </summary>
        public static readonly IStrRecognizer RCommaOrCloseBracket = StrRecognizer.TFirst.Join( RComma, RListEnd );
        
        public static readonly IStrRecognizer RList = new StrRecognizer.TRecursiveBeginEnd( RListBegin, RListEnd, RSimpleString );
        public static readonly IStrRecognizer RListNext = new StrRecognizer.TEndsWith( RCommaOrCloseBracket, RList );
        
        public static readonly IStrRecognizer RNewLine = StrRecognizer.TChar.Single( '\n' );
        public static readonly IStrRecognizer RToEndOfLine = new StrRecognizer.TEndsWith( RNewLine );
        public static readonly IStrRecognizer RRemaining = default( StrRecognizer.TRemaining );
        /// <summary>
        /// A line is the text up to a newline or, when none follows, the rest of the input, so a
        /// last line without a trailing newline is still matched.
        /// </summary>
        public static readonly IStrRecognizer RLine = StrRecognizer.TFirst.Join( RToEndOfLine, RRemaining );

        public static readonly IStrRecognizer RLineCommentBegin = StrRecognizer.TLiteral.CaseSensitive( "//" );
        public static readonly IStrRecognizer RLineComment = StrRecognizer.TSequence.Join( RLineCommentBegin, RLine );

        public static readonly IStrRecognizer RMultiLineCommentBegin = StrRecognizer.TLiteral.CaseSensitive( "/*" );
        public static readonly IStrRecognizer RMultiLineCommentEnd = StrRecognizer.TLiteral.CaseSensitive( "*/" ); 
        public static readonly IStrRecognizer RMultiLineComment = new StrRecognizer.TBeginEnd( RMultiLineCommentBegin, RMultiLineCommentEnd );
            
        public static readonly IStrToken TBlanks = new StrToken( RBlanks );
        public static readonly IStrToken TNonBlanks = new StrToken( RNonBlanks );
        public static readonly IStrToken TDigits = new StrToken( RDigits );
        
        /// <summary>
        /// The signature shared by every TryParse and TryRead here, which lets them be passed to
        /// StrValue as method groups.
        /// </summary>
        public delegate bool DTryParse<T>( StrView s, out T value );
        
        
        /// <summary>
        /// Builds a digit recognizer for between minCount and maxCount digits. Since minCount
        /// defaults to 1, TDigitCount2 accepts one or two digits and TDigitCount4 accepts one to
        /// four.
        /// </summary>
        public static IStrRecognizer RDigitCount( int maxCount, int minCount=1 )
        {
            return new StrRecognizer.TCharInclude( char.IsDigit, maxCount, minCount );
        }
        public static IStrToken TDigitCount( int maxCount, int minCount=1 )
        {
            return new StrToken( RDigitCount( maxCount, minCount ) );
        }
        
        public static readonly IStrToken TDigitCount2 = TDigitCount( 2 );
        public static readonly IStrToken TDigitCount4 = TDigitCount( 4 );

        public static readonly IStrToken TInteger = new StrToken( RInteger );
        public static readonly IStrToken TNumber = new StrToken( RNumber );

        public static readonly IStrToken THexDigits = new StrToken( RHexDigits );

        public static readonly IStrToken TLetters = new StrToken( char.IsLetter );
        public static readonly IStrToken TLettersOrDigits = new StrToken( char.IsLetterOrDigit );
        public static readonly IStrToken TIdentifier = new StrToken( RIdentifier );

        public static readonly IStrToken TBoolTrue = new StrToken( LTrue );
        public static readonly IStrToken TBoolFalse = new StrToken( LFalse );
        public static readonly IStrToken TBool = new StrToken( RBool );
        public static readonly IStrToken TComma = new StrToken( RComma );
        public static readonly IStrToken TCommaOrCloseBracket = new StrToken( RCommaOrCloseBracket );
        public static readonly IStrToken TNull = new StrToken( LNull );
        
        public static readonly IStrToken TLine = new StrToken( RLine );

        public static readonly IStrToken TString = new StrToken( RString );
        public static readonly IStrToken TListBegin = new StrToken( RListBegin );
        public static readonly IStrToken TListSeparator = new StrToken( RComma );
        public static readonly IStrToken TListEnd = new StrToken( RListEnd );
        public static readonly IStrToken TListNext = new StrToken( RListNext );
        public static readonly IStrToken TList = new StrToken( RList );

        /// <summary>
        /// Each typed value pairs the recognizer that delimits its text with the parse and write
        /// overloads chosen by the generic type. VDate uses TryRead. VByte accepts only unsigned
        /// digits. VDouble accepts the full number grammar with exponents, while VDecimal does not.
        /// </summary>
        public static readonly IStrValue<bool> VBool = new StrValue<bool>( RBool, TryParse, Write );
        public static readonly IStrValue<byte> VByte = new StrValue<byte>( RDigits, TryParse, Write );
        public static readonly IStrValue<short> VShort = new StrValue<short>( RInteger, TryParse, Write );
        public static readonly IStrValue<int> VInteger = new StrValue<int>( RInteger, TryParse, Write );
        public static readonly IStrValue<long> VLong = new StrValue<long>( RInteger, TryParse, Write );
        public static readonly IStrValue<decimal> VDecimal = new StrValue<decimal>( RDecimal, TryParse, Write );
        public static readonly IStrValue<double> VDouble = new StrValue<double>( RNumber, TryParse, Write );
        public static readonly IStrValue<string> VString = new StrValue<string>( RString, TryParse, Write );
        public static readonly IStrValue<Date> VDate = new StrValue<Date>( RDate, TryRead, Write );
        public static readonly IStrValue<DateTime> VDateTime = new StrValue<DateTime>( RDateTime, TryParse, Write );
        public static readonly IStrValue<Error> VError = new StrValue<Error>( RSimpleStringDQ, TryParse, Write );

        public static void WriteLine( System.Text.StringBuilder sb )
        {
            sb.AppendLine();
        }

        public static void WriteLiteral( System.Text.StringBuilder sb, StrView s )
        {
            s.AppendTo( sb );
        }

        /// <summary>
        /// Writes nothing when the view is null, unlike WriteLiteral.
        /// </summary>
        public static void SafeWriteLiteral( System.Text.StringBuilder sb, StrView s )
        {
            if( s.NotNull )
                WriteLiteral( sb, s );
        }

        /// <summary>
        /// Writes the null token, the same text that Write(string) uses for null and that
        /// TryParse(string) recognizes.
        /// </summary>
        public static void WriteNull( System.Text.StringBuilder sb )
        {
            TNull.Write( sb );
        }

        
        public static void WriteChar( System.Text.StringBuilder sb, char ch )
        {
            sb.Append( ch );
        }

        /// <summary>
        /// Returns the text of the true and false literals, so the written form reads back through
        /// TryParse.
        /// </summary>
        public static string ToStr( bool value )
        {
            return value ? LTrue.AsString : LFalse.AsString;
        }

        public static void Write( System.Text.StringBuilder sb, bool value )
        {
            sb.Append( ToStr( value ) );
        }

        /// <summary>
        /// Reads one bool token from the front of s and succeeds only if something was read and
        /// nothing remains. TRUE and false succeed, while trueish fails because ish is left over.
        /// The value is true only when the token is the true literal, and it is false on failure.
        /// </summary>
        public static bool TryParse( StrView s, out bool value )
        {
            StrView str = TBool.Read( ref s );
            bool b = !str.IsEmpty && s.IsEmpty;
            value = (b && LTrue.Recognize( str ) > 0 );
            return b;
        }

        public static string ToStr( byte value )
        {
            return value.ToString();
        }

        public static void Write( System.Text.StringBuilder sb, byte value )
        {
            sb.Append( ToStr( value ) );
        }

        /// <summary>
        /// Accepts digits only, without a sign, up to 255; on failure the value is 0.
        /// </summary>
        public static bool TryParse( StrView s, out byte value )
        {
            bool success = tryParseULong( s, out ulong uValue, byte.MaxValue );
            value = success ? (byte)uValue : (byte)0;
            return success;
        }

        /// <summary>
        /// The invariant culture keeps the minus sign independent of locale, and this is the same
        /// '-' that tryParseLong accepts.
        /// </summary>
        public static string ToStr( short value )
        {
            return value.ToString( CultureInfo.InvariantCulture );
        }

        public static void Write( System.Text.StringBuilder sb, short value )
        {
            sb.Append( ToStr( value ) );
        }

        /// <summary>
        /// Parses through tryParseLong with the short range as its bounds, so the cast below cannot
        /// truncate. For example, -32769 fails and yields 0.
        /// </summary>
        public static bool TryParse( StrView s, out short value )
        {
            bool success = tryParseLong( s, out long lValue, short.MinValue, short.MaxValue );
            if( !success )
            {
                value = 0;
                return false;
            }

            value = (short)lValue;
            return true;
        }
        
        public static string ToStr( int value )
        {
            return value.ToString( CultureInfo.InvariantCulture );
        }

        public static void Write( System.Text.StringBuilder sb, int value )
        {
            sb.Append( ToStr( value ) );
        }

        public static bool TryParse( StrView s, out int value )
        {
            bool success = tryParseLong( s, out long lValue, int.MinValue, int.MaxValue );
            if( !success )
            {
                value = 0;
                return false;
            }

            value = (int)lValue;
            return true;
        }

        public static string ToStr( long value )
        {
            return value.ToString( CultureInfo.InvariantCulture );
        }

        public static void Write( System.Text.StringBuilder sb, long value )
        {
            sb.Append( ToStr( value ) );
        }

        /// <summary>
        /// Uses the full long range; tryParseLong still reports overflow, in which case the out
        /// value is 0.
        /// </summary>
        public static bool TryParse( StrView s, out long value )
        {
            bool success = tryParseLong( s, out long lValue, long.MinValue, long.MaxValue );
            value = success ? lValue : 0L;
            return success;
        }

        public static string ToStr( decimal value )
        {
            return value.ToString( CultureInfo.InvariantCulture );
        }

        public static void Write( System.Text.StringBuilder sb, decimal value )
        {
            sb.Append( ToStr( value ) );
        }

        /// <summary>
        /// Allows only a leading sign and a decimal point, so exponents, thousands separators and
        /// surrounding whitespace make the parse fail; the invariant culture fixes '.' as the
        /// decimal separator.
        /// </summary>
        public static bool TryParse( StrView s, out decimal value )
        {
            return decimal.TryParse( s.ToString(), NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value );
        }

        public static string ToStr( double value )
        {
            return value.ToString( CultureInfo.InvariantCulture );
        }

        public static void Write( System.Text.StringBuilder sb, double value )
        {
            sb.Append( ToStr( value ) );
        }

        /// <summary>
        /// NumberStyles.Any accepts surrounding whitespace, thousands separators, exponents,
        /// parentheses and a currency symbol, all read with invariant-culture conventions.
        /// </summary>
        public static bool TryParse( StrView s, out double value )
        {
            return double.TryParse( s.ToString(), NumberStyles.Any, CultureInfo.InvariantCulture, out value );
        }

        public static string ToStr( string value )
        {
            return value;
        }

        /// <summary>
        /// Null is written as the null literal and any other string is quoted and escaped. This
        /// lets TryParse tell a null apart from the text null, which is written inside quotes.
        /// </summary>
        public static void Write( System.Text.StringBuilder sb, string value )
        {
            if( value==null )
                TNull.Write( sb );
            else
                encodeStringValue( sb, value );
        }

        /// <summary>
        /// A trimmed copy is tested against the null token first, so null, NULL, or null with
        /// surrounding blanks all give a null value with success. Anything else must be a quoted
        /// string and is decoded with its escapes removed.
        /// </summary>
        public static bool TryParse( StrView s, out string value )
        {
            StrView str = new StrView( s ).Trim();
            if( str.IsMatch( TNull ) )
            {
                value = null;
                return true;
            }
            
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if( !decodeStringValue( sb, s ) )
            {
                value = null;
                return false;
            }
            value = sb.ToString();
            return true;
        }

        /// <summary>
        /// Fields are written without zero padding, so month 3 appears as 3, not 03.
        /// </summary>
        public static void Write( System.Text.StringBuilder sb, Date value )
        {
            sb.Append( $"{value.Year}-{value.Month}-{value.Day}" );
        }
        
        /// <summary>
        /// Expects exactly three dash-separated parts, each parsed as an int; the value stays
        /// Date.Undefined on any failure.
        /// </summary>
        public static bool TryRead( StrView s, out Date value )
        {
            value = Date.Undefined;
            StrView[] tokens = s.Split( "-" );
            if( tokens.Length != 3 ) return false;
            bool year = TryParse( tokens[0], out int iYear );
            bool month = TryParse( tokens[1], out int iMonth );
            bool day = TryParse( tokens[2], out int iDay );
            if( !( year && month && day ) ) return false;
            value = new Date( iYear, iMonth, iDay );
            return true;
        }

        /// <summary>
        /// Uses the same unpadded fields as the Date writer, with the T separator and colons that
        /// RDateTime expects.
        /// </summary>
        public static void Write( System.Text.StringBuilder sb, DateTime value )
        {
            sb.Append( $"{value.Year}-{value.Month}-{value.Day}T{value.Hour}:{value.Minute}:{value.Second}" );
        }
        
        /// <summary>
        /// Six fields are required, in order year, month, day, hour, minute and second, split by
        /// the characters passed to Split. All six are parsed before any result is checked.
        /// </summary>
        public static bool TryParse( StrView s, out DateTime value )
        {
            value = DateTime.MinValue;
            StrView[] tokens = s.Split( "-tT:" );
            if( tokens.Length != 6 ) return false;
            bool year = TryParse( tokens[0], out int iYear );
            bool month = TryParse( tokens[1], out int iMonth );
            bool day = TryParse( tokens[2], out int iDay );
            bool hour = TryParse( tokens[3], out int iHour );
            bool minute = TryParse( tokens[4], out int iMinute );
            bool second = TryParse( tokens[5], out int iSecond );
            if( !( year && month && day && hour && minute && second ) ) return false;
            // The DateTime constructor throws on out-of-range fields such as month 13; that is
            // reported as a failed parse.
            try
            {
                value = new DateTime( iYear, iMonth, iDay, iHour, iMinute, iSecond );
            }
            catch( ArgumentOutOfRangeException )
            {
                value = DateTime.MinValue;
                return false;
            }
            return true;
        }

        /// <summary>
        /// An Error is written as the quoted, escaped form of its Text.
        /// </summary>
        public static void Write( System.Text.StringBuilder sb, Error value )
        {
            Write( sb, value.Text );
        }
        
        /// <summary>
        /// Reuses the string parser, so quoted text becomes an Error with that text, and the null
        /// literal becomes an Error whose text is null. The value is default on failure.
        /// </summary>
        public static bool TryParse( StrView s, out Error value )
        {
            if( !TryParse( s, out string sError ) )
            {
                value = default;
                return false;
            }
            value = new Error( sError );
            return true;
        }
        
        /// <summary>
        /// Dispatches on the runtime type of objValue to the typed writers. Null writes the null
        /// literal and counts as success. A type with no case here, such as float, writes nothing
        /// and returns false.
        /// </summary>
        public static bool Write( System.Text.StringBuilder sb, object objValue )
        {
            bool success = true;
            if( objValue == null )
            {
                WriteNull( sb );
            }
            else if( objValue is bool val_bool )
            {
                Write( sb, val_bool );
            }
            else if( objValue is byte val_byte )
            {
                Write( sb, val_byte );
            }
            else if( objValue is short val_short )
            {
                Write( sb, val_short );
            }
            else if( objValue is int val_int )
            {
                Write( sb, val_int );
            }
            else if( objValue is long val_long )
            {
                Write( sb, val_long );
            }
            else if( objValue is double val_double )
            {
                Write( sb, val_double );
            }
            else if( objValue is decimal val_decimal )
            {
                Write( sb, val_decimal );
            }
            else if( objValue is Date val_date )
            {
                Write( sb, val_date );
            }
            else if( objValue is DateTime val_datetime )
            {
                Write( sb, val_datetime );
            }            
            else if( objValue is string val_string )
            {
                Write( sb, val_string );
            }
            else if( objValue is Error val_e )
            {
                Write( sb, val_e );
            }
            else
            {
                success = false;
            }
            return success;
        }

        public static bool TryParse( System.Text.StringBuilder sb, out object value )
        {
            value = null;
            return false;
        }
       

        public delegate void DWrite<T>( System.Text.StringBuilder sb, T value );
        
        public static DWrite<T> GetWriteDelegate<T>()
        {
            if( typeof(T) == typeof(bool) )
                return (object)new DWriteBool( Write ) as DWrite<T>;
            
            return null;
        }

        public static DTryParse<T> GetTryParseDelegate<T>()
        {
            return null;
        }        

        private delegate void DWriteBool( System.Text.StringBuilder sb, bool value );
        
        /// <summary>
        /// Parses unsigned ASCII digits with no sign, checking for overflow before each multiply.
        /// Leading zeros are stripped first, so 000 and 0 both give 0 and a long run of zeros
        /// cannot overflow; empty input fails. On overflow uValue is ulong.MaxValue, and on a
        /// non-digit it is 0.
        /// </summary>
        private static bool tryParseULong( StrView sDigits, out ulong uValue, ulong maxValue=ulong.MaxValue )
        {
            if( sDigits.IsEmpty )
            {
                uValue = 0;
                return false;
            }

            while( sDigits.IsFront( '0', false ) )
                sDigits = sDigits.TrimLeft( 1 );
            
            // The limit is split into maxValue/10 and its last digit. For byte, 255 gives 25 and
            // 5, so once 25 has been read a digit 6 is rejected: 256 fails and 255 passes.
            ulong uMaximumValue = maxValue / 10;
            ulong uMaximumDigit = maxValue-uMaximumValue*10;
            ulong uParsedValue = 0;
            while( sDigits.NotEmpty )
            {
                char ch = sDigits.Front;
                sDigits = sDigits.TrimLeft( 1 );
                // Only ASCII digits are accepted. Any other character makes the parse fail.
                if( ch < '0' || ch > '9' )
                {
                    uValue = 0;
                    return false;
                }
                ulong uDigit = (ulong)( ch - '0' );
                if( uParsedValue > uMaximumValue || ( uParsedValue == uMaximumValue && uDigit > uMaximumDigit ) )
                {
                    uValue = ulong.MaxValue;
                    return false;
                }

                uParsedValue = uParsedValue * 10 + uDigit;
            }
            uValue = uParsedValue;

            return true;
        }

        /// <summary>
        /// Compares two numbers given as sign and magnitude, returning -1, 0 or 1 like the sign of
        /// v1 minus v2. When the signs are equal the magnitudes are compared and the result is
        /// flipped for negatives: -5 against -3 compares 5 with 3, gets 1, and returns -1.
        /// </summary>
        private static int compare( bool v1Negative, ulong v1, bool v2Negative, ulong v2 )
        {
            if( v1Negative ^ v2Negative )
            {              
                if( v1Negative)
                    return -1;
                else 
                    return 1;
            }

            int ret = v1 < v2 ? -1 : v1 > v2 ? 1 : 0;
            if( v1Negative )
                ret = -ret;
            return ret;
        }
        
        /// <summary>
        /// Returns the magnitude of a long as a ulong. long.MinValue maps to 2^63, which fits in a
        /// ulong but not in a long.
        /// </summary>
        private static ulong labs( long value )
        {
            //can't do -(long.MinValue)
            if( value != long.MinValue )
                return (ulong)Math.Abs( value );
            else
                return ( ulong )long.MaxValue + 1;
        }

        /// <summary>
        /// Compares a long bound with a parsed sign and magnitude by first converting the bound to
        /// the same form.
        /// </summary>
        private static int compare( long lValue, bool ulNegative, ulong ulValue )
        {
            bool lNegative = lValue < 0;
            ulong lAbsValue = labs( lValue );
            return compare( lNegative, lAbsValue, ulNegative, ulValue );
        }

        /// <summary>
        /// Strips one optional sign, parses the magnitude as unsigned, then range-checks it against
        /// minValue and maxValue in sign-and-magnitude form, so no signed arithmetic can overflow.
        /// For short, -32768 passes because its magnitude equals that of the minimum, while -32769
        /// fails with sValue set to the minimum. On any failure sValue holds the bound on the side
        /// of the sign.
        /// </summary>
        private static bool tryParseLong( StrView sInt, out long sValue, long minValue=long.MinValue, long maxValue=long.MaxValue )
        {
            bool negative = false;
            if( LMinus.Recognize( sInt ) > 0 )
            {
                negative = true;
                sInt = sInt.TrimLeft( 1 );
            }
            else if( LPlus.Recognize( sInt ) > 0 )
            {
                sInt = sInt.TrimLeft( 1 );
            }

            if( !tryParseULong( sInt, out ulong ulAbsValue) )
            {
                sValue = negative ? minValue : maxValue;
                return false;
            }
            
            // compare returns 1 when the bound is greater than the parsed number, which means the
            // number is below minValue.
            if( compare( minValue, negative, ulAbsValue ) > 0 )
            {
                sValue = minValue;
                return false;
            }

            if( compare( maxValue, negative, ulAbsValue ) < 0 )
            {
                sValue = maxValue;
                return false;
            }

            // In the default unchecked context a magnitude of 2^63 casts to long.MinValue, and
            // negating that leaves it unchanged, so -9223372036854775808 comes out right for long.
            sValue = negative ? -(long)ulAbsValue : (long)ulAbsValue;
            return true;
        }
    }
}
