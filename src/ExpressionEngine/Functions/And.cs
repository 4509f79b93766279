/*
 * Registers the grammar's and operator as a function that keeps the evaluation it inherits from
 * Mul and changes only its name and ID.
 */
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Functions
{
    public class And : Mul
    {
        public static new string ID { get; } = Parser.Grammar.Instance.AndOperator.Name;
        public override string Name => ID;

        public new static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }
    }
}
