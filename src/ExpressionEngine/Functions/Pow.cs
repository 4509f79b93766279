/*
 * Exponentiation folded left to right. Each parameter becomes a Double, by TryCast or otherwise by
 * Convert, and the running result is raised to it with System.Math.Pow. The static Invoke builds
 * an engine proxy node.
 */
using System.Linq;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using ExpressionEngine.Parser;

namespace ExpressionEngine.Functions
{
    public class Pow : Function
    {
        public static string ID => Grammar.Instance.expop.Name;

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }

        public override IParameter Invoke(System.Collections.Generic.IEnumerable<IParameter> parameters)
        {
            IParameter firstParam = parameters.FirstOrDefault();
            if (firstParam == null)
            {
                throw new ArgumentEEException("Parameter count mismatch.");
            }

            Double result;
            if (!firstParam.TryCast(out result))
            {
                result = firstParam.Convert<Double>();
            }

            // Powers apply left to right, so (2, 3, 2) gives (2^3)^2 = 64, not 2^9. A single
            // parameter is returned as its Double value.
            foreach (IParameter p in parameters.Skip(1))
            {
                Double pDouble;
                if (!p.TryCast(out pDouble))
                {
                    pDouble = p.Convert<Double>();
                }

                result = (Double)System.Math.Pow(result, pDouble);
            }

            return result;
        }
    }
}
