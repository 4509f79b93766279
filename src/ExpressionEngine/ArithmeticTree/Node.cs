/*
 * Caches a node's computed value behind a reader-writer lock and drives change propagation up the
 * tree. A child change marks the node as notified, clears its value and raises OnValueChanged, so
 * parents do the same; further child changes are ignored until GetValue recomputes. GetValue uses
 * the read lock for a cached value and otherwise the write lock to run the function, whose
 * parameters call the children's GetValue in turn. Notifications raised here come after the lock
 * is released, so handlers may read this node again. Reference counting from BaseNode is
 * serialized by a separate lock.
 */
using System.Threading;
using ExpressionEngine.Interfaces;

namespace ExpressionEngine.ArithmeticTree
{
    #region Node

    public class Node : BaseNode
    {
        #region Fields

        /// <summary>
        /// Field initializers run before the base constructor, so both locks already exist if a
        /// child's change reaches OnChildValueChanged during construction.
        /// </summary>
        private readonly ReaderWriterLockSlim _refCounterSyncObj = new ReaderWriterLockSlim();
        /// <summary>
        /// Recursion is allowed so that code running under the lock can re-enter GetValue or
        /// IsDefaultValue on the same node.
        /// </summary>
        private readonly ReaderWriterLockSlim _valueSyncObj = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// Written only under the write lock of _valueSyncObj.
        /// </summary>
        private volatile ValueState _valueState;
        private IParameter _value;

        #endregion

        #region Constructor

        protected internal Node(string creationString, IFunction function, System.Collections.Generic.IEnumerable<INode> parameters) : base(
            creationString, function, parameters)
        {
            // Unless a child's change already arrived during the base constructor, the state is
            // still Default here, so IsDefaultValue is true until the first calculation.
            _value = function.DefaultValue;
        }

        protected internal Node(string creationString, IFunction function, System.Collections.Generic.IEnumerable<INode> parameters,
            IParameter initialValue)
            : base(creationString, function, parameters)
        {
            _value = initialValue;
        }

        #endregion

        #region Enum

        /// <summary>
        /// Default means the node holds the function's default and needs calculation; Calculated
        /// means _value is current; NotifiedValueChange means a child changed, _value was cleared
        /// and listeners were already told, so repeat child changes do not notify again.
        /// </summary>
        private enum ValueState
        {
            Default,
            Calculated,
            NotifiedValueChange
        }

        #endregion

        #region Protected methods

        protected virtual void Initialize()
        {
            // Computes eagerly and publishes through SetValue, which notifies listeners when the
            // value actually changes.
            SetValue(InvokeFunction());
        }

        protected override void OnChildValueChanged(INode child)
        {
            // Cheap exit under the read lock when listeners were already told.
            _valueSyncObj.EnterReadLock();
            try
            {
                if (_valueState == ValueState.NotifiedValueChange)
                {
                    return;
                }
            }
            finally
            {
                _valueSyncObj.ExitReadLock();
            }

            bool notify = false;
            // Re-checked under the write lock because another thread may have marked the node
            // between releasing the read lock and getting this one.
            _valueSyncObj.EnterWriteLock();
            try
            {
                _value = null;
                if (_valueState != ValueState.NotifiedValueChange)
                {
                    _valueState = ValueState.NotifiedValueChange;
                    notify = true;
                }
            }
            finally
            {
                _valueSyncObj.ExitWriteLock();
            }

            // Raised outside the lock because parents' handlers run OnChildValueChanged on
            // themselves and may call back into this node.
            if (notify)
            {
                NotifyValueChanged();
            }
        }

        protected void SetValue(IParameter value)
        {
            bool notify = false;
            _valueSyncObj.EnterWriteLock();
            try
            {
                // An equal value changes nothing and raises no event; a null _value, as left by a
                // child change, never counts as equal.
                if (_value != null && _value.Equals(value))
                {
                    return;
                }

                _value = value;
                // When listeners were already told of the invalidation they are not told again;
                // they read the new value on their next GetValue.
                if (_valueState != ValueState.NotifiedValueChange)
                {
                    _valueState = ValueState.Calculated;
                    notify = true;
                }
                else
                {
                    _valueState = ValueState.Calculated;
                }
            }
            finally
            {
                _valueSyncObj.ExitWriteLock();
            }

            if (notify)
            {
                NotifyValueChanged();
            }
        }

        protected void InvalidateValue()
        {
            bool notify;
            _valueSyncObj.EnterWriteLock();
            try
            {
                _value = Function.DefaultValue;
                // Example: from Calculated this notifies; right after a child change it does not,
                // since listeners already know.
                notify = _valueState != ValueState.NotifiedValueChange;
                _valueState = ValueState.Default;
            }
            finally
            {
                _valueSyncObj.ExitWriteLock();
            }

            if (notify)
            {
                NotifyValueChanged();
            }
        }

        #endregion

        #region Public methods
        
        public sealed override IParameter GetValue()
        {
            // Fast path; the read lock cannot be upgraded, so on a miss it is released, the write
            // lock is taken and the state is checked again.
            _valueSyncObj.EnterReadLock();
            try
            {
                if (_valueState == ValueState.Calculated)
                {
                    return _value;
                }
            }
            finally
            {
                _valueSyncObj.ExitReadLock();
            }

            _valueSyncObj.EnterWriteLock();
            try
            {
                if (_valueState != ValueState.Calculated)
                {
                    IParameter value = null;
                    try
                    {
                        // Runs with this node's write lock held while the function reads each
                        // child's value through the children's own locks.
                        value = InvokeFunction();
                    }
                    catch
                    {
                        // On failure the node falls back to its default and the Default state
                        // before rethrowing, so IsDefaultValue reports true and the next GetValue
                        // tries again.
                        _value = Function.DefaultValue;
                        _valueState = ValueState.Default;
                        throw;
                    }

                    // A null result keeps the previous state, so the next call recomputes;
                    // meanwhile the current _value is returned.
                    if (value != null)
                    {
                        _value = value;
                        _valueState = ValueState.Calculated;
                    }
                }

                return _value;
            }
            finally
            {
                _valueSyncObj.ExitWriteLock();
            }
        }

        public sealed override bool IsDefaultValue()
        {
            _valueSyncObj.EnterReadLock();
            try
            {
                return _valueState == ValueState.Default;
            }
            finally
            {
                _valueSyncObj.ExitReadLock();
            }
        }

        public sealed override void IncrementReferenceCounter()
        {
            // A lock separate from the value lock, so counting never waits on a calculation.
            _refCounterSyncObj.EnterWriteLock();
            try
            {
                base.IncrementReferenceCounter();
            }
            finally
            {
                _refCounterSyncObj.ExitWriteLock();
            }
        }

        public sealed override void DecrementReferenceCounter()
        {
            _refCounterSyncObj.EnterWriteLock();
            try
            {
                base.DecrementReferenceCounter();
            }
            finally
            {
                _refCounterSyncObj.ExitWriteLock();
            }
        }

        #endregion
    }

    #endregion
}
