/*
 * Wraps a reference-counted node so that several owners can share it. Reads of Value and
 * IsChanging, and both get and set of Definition, go straight to the bound node. Its ValueChanging
 * and ValueChanged events are raised again to this proxy's own subscribers, with the original node
 * as sender. Disposing the proxy removes those handlers and asks the parent manager to decrement
 * the node's count instead of disposing the node itself, then raises Disposing.
 */
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    /// <summary>
    ///  Information Node that works by proxying another existing ExpNode, but overriding
    ///  disposal method.  To ensure the bound node isnt disposed, we are
    ///  simply keeping track of the number of references to it.
    /// </summary>
    public class ExpNodeProxy : IExpNode
    {
        protected ExpNodeManager myParentManager;
        private IRefCountedExpNode myBoundExpressionNode;

        protected ExpNodeProxy() { }

        public ExpNodeProxy(IRefCountedExpNode expressionNode, ExpNodeManager parentManager)
            : this()
        {
            this.myParentManager = parentManager;
            this.myBoundExpressionNode = expressionNode;

            // A null node is tolerated here: nothing is subscribed, and Dispose later skips the
            // unsubscription and the decrement.
            if(this.myBoundExpressionNode != null)
            {
                this.myBoundExpressionNode.ValueChanged += myBoundExpressionNode_ValueChanged;
                this.myBoundExpressionNode.ValueChanging += myBoundExpressionNode_ValueChanging;
            }
        }

        void myBoundExpressionNode_ValueChanging(IExpNode node)
        {
            if(ValueChanging != null)
            {
                // Passes the bound node, not the proxy, as the sender, so subscribers see the
                // shared node.
                ValueChanging(node);
            }
        }

        void myBoundExpressionNode_ValueChanged(IExpNode node, object value)
        {
            if(ValueChanged != null)
            {
                ValueChanged(node, value);
            }
        }

        public IRefCountedExpNode BoundExpressionNode
        {
            get
            {
                return myBoundExpressionNode;
            }
        }

        public IExpValue Value
        {
            get
            {
                return myBoundExpressionNode.Value;
            }
        }

        public bool IsChanging
        {
            get { return myBoundExpressionNode.IsChanging; }
        }

        public event ValueChangingEventHandler ValueChanging;

        public event ValueChangedEventHandler ValueChanged;

        public string Definition
        {
            get
            {
                return myBoundExpressionNode.Definition;
            }
            set
            {
                myBoundExpressionNode.Definition = value;
            }
        }

        public void Dispose()
        {
            // Clearing the field after the decrement makes a second Dispose skip both the
            // unsubscription and the decrement, so the count drops once per proxy. Disposing is
            // still raised on every call.
            if(myBoundExpressionNode != null)
            {
                myBoundExpressionNode.ValueChanged -= myBoundExpressionNode_ValueChanged;
                myBoundExpressionNode.ValueChanging -= myBoundExpressionNode_ValueChanging;
                myParentManager.DecrementNodeCount(myBoundExpressionNode);
                myBoundExpressionNode = null;
            }
            FireDisposing();
        }

        public event DisposingEventHandler Disposing;

        protected void FireDisposing()
        {
            if (Disposing != null)
            {
                Disposing(this);
            }
        }
    }
}
