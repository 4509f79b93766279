/*
 * Equality operator whose name comes from the grammar's equality token. The static Invoke builds
 * an engine proxy node, and each pair is tested by the first operand's EqualTo.
 */
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parser;
using ExpressionEngine.Parameters;

namespace ExpressionEngine.Functions
{
    public class EQ : RelationalOperator
    {
        public new static string ID => Grammar.Instance.eqop.Name;

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }

        public override Boolean Invoke(IParameter fst, IParameter snd)
        {
            return fst.EqualTo(snd);
        }
    }
}
