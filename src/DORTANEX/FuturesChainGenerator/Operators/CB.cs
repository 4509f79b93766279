/*
 * Singleton for ')'. ExpressionEvaluator.Add turns it into stack pops plus an OCB entry, so it
 * never enters postfix; its Calculate throws if it does.
 */
using DORTANEX.FuturesChainGenerator.Operands;
using System;
using System.Collections.Generic;

namespace DORTANEX.FuturesChainGenerator.Operators
{
    internal class CB : Operator
    {
        public const char LABEL = ')';

        public static CB Instance { get; } = new CB();

        private CB() : 
            base(')')
        {

        }

        protected override IEnumerable<string> Calculate(Operand[] operands)
        {
            throw new NotSupportedException($"Expression in postfix notation must not contain \"{LABEL}\".");
        }
    }
}
