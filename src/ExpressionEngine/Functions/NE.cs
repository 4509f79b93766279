/*
 * Inequality operator named after the grammar's token. Each pair negates the first operand's
 * EqualTo, so it holds exactly when EQ's test on the same pair fails.
 */
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parser;
using ExpressionEngine.Parameters;

namespace ExpressionEngine.Functions
{
    public class NE : RelationalOperator
    {
        public new static string ID => Grammar.Instance.neqop.Name;

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }

        public override Boolean Invoke(IParameter fst, IParameter snd)
        {
            return !fst.EqualTo(snd);
        }
    }
}
