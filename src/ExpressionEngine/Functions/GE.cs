/*
 * Greater-or-equal operator named after the grammar's token. A pair holds when the first operand's
 * CompareTo the second is zero or positive, so 5 against 5 gives 0 and holds.
 */
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parser;
using ExpressionEngine.Parameters;

namespace ExpressionEngine.Functions
{
    public class GE : RelationalOperator
    {
        public new static string ID => Grammar.Instance.gteop.Name;

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }

        public override Boolean Invoke(IParameter fst, IParameter snd)
        {
            return fst.CompareTo(snd) >= 0;
        }
    }
}
