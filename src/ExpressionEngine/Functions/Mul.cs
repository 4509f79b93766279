/*
 * Multiplication over any number of parameters, folded left to right through each parameter's
 * Multuply. The static Invoke builds an engine proxy node.
 */
using System.Linq;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parser;

namespace ExpressionEngine.Functions
{
    public class Mul : Function
    {
        public static string ID => Grammar.Instance.mulop.Name;

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }

        public override IParameter Invoke(System.Collections.Generic.IEnumerable<IParameter> parameters)
        {
            IParameter first = parameters.FirstOrDefault();
            if (first == null)
            {
                throw new ArgumentEEException("Parameter count mismatch.");
            }

            // An empty sequence has already thrown, and a single parameter is returned unchanged.
            // For (a, b, c) the result is a.Multuply(b).Multuply(c).
            foreach (var p in parameters.Skip(1))
            {
                first = first.Multuply(p);
            }

            return first;
        }
    }
}
