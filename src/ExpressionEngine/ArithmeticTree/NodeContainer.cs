/*
 * Nodes are kept in one shared registry keyed by their integer id. The first node seen for an id
 * sits in the main map, and later nodes with that id but a different creation string queue in a
 * list for that id. Register adds a node and counts one reference for it. TryGetNode finds a node
 * by its creation string and counts one more reference on a hit. Unregister removes a node only
 * once its count is zero or below; if the removed node was the main entry, the first queued node
 * takes its place. All four operations run under one reader-writer lock.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.ArithmeticTree
{
    #region NodeContainer

    /// <summary>
    /// Process-wide registry of live nodes keyed by id, holding hash collisions in a per-id synonym
    /// list.
    /// </summary>
    public class NodeContainer
    {
        #region Fields

        /// <summary>
        /// Register and Unregister take this lock exclusively, while TryGetNode and GetAllNodes
        /// share it as readers.
        /// </summary>
        private readonly ReaderWriterLockSlim _syncObj = new ReaderWriterLockSlim();
        private readonly Dictionary<int, INode> _nodes = new Dictionary<int, INode>();
        /// <summary>
        /// Each list keeps its nodes in registration order, and Unregister promotes index 0 first.
        /// </summary>
        private readonly Dictionary<int, List<INode>> _synonyms = new Dictionary<int, List<INode>>();

        #endregion

        #region Instance

        /// <summary>
        /// The constructor is private, so Instance is the only container.
        /// </summary>
        private static readonly NodeContainer _instance = new NodeContainer();
        public static NodeContainer Instance => _instance;

        #endregion

        #region Constructor

        private NodeContainer()
        {
        }

        #endregion

        #region Internal methods

        internal void Register(INode node)
        {
            _syncObj.EnterWriteLock();
            try
            {
                var id = node.Id;

                // A free id puts the node straight into _nodes, and only an occupied id goes
                // through the duplicate checks.
                if (_nodes.ContainsKey(id))
                {
                    // This flag turns false when this exact instance is already stored. The
                    // reference count is still incremented below, so registering the same instance
                    // twice counts two references.
                    var add = true;
                    // The same string under the same id is allowed only for the very same
                    // instance; a different instance with that string is rejected.
                    if (_nodes[id].CreationString.Equals(node.CreationString))
                    {
                        if (ReferenceEquals(_nodes[id], node))
                        {
                            add = false;
                        }
                        else
                        {
                            throw new RegistrationEEException(
                                $"Unable to register new node (creation string: \"{node.CreationString}\") . Reason: Node with the same creation string value has already been registered.",
                                null);
                        }
                    }

                    if (_synonyms.ContainsKey(id))
                    {
                        foreach (var nd in _synonyms[id])
                        {
                            if (nd.CreationString.Equals(node.CreationString))
                            {
                                if (ReferenceEquals(nd, node))
                                {
                                    add = false;
                                    break;
                                }
                                
                                throw new RegistrationEEException(
                                    $"Unable to register new node (creation string: \"{node.CreationString}\") . Reason: Node with the same creation string value has already been registered.",
                                    null);
                            }
                        }
                        

                    }
                    else
                    {
                        // The list is created on the first collision for an id and is reused
                        // afterwards.
                        _synonyms[id] = new List<INode>();
                    }

                    if (add)
                    {
                        _synonyms[id].Add(node);
                    }
                }
                else
                {
                    _nodes[id] = node;
                }

                // Registering counts as one reference, so a freshly created node starts at one.
                node.IncrementReferenceCounter();
            }
            finally
            {
                _syncObj.ExitWriteLock();
            }
        }

        internal void Unregister(INode node)
        {
            _syncObj.EnterWriteLock();
            try
            {
                // A node still referenced elsewhere stays registered.
                if (node.ReferenceCounter > 0)
                {
                    return;
                }

                // If the id is not in _nodes, nothing is removed.
                var id = node.Id;

                if (_nodes.ContainsKey(id))
                {
                    // For example, with A as the main entry and [B, C] queued, unregistering A
                    // makes B the main entry and leaves [C] queued.
                    if (ReferenceEquals(_nodes[id], node))
                    {
                        //We must repleace removed node with its synonym
                        if (_synonyms.ContainsKey(id) && _synonyms[id].Count > 0)
                        {
                            var synonym = _synonyms[id][0];
                            _nodes[id] = synonym;
                            _synonyms[id].RemoveAt(0);
                        }
                        else
                        {
                            // With no queued node, the id leaves _nodes entirely. An emptied list
                            // stays in _synonyms and is reused by the next collision.
                            _nodes.Remove(id);
                        }
                    }
                    else if (_synonyms.ContainsKey(id))
                    {
                        // A queued node is removed from its list, and a node that is not found
                        // changes nothing.
                        _synonyms[id].Remove(node);
                    }
                }
            }
            finally
            {
                _syncObj.ExitWriteLock();
            }
        }

        internal INode TryGetNode(string creationString)
        {
            // The id comes from the creation string before the lock is taken, and string equality
            // then decides the match within that id.
            var id = BaseNode.GetId(creationString);
            _syncObj.EnterReadLock();
            try
            {
                // Only the read lock is held while the count changes, so the node's own lock
                // guards the increment.
                if (_nodes.TryGetValue(id, out var node))
                {
                    if (node.CreationString.Equals(creationString))
                    {
                        node.IncrementReferenceCounter();
                        return node;
                    }

                    // No matching synonym gives null, and the caller creates a new node.
                    if (_synonyms.ContainsKey(id))
                    {
                        // The first queued node with an equal creation string wins, and its count
                        // goes up only when one is found.
                        var synonym = _synonyms[id].FirstOrDefault(it => it.CreationString.Equals(creationString));
                        synonym?.IncrementReferenceCounter();
                        return synonym;
                    }
                }
            }
            finally
            {
                _syncObj.ExitReadLock();
            }

            // This is reached when the id has no main entry.
            return null;
        }

        #endregion

        #region Public methods

        public IEnumerable<INode> GetAllNodes()
        {
            // Returns a snapshot of both maps taken under the read lock.
            _syncObj.EnterReadLock();
            try
            {
                // ToList copies the nodes, so the caller can enumerate after the lock is released.
                // Main entries come first, then the queued nodes for each id.
                return _nodes.Values.Concat(_synonyms.Values.SelectMany(it => it)).ToList();
            }
            finally
            {
                _syncObj.ExitReadLock();
            }
        }

        #endregion
    }

    #endregion
}
