using Irony.Parsing;

namespace ExpressionEngine.Interfaces
{
    /// <summary>
    /// Parser of expressions as strings.
    /// </summary>
    public interface IParser
    {
        /// <summary>
        /// Parse string expression.
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        ParseTree Parse(string expression);
    }
}
