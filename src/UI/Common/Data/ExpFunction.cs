/*
 * Describes a function by name and allowed argument count and builds function nodes from it.
 * Create checks that the argument count lies within MinParameters..MaxParameters, wraps the
 * arguments in an ExpNodeFunction and gives that node a calculator from a new factory call. An
 * out-of-range count yields null, unlike the fixed-arity functions, which return an
 * ExpNodeInvalid. ToString renders the signature.
 */
using System.Linq;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ExpFunction : IExpFunction
    {
        public string Name { get; set; }
        private IFunctionValueCalculatorFactory myFunctionCalculatorFactory;
        
        public ExpFunction(string name, int minParameters, int maxParameters, IFunctionValueCalculatorFactory functionCalculatorFactory)
        {
            Name = name;
            MinParameters = minParameters;
            MaxParameters = maxParameters;
            myFunctionCalculatorFactory = functionCalculatorFactory;
        }

        public override string ToString()
        {
            // Required slots become X and optional slots become O; with MinParameters 1 and
            // MaxParameters 3 this gives "XOO", rendered as "Name(X, O, O)".
            string replacme = (new string('X', MinParameters)) + (new string('O', MaxParameters - MinParameters));
            string parameterList = replacme.ToCharArray().Select(s => s.ToString()).Aggregate((a, b) =>  a + ", " + b  );
            return string.Format("{0}({1})", Name, parameterList);
        }

        public int MinParameters { get; protected set; }
        public int MaxParameters { get; protected set; }
        #region IExpNodeBuilder Members

        public IExpNode Create(params IExpNode[] parameters)
        {
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
                return null;
            var node = new ExpNodeFunction { Parameters = parameters };
            node.SetFunctionCalculator(myFunctionCalculatorFactory.Create());
            return node;
        }

        #endregion

    }
}
