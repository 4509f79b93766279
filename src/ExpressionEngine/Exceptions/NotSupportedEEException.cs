/*
 * NotSupportedException for the engine, taking a message and an optional inner exception.
 */
using System;

namespace ExpressionEngine.Exceptions
{
    public class NotSupportedEEException : NotSupportedException
    {
        public NotSupportedEEException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
