/*
 * Exception built from a message alone, which passes null as the inner exception to its base
 * constructor.
 */
namespace ExpressionEngine.Exceptions
{
    public class SyntaxError : InvalidOperationEEException
    {
        public SyntaxError(string message) : base(message, null) { }
    }
}
