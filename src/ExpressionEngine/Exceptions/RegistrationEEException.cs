/*
 * Exception type with the same shape: a message plus an optional inner exception, null when
 * omitted.
 */
namespace ExpressionEngine.Exceptions
{
    public class RegistrationEEException : System.Exception
    {
        public RegistrationEEException(string message, System.Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
