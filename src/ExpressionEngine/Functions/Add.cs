/*
 * Evaluates the grammar's plus operator by folding the parameters left to right through each
 * parameter's own Add, so the operand types decide the result type.
 */
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Functions
{
    public class Add : Function
    {
        public static string ID { get; } = Parser.Grammar.Instance.plusop.Name;
        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        public override IParameter Invoke(IEnumerable<IParameter> parameters)
        {
            var ret = parameters.FirstOrDefault();
            if (ret is null)
                throw new ArgumentEEException("Parameter count mismatch.");

            // Example: 1, 2, 3 gives (1.Add(2)).Add(3), and a single parameter comes back
            // unchanged.
            foreach (var param in parameters.Skip(1))
                ret = ret.Add(param);
            return ret;
        }
    }
}
