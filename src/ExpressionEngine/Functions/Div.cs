/*
 * Evaluates the grammar's divide operator by folding the parameters left to right through each
 * parameter's Divide, so 100, 5, 2 gives (100/5)/2 = 10.
 */
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Functions
{
    public class Div : Function
    {
        public static string ID { get; } = Parser.Grammar.Instance.divop.Name;
        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        public override IParameter Invoke(IEnumerable<IParameter> parameters)
        {
            var ret = parameters.FirstOrDefault();
            // An empty list throws, and with Integer operands the division truncates, so 7, 2
            // gives 3.
            if (ret is null)
                throw new ArgumentEEException("Parameter count mismatch.");

            foreach (var param in parameters.Skip(1))
                ret = ret.Divide(param);
            return ret;
        }
    }
}
