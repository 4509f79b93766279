/*
 * InvalidCastException for the engine, taking a message and an optional inner exception.
 */
using System;

namespace ExpressionEngine.Exceptions
{
    public class InvalidCastEEException : InvalidCastException
    {
        public InvalidCastEEException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
