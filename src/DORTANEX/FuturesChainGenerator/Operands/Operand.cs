/*
 * Base for values in an expression. Each operand yields one string per row, and IsChain says
 * whether its length limits a combined expression. ExpressionEvaluator uses
 * SetOnInitializedCallback to learn when an operand's values are available.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORTANEX.FuturesChainGenerator.Operands
{
    internal abstract class Operand : ExpressionItem, IEnumerable<string>
    {
        public abstract bool IsChain { get; }

        public abstract void SetOnInitializedCallback(Action onInitialized);

        protected abstract IEnumerator<string> GetStrEnumerator();

        public IEnumerator<string> GetEnumerator()
        {
            return new Enumerator(GetStrEnumerator());
        }

        /// <summary>
        /// After the inner sequence ends, Current keeps its last value and MoveNext keeps returning
        /// false without touching the inner enumerator again. Operator.Calculate relies on this so
        /// that a single-valued operand repeats its one value in every row. The non-generic
        /// GetEnumerator below returns the inner enumerator directly, without this wrapper.
        /// </summary>
        private class Enumerator : IEnumerator<string>
        {
            public string Current { get; private set; }
            object IEnumerator.Current => Current;

            public Enumerator(IEnumerator<string> values)
            {
                _values = values;
            }

            public bool MoveNext()
            {
                if (!_isLastElementReached)
                {
                    if (_values.MoveNext())
                    {
                        Current = _values.Current;

                        return true;
                    }
                    else
                        _isLastElementReached = true;
                }

                return false;
            }

            public void Reset()
            {
                _values.Reset();

                _isLastElementReached = false;
            }

            public void Dispose()
            {
                
            }

            private readonly IEnumerator<string> _values;
            private bool _isLastElementReached;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetStrEnumerator();
        }
    }
}
