/*
 * ArgumentException for the engine, with an optional inner exception that defaults to null.
 */
using System;

namespace ExpressionEngine.Exceptions
{
    public class ArgumentEEException : ArgumentException
    {
        public ArgumentEEException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
