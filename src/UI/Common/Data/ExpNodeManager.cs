/*
 * Caches expression nodes by their Definition text and hands out proxies to them, counting
 * references so a shared node is disposed only after its last holder releases it.
 * GetExpressionNode and CreateProxyExpressionNode increment the count of the node behind each
 * proxy they return. DecrementNodeCount lowers the count; reaching zero removes and disposes the
 * node. Inside a transaction, removal is deferred: definitions whose count reached zero are queued
 * and rechecked when the outermost transaction commits. Every member takes the same lock.
 */
using System.Collections.Generic;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ExpNodeManager
    {
        private object padlock = new object();
        /// <summary>
        /// Definitions whose count reached zero during a transaction; the same definition can be
        /// queued more than once.
        /// </summary>
        private Queue<string> nodesToRemove = new Queue<string>();
        /// <summary>
        /// Nesting depth of BeginTransaction calls; removals are deferred while it is above zero.
        /// </summary>
        private int myTransactionsBegan;
        private Dictionary<string, ExpNode> myValues = new Dictionary<string, ExpNode>();

        public IExpNode GetExpressionNode(string definition)
        {
            lock (padlock)
            {
                ExpNode node;
                if (myValues.TryGetValue(definition, out node))
                {
                    var value = new ExpNodeProxy(node, this);
                    node.IncrementRefCount();
                    return value;
                }
                else
                {
                    // An unknown definition gives null and changes no count.
                    return null;
                }
            }
        }
        
        public IExpNode CreateProxyExpressionNode(ExpNode expressionNode)
        {
            lock (padlock)
            {
                // When a node with the same Definition is already cached, the argument is not
                // registered and the returned proxy points at the cached node.
                if (!myValues.ContainsKey(expressionNode.Definition))
                {
                    expressionNode.ReferenceZero += new ReferenceZeroEventHandler(expressionNode_ReferenceZero);
                    myValues.Add(expressionNode.Definition, expressionNode);
                }
                // Re-entering padlock here is allowed because a thread may take a C# lock it
                // already holds.
                return GetExpressionNode(expressionNode.Definition);
            }
        }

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

        void expressionNode_ReferenceZero(IRefCounted sender)
        {
            lock (padlock)
            {
                if (sender is ExpNode)
                {
                    var node = sender as ExpNode;
                    if (IsTransactionActive)
                    {
                        nodesToRemove.Enqueue(node.Definition);
                    }
                    else
                    {
                        if (myValues.ContainsKey(node.Definition))
                            myValues.Remove(node.Definition);
                        node.Dispose();
                    }
                }
            }
        }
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
                myTransactionsBegan++;
            }
        }
        public void CommitTransaction()
        {
            lock (padlock)
            {
                // Only the commit that brings the depth back to zero flushes the queue; after two
                // BeginTransaction calls and one CommitTransaction, removals stay pending.
                myTransactionsBegan--;
                if (!IsTransactionActive)
                {
                    foreach (var definition in nodesToRemove)
                    {
                        ExpNode node;
                        if (myValues.TryGetValue(definition, out node))
                        {
                            // A queued node that got new references during the transaction
                            // stays cached and is not disposed.
                            if (node.ReferenceCount == 0)
                            {
                                node.Dispose();
                                myValues.Remove(definition);
                            }
                        }
                    }
                    // The queue is cleared after the loop because a Queue cannot be modified while
                    // it is being enumerated.
                    nodesToRemove.Clear();
                }
            }
        }
    }
}
