/*
 * Describes a function by name and allowed argument count, and turns argument nodes into
 * function-call nodes. Create checks the argument count against MinParameters and MaxParameters,
 * then builds an ExpNodeFunction that holds those arguments and a calculator taken from the
 * factory. ToString shows the signature with one mark per parameter.
 */
using JaltaZa.Interfaces;
using System.Linq;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public class ExpFunction : IExpFunction
    {
        private IFunctionValueCalculatorFactory myFunctionCalculatorFactory;

        public string Name { get; set; }

        public override string ToString()
        {
            // Required parameters render as X and optional ones as O, so Min 1 and Max 3 gives
            // "Name(X, O, O)".
            var y = new string('X', this.MinParameters);
            y += new string('O', this.MaxParameters - this.MinParameters);

            return string.Format("{0}({1})", this.Name, string.Join(", ", y.ToCharArray().Select(q => q.ToString())));
            
        }

        public ExpFunction(string name, int minParameters, int maxParameters, IFunctionValueCalculatorFactory functionCalculatorFactory)
        {
            this.Name = name;
            this.MinParameters = minParameters;
            this.MaxParameters = maxParameters;
            this.myFunctionCalculatorFactory = functionCalculatorFactory;
        }

        public int MinParameters { get; protected set; }

        public int MaxParameters { get; protected set; }

        public IExpNode Create(params IExpNode[] parameters)
        {
            // A wrong argument count gives null rather than an exception, so callers must check
            // the result.
            if (parameters.Length < this.MinParameters || parameters.Length > this.MaxParameters)
            {
                return null;
            }
            else
            {
                var exp = new ExpNodeFunction();
                exp.Parameters = parameters;
                // The factory is asked for a calculator for each node that is created.
                exp.SetFunctionCalculator(myFunctionCalculatorFactory.Create());
                return exp;
            }
        }
    }
}
