/*
 * A parse error that is a FormatException, so FormatException handlers catch it.
 */
using System;

namespace XL.Common.Exceptions
{
  public class SyntaxError : FormatException
  {
    public SyntaxError(string message)
      : base(message)
    {
    }

  }//class
}//namespace
