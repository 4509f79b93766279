/*
 * Base for expression-tree nodes that cache their value and recalculate lazily. Each node
 * subscribes to its parameters' ValueChanging and ValueChanged events. A change in a child marks
 * this node dirty and, once nothing below is still mid-change, re-raises ValueChanged upward; that
 * event reads Value and so triggers recalculation. The shown subclasses implement CalculateValue
 * as FireValueChanging, assign Value, clear IsCalculationNeeded, then FireValueChanged. A
 * reference count reports through ReferenceZero when the last holder releases the node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public abstract class ExpNode : IRefCountedExpNode
    {
        private IExpNode[] myParameters;
        /// <summary>
        /// The last computed value; it stays null until the first calculation assigns one.
        /// </summary>
        private IExpValue myLastValidValue;

        public abstract void CalculateValue();

        #region ctor
        public ExpNode()
        {
            // New nodes start dirty, so the first read of Value runs CalculateValue.
            IsCalculationNeeded = true;
        }

        #endregion

        #region Parameter

        public virtual IExpNode[] Parameters
        {
            get
            {
                return myParameters;
            }
            set
            {
                // Replacing the array unsubscribes from and disposes every old parameter, so nodes
                // handed to this setter become owned by this node.
                if (myParameters != null)
                {
                    foreach (var node in myParameters)
                    {
                        node.ValueChanged -= new ValueChangedEventHandler(ParameterValueChanged);
                        node.ValueChanging -= new ValueChangingEventHandler(ParameterValueChanging);
                        node.Dispose();
                    }
                }
                if (value != null)
                {
                    // The new array is allocated before SetParameter runs, so each slot it
                    // inspects is still null and there is nothing to unsubscribe; null entries are
                    // stored without subscribing.
                    myParameters = new IExpNode[value.Length];
                    for (int i = 0; i < value.Length; i++)
                    {
                        SetParameter(value[i], i);
                    }
                }
                else
                {
                    myParameters = null;
                }
            }
        }
        protected virtual bool IsChangingFired { get; set; }
        /// <summary>
        /// Moves this node's subscriptions from the child at index to the new node; unlike the
        /// Parameters setter, the old child is not disposed. Parameters must be non-null and longer
        /// than index.
        /// </summary>
        public void SetParameter(IExpNode node, int index)
        {
            if (Parameters != null && Parameters.Length > index)
            {
                var oldNode = Parameters[index];
                if (oldNode != null)
                {
                    oldNode.ValueChanged -= new ValueChangedEventHandler(ParameterValueChanged);
                    oldNode.ValueChanging -= new ValueChangingEventHandler(ParameterValueChanging);
                }
            }
            if (node != null)
            {
                node.ValueChanged += new ValueChangedEventHandler(ParameterValueChanged);
                node.ValueChanging += new ValueChangingEventHandler(ParameterValueChanging);
            }
            Parameters[index] = node;
        }
        protected virtual void ParameterValueChanging(IExpNode node)
        {
            // This only marks the node dirty; the value is recomputed on the next read of Value.
            IsCalculationNeeded = true;
        }
        protected virtual void ParameterValueChanged(IExpNode node, object value)
        {
            IsCalculationNeeded = true;
            // While this node or any parameter is still mid-change, no event is raised and the
            // node stays dirty until read.
            if (!IsChanging)
            {
                // FireValueChanged reads Value only when there are subscribers; with none, no
                // calculation ran, so the dirty flag must stay set.
                var valueWasRead = ValueChanged != null;
                FireValueChanged();
                if (valueWasRead)
                    IsCalculationNeeded = false;
            }
        }

        #endregion

        #region Value
        public bool IsCalculationNeeded
        {
            get;
            set;
        }
        public virtual IExpValue Value
        {
            get
            {
                if (IsCalculationNeeded)
                {
                    CalculateValue();
                }
                // Before any value has been assigned, readers get ExpValue.NotCalculatedValue
                // instead of null.
                if (myLastValidValue == null)
                    myLastValidValue = ExpValue.NotCalculatedValue;
                return myLastValidValue;
            }
            set
            {
                // A replaced value is disposed if it is disposable, so a value obtained from an
                // earlier read may no longer be usable after recalculation.
                if (myLastValidValue is IDisposable)
                    (myLastValidValue as IDisposable).Dispose();
                myLastValidValue = value;
            }
        }
        #endregion

        /// <summary>
        /// True if this node has fired ValueChanging without a matching ValueChanged, or if any
        /// parameter reports itself as changing; a node without parameters always reports false.
        /// </summary>
        public virtual bool IsChanging
        {
            get
            {
                if (Parameters == null || Parameters.Count() == 0) return false;
                if (!IsChangingFired)
                {
                    return Parameters.Any(p => p.IsChanging);
                }
                else
                    return true;
            }
        }

        public virtual bool IsValueReady
        {
            get;
            set;
        }

        public event ValueChangingEventHandler ValueChanging;
        protected virtual void FireValueChanging()
        {
            // ValueChanging fires at most once per change cycle and only when someone listens;
            // FireValueChanged clears the flag again.
            if (!IsChangingFired)
            {
                if (ValueChanging != null)
                {
                    IsValueReady = false;
                    IsChangingFired = true;
                    ValueChanging(this);
                }
            }
        }

        public event ValueChangedEventHandler ValueChanged;
        protected virtual void FireValueChanged()
        {
            // When nothing subscribes, Value is not read here, so no calculation happens and the
            // flags are left unchanged.
            if (ValueChanged != null)
            {
                IsValueReady = true;
                IsChangingFired = false;
                var value = Value;
                ValueChanged(this, value);
            }
        }

        private string GetKey(List<ExpUnit> expressionUnits)
        {
            var key = string.Empty;
            try
            {
                key = string.Join(string.Empty, expressionUnits.Select(e => e.Definition));
            }
            catch { }
            return key;
        }

        /// <summary>
        /// This is the text key under which ExpNodeManager caches the node and removes it again.
        /// </summary>
        public string Definition { get; set; }

        #region IDisposable Members

        /// <summary>
        /// Raises Disposing first, then disposes the current value and, through the Parameters
        /// setter, every child. Reading Value here can run a calculation if the node is dirty.
        /// </summary>
        public virtual void Dispose()
        {
            FireDisposing();
            if (Value is IDisposable) (Value as IDisposable).Dispose();
            Parameters = null;
        }

        public event DisposingEventHandler Disposing;
        protected void FireDisposing()
        {
            if (Disposing != null)
            {
                Disposing(this);
            }
        }

        #endregion
        #region IRefCounted Members
        private int myReferenceCount;
        public void IncrementRefCount()
        {
            myReferenceCount++;
        }
        /// <summary>
        /// ReferenceZero fires only on the decrement that reaches exactly zero; a later increment
        /// and decrement back to zero fire it again.
        /// </summary>
        public void DecrementRefCount()
        {
            myReferenceCount--;
            if (myReferenceCount == 0)
            {
                FireReferenceZero();
            }
        }

        public int ReferenceCount
        {
            get { return myReferenceCount; }
        }

        public event ReferenceZeroEventHandler ReferenceZero;
        protected void FireReferenceZero()
        {
            if (ReferenceZero != null)
            {
                ReferenceZero(this);
            }
        }
        #endregion
    }
}
