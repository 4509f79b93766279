using System;

namespace XL.Common.Exceptions
{
  /// <summary>
  /// NotSupportedException
  /// </summary>
  /// <remarks>Required for removing Visual Studio warniings for code, which is not implemented</remarks>
  public class NotSupportedException : System.NotSupportedException
  {
    /// <summary>
    /// Has the same name as the System type, so the using directives decide which one a catch block
    /// matches.
    /// </summary>
    public NotSupportedException(string message)
      : base(message)
    {
    }

  }//class
}//namespace
