/*
 * Base for comparison operators. Subclasses define a pairwise test, and this class checks every
 * later parameter against the first, stopping at the first failure.
 */
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

namespace ExpressionEngine.Functions
{
    public abstract class RelationalOperator : Function
    {
        public abstract Boolean Invoke(IParameter fst, IParameter snd);

        public override IParameter Invoke(IEnumerable<IParameter> parameters)
        {
            Boolean result = null;
            IParameter first = parameters.FirstOrDefault();
            if (first == null)
            {
                throw new ArgumentEEException("Parameter count mismatch.");
            }

            foreach (IParameter p in parameters.Skip(1))
            {
                result = Invoke(first, p);
                if (!result)
                {
                    break;
                }
            }

            // result stays null when only one parameter is given, so a lone operand counts as a
            // count mismatch. For (5, 3, 7) under GT, 5>3 holds, then 5>7 fails and false is
            // returned.
            if (result == null)
            {
                throw new ArgumentEEException("Parameter count mismatch.");
            }

            return result;
        }
    }
}
