/// <summary>
/// Gives regex-based splitting an option to drop empty trailing entries.
/// </summary>
internal static class StringHelperClass
{
  internal static string[] Split( this string source, string regexDelimiter, bool trimTrailingEmptyStrings )
  {
    string[] parts = System.Text.RegularExpressions.Regex.Split( source, regexDelimiter );

    // Drop empty entries at the end, keeping everything up to the last non-empty one
    if ( trimTrailingEmptyStrings && parts.Length > 1 )
    {
      // Walks back from the end; if every part is empty, the array is left unchanged.
      for ( int count = parts.Length; count > 0; count-- )
      {
        if ( parts[ count - 1 ].Length > 0 )
        {
          if ( count < parts.Length )
            System.Array.Resize( ref parts, count );
          break;
        }
      }
    }

    return parts;
  }
}
