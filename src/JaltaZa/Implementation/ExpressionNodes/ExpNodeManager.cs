using JaltaZa.Interfaces;
using System;
using System.Collections.Generic;

namespace JaltaZa.Implementation.ExpressionNodes
{
    /// <summary>
    /// Manages all the expression nodes.
    /// </summary>
    public class ExpNodeManager
    {
        private object padlock = new object();

        #region Constructors

        public ExpNodeManager()
        {
        }

        #endregion Constructors

        #region ExpNode Cache

        private Queue<string> nodesToRemove = new Queue<String>();

        /// <summary>
        /// Stores the variables/nodes in a collection.
        /// </summary>
        private Dictionary<string, ExpNode> myValues = new Dictionary<string, ExpNode>();

        /// <summary>
        /// Returns an ExpNode string built off an expression.
        /// </summary>
        /// <param name="definition">Definition string of the expression node.</param>
        /// <returns>An IExpNode representing the expression node</returns>
        public IExpNode GetExpressionNode(string definition)
        {
            // Every lookup runs under the same lock as the zero-reference handler, so a node
            // cannot be removed between the dictionary hit and the count increment.
            lock (padlock)
            {
                ExpNode resultNode;
                // A definition that was never registered, or whose node has already been removed,
                // returns null instead of a proxy.
                if (myValues.TryGetValue(definition, out resultNode))
                {
                    // Each call yields a new proxy and adds one reference, so every returned proxy
                    // has to be disposed exactly once to balance the count.
                    var proxy = new ExpNodeProxy(resultNode, this);
                    resultNode.IncrementRefCount();
                    return proxy;
                }

                return null;
            }
        }

        /// <summary>
        /// Returns a proxy string which can be put in place as a part
        /// of a larger expression. Adds the read-only string to the cached expressions.
        /// </summary>
        /// <param name="expressionNode">String which will be cached, without a proxy.</param>
        /// <returns>A proxied string which can be dispose and will autoremove any bound strings when zero.</returns>
        public IExpNode CreateProxyExpressionNode(ExpNode expressionNode)
        {
            lock (padlock)
            {
                // Nodes are keyed by definition text, so a second node with the same text is not
                // stored and the caller receives a proxy to the node already cached.
                if (!myValues.ContainsKey(expressionNode.Definition))
                {
                    // The handler is attached only when the node enters the cache, so a node is
                    // subscribed once however many proxies are handed out.
                    expressionNode.ReferenceZero += new ReferenceZeroEventHandler(expressionNode_ReferenceZero);
                    myValues.Add(expressionNode.Definition, expressionNode);
                }

                // The nested lock is taken by the same thread, and C# monitors are re-entrant, so
                // this call does not deadlock.
                return GetExpressionNode(expressionNode.Definition);
            }
        }

        /// <summary>
        /// Decrements the readwrite variable count. If 0, the variable is removed from the database.
        /// </summary>
        /// <param name="expressionNode">String to decrement variable count for.</param>
        public void DecrementNodeCount(IRefCountedExpNode expressionNode)
        {
            lock (padlock)
            {
                if (expressionNode != null)
                {
                    expressionNode.DecrementRefCount();
                }
            }
        }

        /// <summary>
        /// Removes the variable from the database.
        /// </summary>
        /// <param name="sender"></param>
        private void expressionNode_ReferenceZero(IRefCounted sender)
        {
            // This handler runs inside DecrementNodeCount while that lock is held, and re-entering
            // it from the same thread is allowed.
            lock (padlock)
            {
                if (sender is ExpNode)
                {
                    var expUnit = sender as ExpNode;

                    // During a transaction only the definition is queued, so a node that drops to
                    // zero and is requested again before commit stays alive and reusable.
                    if (IsTransactionActive)
                    {
                        nodesToRemove.Enqueue(expUnit.Definition);
                    }
                    else
                    {
                        if (myValues.ContainsKey(expUnit.Definition))
                        {
                            myValues.Remove(expUnit.Definition);
                        }
                        expUnit.Dispose();
                    }
                }
            }
        }

        #endregion ExpNode Cache

        #region Transaction Processing

        /// <summary>
        /// Counts nested BeginTransaction calls; IsTransactionActive is true while it is above
        /// zero.
        /// </summary>
        int myTransactionsBegan = 0;

        public bool IsTransactionActive
        {
            get
            {
                lock (padlock)
                {
                    return myTransactionsBegan > 0;
                }
            }
        }

        public void BeginTransaction()
        {
            lock (padlock)
            {
                ++myTransactionsBegan;
            }
        }

        public void CommitTransaction()
        {
            lock (padlock)
            {
                // Transactions nest: cleanup runs only when the outermost commit brings the
                // counter back to zero. For example, two begins followed by one commit leave the
                // queue untouched.
                --myTransactionsBegan;

                // Clear the cache.
                if (!IsTransactionActive)
                {
                    // A definition can be queued more than once. After the first pass removes it
                    // from the dictionary, TryGetValue fails and later copies are skipped.
                    foreach (var exp in nodesToRemove)
                    {
                        ExpNode value;
                        if (myValues.TryGetValue(exp, out value))
                        {
                            // A queued node that was referenced again before commit stays
                            // cached and is not disposed, because live proxies still point at it.
                            if (value.ReferenceCount == 0)
                            {
                                value.Dispose();
                                myValues.Remove(exp);
                            }
                        }
                    }
                    nodesToRemove.Clear();
                }
            }
        }

        #endregion Transaction Processing
    }
}
