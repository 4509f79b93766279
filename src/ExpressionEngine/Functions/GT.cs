/*
 * Strict greater-than operator named after the grammar's token. A pair holds only when CompareTo
 * returns a positive value, so 5 against 5 gives 0 and fails.
 */
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parser;
using ExpressionEngine.Parameters;

namespace ExpressionEngine.Functions
{
    public class GT : RelationalOperator
    {
        public new static string ID => Grammar.Instance.gtop.Name;

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }

        public override Boolean Invoke(IParameter fst, IParameter snd)
        {
            return fst.CompareTo(snd) > 0;
        }
    }
}
