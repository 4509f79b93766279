/*
 * Logical negation of a single Boolean parameter, ignoring any extra parameters. The static Invoke
 * builds an engine proxy node.
 */
using System.Linq;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using ExpressionEngine.Parser;

namespace ExpressionEngine.Functions
{
    public class Not : Function
    {
        public static string ID => Grammar.Instance.NotOperator.Name;

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }

        /// <summary>
        /// Typed overload that negates the Boolean directly. The sequence overload routes here once
        /// its type test succeeds.
        /// </summary>
        public Boolean Invoke(Boolean parameter)
        {
            return !parameter;
        }

        public override IParameter Invoke(System.Collections.Generic.IEnumerable<IParameter> parameters)
        {
            IParameter firstParam = parameters.FirstOrDefault();
            // The type test runs first, so the checks that follow apply only to a missing or
            // non-Boolean first parameter. An empty sequence reports a count mismatch, and any
            // other value reports a type mismatch.
            Boolean boolParam = firstParam as Boolean;
            if (boolParam != null)
            {
                return Invoke(boolParam);
            }

            if (firstParam == null)
            {
                throw new ArgumentEEException("Parameter count mismatch.");
            }

            throw new ArgumentEEException("Parameter type mismatch.");
        }
    }
}
