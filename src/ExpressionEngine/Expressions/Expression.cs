/*
 * Wraps a shared node as a handle that callers own. It forwards every INode member to the node,
 * re-raises the node's value changes through its own ValueChanged event with itself as sender, and
 * unwraps the node's parameter to a plain object in GetValue. Disposing unsubscribes and disposes
 * the node once, however many times or threads call it.
 */
using System;
using System.Threading;
using ExpressionEngine.ArithmeticTree;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.Expressions
{
    public delegate void NotifyValueChangedDelegate(IValue expression);

    internal sealed class Expression : INValue
    {
        private readonly object _disposeSyncObj = new object();
        private readonly INode _node;
        private readonly string _creationString;

        private long _handle;
        private volatile bool _isDisposed;

        #region Constructors

        internal Expression(INode node, string creationString)
        {
            _node = node;
            // The handle defaults to the node's id, the creation string's hash, until SetHandle
            // replaces it.
            _handle = node.Id;
            _creationString = creationString;
            // Subscribing may call OnNodeValueChanged at once if the node already has a value; no
            // handlers are attached to this wrapper yet at that point.
            node.OnValueChanged += OnNodeValueChanged;
        }

        #endregion

        #region Public methods

        public long GetHandle()
        {
            return _handle;
        }

        public void SetHandle(long handle)
        {
            _handle = handle;
        }

        public object GetValue()
        {
            var parameter = ((INode) this).GetValue();
            // A null parameter gives null.
            return parameter?.Value;
        }

        #endregion

        #region Notify_Value_Changed

        private event NotifyValueChangedDelegate _onValueChanged;
        public event NotifyValueChangedDelegate ValueChanged
        {
            add
            {
                _onValueChanged += value;
                // Mirrors the node: a handler added while the node has a non-default value is
                // called at once.
                if (!_node.IsDefaultValue())
                {
                    value(this);
                }
            }
            remove => _onValueChanged -= value;
        }

        private void OnNodeValueChanged(INode child)
        {
            NotifyValueChanged();
        }

        private void NotifyValueChanged()
        {
            _onValueChanged?.Invoke(this);
        }

        #endregion

        public string GetCreationString()
        {
            // Argument wrappers made by NodeFactory have no creation string of their own, so they
            // report the node's.
            return string.IsNullOrWhiteSpace(_creationString) ? ((INode) this).CreationString : _creationString;
        }

        public bool IsDisposed => _isDisposed;

        #region INode

        /// <summary>
        /// Handlers added through INode go straight to the node and receive the node, not this
        /// wrapper.
        /// </summary>
        event ValueChangedDelegate INode.OnValueChanged
        {
            add => _node.OnValueChanged += value;
            remove => _node.OnValueChanged -= value;
        }

        void INode.NotifyValueChanged()
        {
            _node.NotifyValueChanged();
        }

        IParameter INode.GetValue()
        {
            return _node.GetValue();
        }

        void INode.UpdateValue(IParameter value)
        {
            _node.UpdateValue(value);
        }

        bool INode.IsDefaultValue()
        {
            return _node.IsDefaultValue();
        }

        int INode.Id => _node.Id;

        string INode.CreationString => _node.CreationString;

        bool INode.IsConstant => _node.IsConstant;

        System.Collections.Generic.IEnumerable<INode> INode.Children => _node.Children;

        System.Collections.Generic.IEnumerable<INode> INode.AllDescendants => _node.AllDescendants;

        long INode.ReferenceCounter => _node.ReferenceCounter;

        Type INode.Type => _node.Type;

        void INode.IncrementReferenceCounter()
        {
            _node.IncrementReferenceCounter();
        }

        void INode.DecrementReferenceCounter()
        {
            _node.DecrementReferenceCounter();
        }

        INode INode.Clone()
        {
            // Adds references across the node's subtree but returns this wrapper, so the clone and
            // the original share one handle and one disposed flag.
            _node.Clone();
            return this;
        }

        #endregion

        #region IDisposable

        public INode This => _node.This;

        public void Dispose()
        {
            if (_isDisposed)
            {
                return;
            }

            #region Singleton_Check

            // A concurrent caller that cannot get the lock returns at once instead of waiting,
            // leaving the first caller to complete the disposal.
            if (!Monitor.TryEnter(_disposeSyncObj))
            {
                return;
            }

            #endregion

            try
            {
                if (_isDisposed)
                {
                    return;
                }

                _isDisposed = true;

                if (_node != null)
                {
                    _node.OnValueChanged -= OnNodeValueChanged;
                    // For a BaseNode this releases one reference through
                    // DecrementReferenceCounter, which may unregister the node and, in turn, its
                    // children.
                    _node.Dispose();
                }

                GC.SuppressFinalize(this);
            }
            finally
            {
                Monitor.Exit(_disposeSyncObj);
            }
        }

        #endregion
    }
}
