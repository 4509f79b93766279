/*
 * Abstract base for engine functions. Subclasses supply Invoke over already evaluated parameters,
 * while the base gives a name taken from the type, an UNKNOWN default value, non-constant
 * behaviour and plain node creation. The protected static Invoke helpers let subclasses build
 * proxy nodes, either by looking the function up in an engine by id or from a given instance.
 */
using System.Collections.Generic;
using ExpressionEngine.ArithmeticTree;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;

namespace ExpressionEngine.Functions
{
    /// <summary>Represents core class for engine's functions</summary>
    public abstract class Function : IFunction
    {
        public abstract IParameter Invoke(System.Collections.Generic.IEnumerable<IParameter> parameters);

        public virtual string Name => GetType().Name;

        public virtual IParameter DefaultValue => UNKNOWN.Instance;

        public virtual bool IsConstant => false; // By default all functions are expected to be variable to avoid unwanted evaluation of equations.

        protected static INode Invoke(IExpressionEngine eng, string id, IList<INode> parameters)
        {
            return NodeFactory.CreateProxyNode(eng.GetFunction(id), parameters);
        }

        protected static INode Invoke(IFunction func, IList<INode> parameters)
        {
            return NodeFactory.CreateProxyNode(func, parameters);
        }

        /// <summary>
        /// Builds a plain Node that keeps this function and the creation string. Subclasses may
        /// override this to produce other node kinds.
        /// </summary>
        public virtual INode CreateNode(string creationString, IList<INode> parameters)
        {
            return new Node(creationString, this, parameters);
        }

        public override string ToString() { return Name; }
    }
}
