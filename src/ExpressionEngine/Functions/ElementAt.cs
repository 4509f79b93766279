/*
 * Indexes into the first argument using one or two further arguments, handing the work to that
 * argument's ElementAt overloads. The static Invoke builds an engine proxy node for this function.
 */
using System.Linq;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Functions
{
    public class ElementAt : Function
    {
        public static string ID { get; } = "ElementAt";

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }

        public override IParameter Invoke(System.Collections.Generic.IEnumerable<IParameter> parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentEEException("Parameter count mismatch.");
            }

            IParameter[] p = parameters.ToArray();
            // Only two or three arguments are accepted. For example, (x, i) calls the one-argument
            // overload, (x, a, b) calls the two-argument overload, and any other count throws.
            switch (p.Length)
            {
                case 2:
                    return p[0].ElementAt(p[1]);
                case 3:
                    return p[0].ElementAt(p[1], p[2]);
                default:
                    throw new ArgumentEEException("Parameter count mismatch.");
            }
        }
    }
}
