using System;

namespace CU.ShMem
{
    /// <summary>
    /// A process-wide slot for one node (the provider's or the GUI's). Code that needs the node's
    /// thread queues work or starts timers through the slot, and follows the node when it is
    /// replaced through NodeChanged.
    /// </summary>
    public class SharedNode
    {
        public static readonly SharedNode Provider = new SharedNode();
        public static readonly SharedNode GUI = new SharedNode();

        private volatile Node myNode;

        public event Action<SharedNode> NodeChanged;

        public Node Node { get { return myNode; } }

        public bool IsNull { get { return myNode == null; } }

        /// <summary>
        /// True on the thread that runs the node's callback queue.
        /// </summary>
        public bool IsNodeThread
        {
            get
            {
                var node = myNode;
                return node != null && !node.InvokeRequired;
            }
        }

        /// <summary>
        /// Setting the node already held raises nothing.
        /// </summary>
        public void Set(Node node)
        {
            if (myNode == node)
                return;
            myNode = node;
            NodeChanged?.Invoke(this);
        }

        /// <summary>
        /// Queues the call on the node's thread. Returns false when no node is set.
        /// </summary>
        public bool Enqueue(Action callback)
        {
            return Enqueue((Delegate)callback);
        }

        public bool Enqueue(Delegate callback, params object[] args)
        {
            var node = myNode;
            if (node == null || callback == null)
                return false;
            node.Invoke(callback, args);
            return true;
        }

        /// <summary>
        /// Null when no node is set.
        /// </summary>
        public SharedNodeTimer StartAutoResetTimer(Action<SharedNodeTimer> callback, int interval)
        {
            return SharedNodeTimer.Start(myNode, interval, true, callback);
        }

        /// <summary>
        /// The ticker moves to each new node set here.
        /// </summary>
        public SharedNodeTicker StartTicker(Action<SharedNodeTicker> callback, int interval)
        {
            return new SharedNodeTicker(this, interval, callback);
        }
    }
}
