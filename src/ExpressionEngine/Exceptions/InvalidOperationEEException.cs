/*
 * InvalidOperationException for the engine; BaseNode throws it when a node that rejects updates is
 * updated.
 */
using System;

namespace ExpressionEngine.Exceptions
{
    public class InvalidOperationEEException : InvalidOperationException
    {
        public InvalidOperationEEException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
