/*
 * Base of the expression tree's nodes: a node holds a function, its child nodes and a creation
 * string whose hash becomes its id, and it subscribes to each non-constant child so that a child's
 * value change reaches OnChildValueChanged. Subclasses supply value storage and caching through
 * GetValue, IsDefaultValue and OnChildValueChanged. Reference counting is recursive: Clone
 * increments this node and every descendant, DecrementReferenceCounter decrements them again, and
 * a node whose count falls to zero unregisters itself from NodeContainer and unhooks from its
 * children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExpressionEngine.Exceptions;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.ArithmeticTree
{
    /// <summary>
    /// Handler type for node value changes; the argument is the node whose value changed.
    /// </summary>
    public delegate void ValueChangedDelegate(INode child);


    public abstract class BaseNode : INode
    {
        /// <summary>
        /// Number of live clones of this node; it starts at zero, so a node that was never cloned
        /// is released on its first decrement.
        /// </summary>
        private long _refCounter; 
        private readonly IFunction _function;
        private readonly int _id;
        private readonly string _creationString;
        private readonly IEnumerable<INode> _children;
		
		#region API

		public abstract IParameter GetValue();

		public abstract bool IsDefaultValue();

		#endregion

		#region Protected methods

		protected abstract void OnChildValueChanged(INode child);

        #endregion

        #region Events

        private event ValueChangedDelegate _onValueChanged;
        /// <summary>
        /// Subscribing replays the current state: a handler added to a node that already holds a
        /// non-default value is called once at once, so a late subscriber such as a parent does not
        /// miss an earlier change.
        /// </summary>
        public virtual event ValueChangedDelegate OnValueChanged
        {
            add
            {
                _onValueChanged += value;
                if (!IsDefaultValue())
                {
                    value(this);
                }
            }
            remove => _onValueChanged -= value;
        }

        #endregion

        #region Public methods

        public long ReferenceCounter => _refCounter;

        #endregion

        #region Properties

        protected IFunction Function => _function;
        public int Id => _id;
        public string CreationString => _creationString;
        public Type Type => GetType();
        public bool IsConstant => _function.IsConstant;
        public IEnumerable<INode> Children => _children;
        /// <summary>
        /// Depth-first, pre-order walk in which each child comes before its own descendants; a node
        /// reachable along two paths, such as one child used twice, is yielded once per path.
        /// </summary>
        public IEnumerable<INode> AllDescendants
        {
            get
            {
                if (_children == null) yield break;
                foreach (var child in _children)
                {
                    yield return child;
                    foreach (var descendant in child.AllDescendants)
                    {
                        yield return descendant;
                    }
                }
            }
        }
        public virtual INode This => this;
        /// <summary>
        /// Lazy: each child's GetValue runs only when the function enumerates the sequence; it is
        /// null when there are no children.
        /// </summary>
        protected virtual IEnumerable<IParameter> Parameters => _children?.Select(it => it.GetValue());

        #endregion

        #region Constructor

        public BaseNode(string creationString, IFunction function,
            IEnumerable<INode> parameters)
        {
            _refCounter = 0;
            _creationString = creationString;
            // Ids come from the creation string's hash, so equal creation strings give equal ids;
            // a null creation string gives 0.
            _id = _creationString == null ? 0 : GetId(_creationString);
            _function = function;
            _children = parameters;
            if (_children == null) return;
            foreach (var child in _children)
            {
                // Constant children are not subscribed to; subscribing can call
                // OnChildValueChanged right away (see the event's add), which then runs in the
                // subclass before its own constructor body.
                if (!child.IsConstant)
                {
                    child.OnValueChanged += OnChildValueChanged;
                }
            }
        }

        #endregion

        #region Static methods

        public static int GetId(string creationString)
        {
            return creationString.GetHashCode();
        }

        #endregion

        #region Protected methods

        protected IParameter InvokeFunction()
        {
            // Passes the lazy Parameters, so evaluating this node pulls values from its children.
            return _function.Invoke(Parameters);
        }

        protected virtual void Release()
        {
            NodeContainer.Instance.Unregister(this);
        }

        public void NotifyValueChanged()
        {
            _onValueChanged?.Invoke(this);
        }

        #endregion

        #region API

        public virtual void UpdateValue(IParameter value)
        {
            // Nodes reject updates unless a subclass overrides this.
            throw new InvalidOperationEEException("Cannot modify immutable object.", null);
        }

        public virtual void IncrementReferenceCounter()
        {
            _refCounter++;
        }

        public virtual void DecrementReferenceCounter()
        {
            // Example: a node cloned twice has count 2; the first decrement leaves 1 and only
            // forwards to the children, and the second reaches 0, unregisters the node, then
            // decrements each child and drops the subscription to it. Children are decremented on
            // every call because Clone incremented them every time.
            if (--_refCounter <= 0)
            {
                Release();
                if (_children == null) return;
                foreach (var child in _children.Where(it => it != null))
                {
                    child.DecrementReferenceCounter();
                    child.OnValueChanged -= OnChildValueChanged;
                }
            }
            else
            {
                if (_children == null) return;
                foreach (var child in _children.Where(it => it != null))
                {
                    child.DecrementReferenceCounter();
                }
            }
        }

        public INode Clone()
        {
            // Increments the whole subtree to match DecrementReferenceCounter, which decrements
            // the whole subtree; the same instance is returned, not a copy.
            IncrementReferenceCounter();
            if (_children == null) return this;
            foreach (var child in _children.Where(it => it != null))
            {
                child.Clone();
            }

            return this;
        }

        #endregion

        #region IDisposable

        void IDisposable.Dispose()
        {
            // Disposing releases one reference rather than tearing the node down.
            DecrementReferenceCounter();
        }

        #endregion
    }
}
