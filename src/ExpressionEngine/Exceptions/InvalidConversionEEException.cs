/*
 * Engine conversion failure, raised as an InvalidOperationException with an optional inner
 * exception.
 */
using System;

namespace ExpressionEngine.Exceptions
{
    public class InvalidConversionEEException : InvalidOperationException
    {
        public InvalidConversionEEException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
