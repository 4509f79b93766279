/*
 * Increment function that adds an Integer 1 to the first parameter through its Add and ignores any
 * further parameters. The static Invoke builds an engine proxy node.
 */
using System.Linq;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using ExpressionEngine.Parser;

namespace ExpressionEngine.Functions
{
    public class Inc : Function
    {
        public static string ID => Grammar.Instance.IncrementOperator.Name;

        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Invoke(eng, ID, parameters);
        }

        public override IParameter Invoke(System.Collections.Generic.IEnumerable<IParameter> parameters)
        {
            IParameter firstParam = parameters.FirstOrDefault();
            // With no parameters it returns null instead of throwing, unlike Mul or Sub.
            if (firstParam == null)
            {
                return null;
            }

            IParameter secondParam = new Integer(1);
            return firstParam.Add(secondParam);
        }
    }
}
