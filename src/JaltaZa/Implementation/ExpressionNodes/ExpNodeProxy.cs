using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    /// <summary>
    /// Represents a usable Expression Node
    /// </summary>
    public class ExpNodeProxy : IExpNode
    {
        /// <summary>
        /// Only constructor allows the parent manager to be initialized.
        /// </summary>
        /// <param name="parentManager">Expression node manager that created the proxy</param>
        public ExpNodeProxy(IRefCountedExpNode expressionNode, ExpNodeManager parentManager)
            : this()
        {
            // The manager is stored so that Dispose can route the decrement back through the
            // owner's lock.
            this.myParentManager = parentManager;
            this.myBoundExpressionNode = expressionNode;

            // A null node gives a proxy that never subscribes and skips the decrement in Dispose.
            if (myBoundExpressionNode != null)
            {
                myBoundExpressionNode.ValueChanged += new ValueChangedEventHandler(myBoundExpressionNode_ValueChanged);
                myBoundExpressionNode.ValueChanging += new ValueChangingEventHandler(myBoundExpressionNode_ValueChanging);
            }
        }

        /// <summary>
        /// Manager that created the proxy and owns the value for the underlying expression node
        /// </summary>
        protected ExpNodeManager myParentManager;

        /// <summary>
        /// The proxy re-raises the node's events, so listeners subscribe to the proxy and not to
        /// the shared node.
        /// </summary>
        void myBoundExpressionNode_ValueChanging(IExpNode node)
        {
            if (ValueChanging != null)
                ValueChanging(node);
        }

        void myBoundExpressionNode_ValueChanged(IExpNode node, object value)
        {
            if (ValueChanged != null)
                ValueChanged(node, value);
        }

        private IRefCountedExpNode myBoundExpressionNode;
        public IRefCountedExpNode BoundExpressionNode
        {
            get { return myBoundExpressionNode; }
        }
        /// <summary>
        /// After Dispose the bound node is null, so Value, IsChanging and Definition will throw on
        /// a disposed proxy.
        /// </summary>
        public IExpValue Value { get { return myBoundExpressionNode.Value; } }

        public bool IsChanging { get { return myBoundExpressionNode.IsChanging; } }
        public event ValueChangingEventHandler ValueChanging;
        public event ValueChangedEventHandler ValueChanged;

        public string Definition
        {
            get { return myBoundExpressionNode.Definition; }
            set
            {
                // This writes the shared node's text, but the manager's cache key stays the old
                // definition.
                myBoundExpressionNode.Definition = value;
            }
        }

        /// <summary>
        /// Disposes the proxy and inform the cache of the variable that the reference count needs to be decremented.
        /// </summary>
        public void Dispose()
        {
            if (myBoundExpressionNode != null)
            {
                myBoundExpressionNode.ValueChanged -= new ValueChangedEventHandler(myBoundExpressionNode_ValueChanged);
                myBoundExpressionNode.ValueChanging -= new ValueChangingEventHandler(myBoundExpressionNode_ValueChanging);
                myParentManager.DecrementNodeCount(myBoundExpressionNode);
                // Clearing the field makes a second Dispose skip the decrement, so the count is
                // not lowered twice. Disposing still fires on every call.
                myBoundExpressionNode = null;
                // We don't dispose of the object because we are proxying.
                // If no proxies are left it gets removed totally.
            }

            FireDisposing();
        }

        #region IDisposable Event

        public event DisposingEventHandler Disposing;

        protected void FireDisposing()
        {
            if (Disposing != null)
            {
                Disposing(this);
            }
        }

        #endregion IDisposable Event

        /// <summary>
        /// Lets subclasses build a proxy without a bound node. The public constructor chains to it.
        /// </summary>
        protected ExpNodeProxy()
        { }
    }

    public class ExpFunctionExponent : IExpFunction
    {
        public virtual string Name => "Exponent";
        public virtual int MinParameters => 2;
        public virtual int MaxParameters => 2;

        public virtual IExpNode Create(IExpNode[] parameters)
        {
            // Make sure that:
            // 1. There is at least one parameters
            // 2. We have at least the minimum parameters
            // 3. We don't exceed the maximum number of parameters
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
                return new ExpNodeInvalid() { ErrorMessage = "Invalid parameter count" };

            // Parameter order matters: the first argument is passed before the second.
            return new ExpNodeExponent(parameters[0], parameters[1]);
        }
    }
}
