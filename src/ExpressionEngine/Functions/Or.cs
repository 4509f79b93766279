/*
 * Or reuses Add's evaluation unchanged. It only swaps in the grammar's or-token as its name and
 * gives its own proxy-node helper.
 */
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parser;

namespace ExpressionEngine.Functions
{
    public class Or : Add
    {
        public new static string ID => Grammar.Instance.OrOperator.Name;

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }
    }
}
