/*
 * Holds a node manager and a function set preloaded with the built-in functions, and turns an
 * expression string into a node tree by handing this factory to a new ExpBuilder on each call,
 * which does the actual parsing.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    /// Used for creation of the expression's nodes
    /// </summary>
    public class ExpNodeFactory : IExpNodeFactory
    {
        public ExpNodeManager NodeManager { get; set; }

        public IExpNode BuildExpression(string expression)
        {
            var builder = new ExpBuilder(this);

            return builder.BuildExpression(expression);
        }

        public IExpFunctionSet Functions { get; private set; }

        public ExpNodeFactory()
        {
            NodeManager = new ExpNodeManager();

            Functions = new ExpFunctionSet();
            Functions.Add((IExpFunctionSet)BuiltInFunctions.GetBuiltInFunctions(), false);
        }
    }
}
