using System.Linq;

namespace JaltaZa.Interfaces
{
    public interface IExpNodeFactory
    {
        IExpFunctionSet Functions { get; }

        /// <summary>
        /// Builds the expression from the provided string. The string should contain a valid expression string.
        /// </summary>
        IExpNode BuildExpression(string expression);
    }
}
