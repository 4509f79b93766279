/*
 * Less-or-equal operator named after the grammar's token. A pair holds when CompareTo is zero or
 * negative, so 3 against 5 and 5 against 5 both hold.
 */
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parser;
using ExpressionEngine.Parameters;

namespace ExpressionEngine.Functions
{
    public class LE : RelationalOperator
    {
        public new static string ID => Grammar.Instance.lteop.Name;

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }

        public override Boolean Invoke(IParameter fst, IParameter snd)
        {
            return fst.CompareTo(snd) <= 0;
        }
    }
}
