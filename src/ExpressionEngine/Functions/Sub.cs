/*
 * Subtraction. With one parameter it negates through Multuply(-1), and with more it folds Subtract
 * left to right. The static Invoke builds an engine proxy node.
 */
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parser;

namespace ExpressionEngine.Functions
{
    public class Sub : Function
    {
        public static string ID => Grammar.Instance.minop.Name;

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }

        public override IParameter Invoke(System.Collections.Generic.IEnumerable<IParameter> parameters)
        {
            // A single enumerator walks the sequence once, which lets the one-parameter case be
            // told apart without counting.
            var enumerator = parameters.GetEnumerator();
            if (!enumerator.MoveNext())
            {
                throw new ArgumentEEException("Parameter count mismatch.");
            }

            IParameter result = enumerator.Current;
            if (!enumerator.MoveNext())
            {
                return result.Multuply(-1);
            }

            // For (a, b, c) the result is a.Subtract(b).Subtract(c), while (a) alone returns
            // a.Multuply(-1).
            do
            {
                result = result.Subtract(enumerator.Current);
            }
            while (enumerator.MoveNext());

            return result;
        }
    }
}
