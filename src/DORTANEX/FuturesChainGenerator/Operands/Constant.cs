/*
 * Wraps one fixed string as an operand that is not a chain, reports itself initialized as soon as
 * a callback is set, and enumerates its value exactly once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORTANEX.FuturesChainGenerator.Operands
{
    internal class Constant : Operand
    {
        private readonly string _value;

        public override bool IsChain => false;

        public Constant(string value)
        {
            _value = value;
        }

        public override void SetOnInitializedCallback(Action onInitialized)
        {
            // Nothing needs loading, so the callback runs immediately and synchronously; a null
            // callback is skipped.
            onInitialized?.Invoke();
        }

        protected override IEnumerator<string> GetStrEnumerator()
        {
            return Enumerable.Repeat(_value, 1).GetEnumerator();
        }
    }
}
