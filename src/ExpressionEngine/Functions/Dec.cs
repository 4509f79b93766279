/*
 * Evaluates the grammar's decrement operator by subtracting Integer 1 from the first parameter, so
 * Integer 5 yields 4, and any later parameters are ignored.
 */
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Parameters;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Functions
{
    public class Dec : Function
    {
        public static string ID { get; } = Parser.Grammar.Instance.DecrementOperator.Name;
        public override string Name => ID;

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        public override IParameter Invoke(IEnumerable<IParameter> parameters)
        {
            var first = parameters.FirstOrDefault();
            // Unlike Add and Div, an empty parameter list gives null rather than an exception.
            if (first is null)
                return null;
            var one = new Parameters.Integer(1);
            return first.Subtract(one);
        }
    }
}
