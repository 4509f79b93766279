/*
 * Holds the rows an operator computes lazily. It is ready from construction, so the initialization
 * callback runs immediately.
 */
using System;
using System.Collections.Generic;

namespace DORTANEX.FuturesChainGenerator.Operands
{
    internal class Result : Operand
    {
        public override bool IsChain { get; }

        /// <summary>
        /// isChain comes from Operator.Apply and is true when any input operand is a chain.
        /// </summary>
        public Result(IEnumerable<string> items, bool isChain)
        {
            _items = items;
            IsChain = isChain;
        }

        public override void SetOnInitializedCallback(Action onInitialized)
        {
            onInitialized?.Invoke();
        }

        protected override IEnumerator<string> GetStrEnumerator()
        {
            return _items.GetEnumerator();
        }

        private readonly IEnumerable<string> _items;
    }
}
