/*
 * Holds the base for expression-tree nodes and the factory that builds trees from text. A node
 * caches its value and recalculates it on read only when IsCalculationNeeded is set. It subscribes
 * to its parameters' change events, so a change in a child marks the parent dirty and, once no
 * child is still changing, passes ValueChanged up the tree. Reference counting raises
 * ReferenceZero when the count reaches zero, and Dispose releases the value and the child nodes.
 */
using JaltaZa.Implementation.ExpressionUnits;
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaltaZa.Implementation.ExpressionNodes
{
    public abstract class ExpNode : IRefCountedExpNode
    {
        private IExpNode[] myParameters;

        public ExpNode()
        {
            this.IsCalculationNeeded = true;
        }

        public abstract void CalculateValue();

        public virtual IExpNode[] Parameters
        {
            get
            {
                return myParameters;
            }
            set
            {
                // Old parameters are unhooked and disposed, so assigning null, as Dispose does,
                // also tears down the whole subtree below.
                if (this.myParameters != null)
                {
                    foreach (var p in this.myParameters)
                    {
                        p.ValueChanged -= this.ParameterValueChanged;
                        p.ValueChanging -= this.ParameterValueChanging;
                        p.Dispose();
                    }
                }
                if (value != null)
                {
                    // The array must exist before SetParameter runs, since SetParameter writes
                    // into it by index, and the empty slots give it nothing to unhook.
                    this.myParameters = new IExpNode[value.Length];
                    for (var i = 0; i < value.Length; i++)
                    {
                        this.SetParameter(value[i], i);
                    }
                    return;
                }
                this.myParameters = null;
            }
        }

        protected virtual bool IsChangingFired
        {
            get;
            set;
        }

        /// <summary>
        /// Sets one of the parameters of this function expression.
        /// </summary>
        public void SetParameter(IExpNode node, int index)
        {
            // Replacing a slot only unhooks the previous node and does not dispose it, unlike the
            // Parameters setter.
            if (this.Parameters != null && this.Parameters.Length > index)
            {
                var p = this.Parameters[index];
                if (p != null)
                {
                    p.ValueChanged -= this.ParameterValueChanged;
                    p.ValueChanging -= this.ParameterValueChanging;
                }
            }

            if (node != null)
            {
                node.ValueChanged += this.ParameterValueChanged;
                node.ValueChanging += this.ParameterValueChanging;
            }

            this.Parameters[index] = node;
        }

        protected virtual void ParameterValueChanging(IExpNode node)
        {
            // A changing child only marks this node dirty and does not raise any event.
            this.IsCalculationNeeded = true;
        }

        protected virtual void ParameterValueChanged(IExpNode node, object value)
        {
            this.IsCalculationNeeded = true;
            // While any parameter still reports IsChanging, the event is held back and the node
            // stays dirty until a later change completes.
            if (!this.IsChanging)
            {
                var valueWasRead = ValueChanged != null;
                this.FireValueChanged();
                // FireValueChanged reads Value only when there are listeners, which recalculates,
                // so only then is the flag cleared after that read.
                if (valueWasRead)
                    this.IsCalculationNeeded = false;
            }
        }

        public bool IsCalculationNeeded { get; set; }

        public virtual IExpValue Value
        {
            get
            {
                // The getter does not clear the dirty flag itself; if nothing has been stored yet,
                // ExpValue.NotCalculatedValue is cached and returned.
                if (IsCalculationNeeded) CalculateValue();
                return myLastValidValue ?? (myLastValidValue = ExpValue.NotCalculatedValue);
            }
            set
            {
                // The node owns its stored value, so the previous value is disposed before it is
                // replaced.
                if (myLastValidValue is IDisposable) (myLastValidValue as IDisposable).Dispose();
                myLastValidValue = value;
            }
        }

        public virtual bool IsChanging
        {
            get
            {
                // A node with no parameters never reports itself as changing.
                if (this.Parameters == null || this.Parameters.Count() == 0) return false;

                // Once this node has raised ValueChanging it counts as changing until
                // FireValueChanged resets the flag; otherwise it asks its children, recursively.
                if (!this.IsChangingFired)
                {
                    return this.Parameters.Any(p => p.IsChanging);
                }
                return true;
            }
        }

        public virtual bool IsValueReady { get; set; }

        public event ValueChangingEventHandler ValueChanging;
        protected virtual void FireValueChanging()
        {
            // ValueChanging fires at most once per change cycle and only when there are listeners.
            if (!IsChangingFired && ValueChanging != null)
            {
                this.IsValueReady = false;
                this.IsChangingFired = true;
                ValueChanging(this);
            }
        }

        public event ValueChangedEventHandler ValueChanged;
        protected virtual void FireValueChanged()
        {
            if (ValueChanged != null)
            {
                this.IsValueReady = true;
                this.IsChangingFired = false;
                // Reading Value here may run CalculateValue, so listeners receive a freshly
                // computed value.
                var v = this.Value;
                ValueChanged(this, v);
            }
        }

        private string GetKey(List<ExpUnit> expressionUnits)
        {
            // Any exception while joining the unit definitions leaves the empty string as the
            // result.
            var result = string.Empty;
            try
            {
                result = string.Join(string.Empty, expressionUnits.Select(e => e.Definition));
            }
            catch
            {

            }
            return result;
        }

        public string Definition { get; set; }

        private IExpValue myLastValidValue;

        public virtual void Dispose()
        {
            this.FireDisposing();
            // Reading Value may recalculate first if the node is dirty; the child nodes are then
            // disposed through the Parameters setter.
            if (this.Value is IDisposable) (this.Value as IDisposable).Dispose();
            this.Parameters = null;
        }

        public event DisposingEventHandler Disposing;
        protected void FireDisposing()
        {
            if (Disposing != null)
            {
                Disposing(this);
            }
        }

        private int myReferenceCount;

        public void IncrementRefCount()
        {
            this.myReferenceCount++;
        }

        public void DecrementRefCount()
        {
            this.myReferenceCount--;
            // ReferenceZero fires only when the count lands exactly on zero, so decrementing
            // further to negative values does not fire it again.
            if (myReferenceCount == 0)
            {
                this.FireReferenceZero();
            }
        }

        public int ReferenceCount
        {
            get
            {
                return this.myReferenceCount;
            }
        }

        public event ReferenceZeroEventHandler ReferenceZero;
        protected void FireReferenceZero()
        {
            if (this.ReferenceZero != null)
            {
                this.ReferenceZero(this);
            }
        }
    }

    /// <summary>
    /// Expression node factory.
    /// </summary>
    public class ExpNodeFactory : IExpNodeFactory
    {
        /// <summary>
        /// Gets or sets the node manager. (keeps track of expressns)
        /// </summary>
        public ExpNodeManager NodeManager { get; set; }

        /// <summary>
        /// The actual expression building method.
        /// </summary>
        public IExpNode BuildExpression(string expression)
        {
            // Each call uses a new builder that is given this factory.
            ExpBuilder builder = new ExpBuilder(this);
            return (builder.BuildExpression(expression));
        }

        /// <summary>
        /// Function set.
        /// </summary>
        public IExpFunctionSet Functions { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ExpNodeFactory()
        {
            this.NodeManager = new ExpNodeManager();
            this.Functions = new ExpFunctionSet();
            // The built-in functions are registered when the factory is created, so every tree it
            // builds can use them.
            this.Functions.Add(BuiltInFunctions.GetBuiltInFunctions(), false);
        }
    }
}
