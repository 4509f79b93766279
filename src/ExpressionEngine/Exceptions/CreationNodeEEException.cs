/*
 * Exception type that carries a message and, optionally, the exception that caused it; that inner
 * exception defaults to null.
 */
namespace ExpressionEngine.Exceptions
{
    public class CreationNodeEEException : System.Exception
    {
        public CreationNodeEEException(string message, System.Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
