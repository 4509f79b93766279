/*
 * Validates names and reversibly escapes text values so they fit the comma- and equals-separated
 * parameter list format. Encoding doubles backslashes and turns each forbidden character into a
 * backslash with four hex digits, and decoding reverses this. A value of "." alone is kept for
 * null.
 */
using System;
using System.Text;
using System.Globalization;
using CommonUtility;

namespace DalleZo.Utility
{
	internal abstract class NamedParameterUtility
	{
    /// <summary>
    /// These are the characters that would break the list syntax or its quoting: newline, '=', ',',
    /// and single and double quotes.
    /// </summary>
    public static readonly char[] ForbiddenValueChars = "\n=,'\"".ToCharArray();
    /// <summary>
    /// A valid name is a letter followed by letters or digits, so "a1" passes while "1a", "a_b" and
    /// "" fail.
    /// </summary>
    public static bool IsNameValid( string name)
		{
			Param.NotNull( name);
      if ( name.Length < 1)
				return false;
			if ( !char.IsLetter( name, 0))
        return false;
      for ( var pos = 1; pos < name.Length; pos++)
			{
        if ( !char.IsLetterOrDigit( name, pos))
          return false;
      }
			return true;
		}

		public static bool IsStrValueValid( string strValue)
		{
			Param.NotNull( strValue);
			return strValue.IndexOfAny( NamedParameterUtility.ForbiddenValueChars) < 0;
		}
    /// <summary>
    /// A backslash doubles; a forbidden character becomes a backslash plus four hex digits. Example: ','
    /// becomes "\002C".
    /// </summary>
    private static string encodeChar( char ch)
		{
      if ( ch == '\\')
        return @"\\";
			foreach ( char c in NamedParameterUtility.ForbiddenValueChars)
			{
				if ( ch == c)
					return @"\" + Convert.ToInt16( ch).ToString( "X").PadLeft( 4, '0');
			}
      return ch.ToString();
		}
		/// <summary>
		/// chIndex advances past what was consumed: one character for a plain character, two for an
		/// escaped backslash, and five for a hex escape such as "\002C", which gives ','. Any
		/// failure, such as a trailing lone backslash or bad hex digits, becomes a
		/// NamedParameterException.
		/// </summary>
		private static char decodeChar( string s, ref int chIndex)
		{
      const string illegalCharacterCode = "Error decoding string";
      try
			{
        char ch = s[chIndex++];
        if ( ch != '\\')
          return ch;
        if ( s[chIndex] == '\\')
				{
          chIndex += 1;
          return '\\';
        }
        short chCode = short.Parse( s.Substring( chIndex, 4), NumberStyles.HexNumber);
        chIndex += 4;
        return Convert.ToChar( chCode);
      }
      catch
			{
				throw new NamedParameterException( illegalCharacterCode);
			}
		}
    [ParametersChecked]
		public static string EncodeStrValue( string strValue)
		{
      if ( strValue == null)
        return ".";
			// Only the whole value "." is escaped (as "\002E") to keep it apart from null, and a
			// '.' inside longer text is left as is.
			if ( strValue == ".")
        return @"\" + Convert.ToInt16( strValue[0]).ToString( "X").PadLeft( 4, '0');

      StringBuilder sb = new StringBuilder();
      foreach ( char ch in strValue.ToCharArray())
        sb.Append( encodeChar( ch));
      return sb.ToString();
		}
    [ParametersChecked]
    public static string DecodeStrValue( string encodedStrValue)
		{
      if ( encodedStrValue == ".")
        return null;
      var decodedStrValue = new StringBuilder();
      int chIndex = 0;
      while ( chIndex < encodedStrValue.Length)
        decodedStrValue.Append( decodeChar( encodedStrValue, ref chIndex));
      return decodedStrValue.ToString();
		}

	}
}
