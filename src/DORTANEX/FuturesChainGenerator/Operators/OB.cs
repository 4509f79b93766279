/*
 * Singleton for '('. It acts only as a stack marker: a matching ')' pops it without queuing it,
 * and Calculate throws if an unmatched '(' reaches postfix evaluation.
 */
using DORTANEX.FuturesChainGenerator.Operands;
using System;
using System.Collections.Generic;

namespace DORTANEX.FuturesChainGenerator.Operators
{
    internal class OB : Operator
    {
        public const char LABEL = '(';

        public static OB Instance { get; } = new OB();

        private OB() :
            base('(')
        {

        }

        protected override IEnumerable<string> Calculate(Operand[] operands)
        {
            throw new NotSupportedException($"Expression in postfix notation must not contain \"{LABEL}\".");
        }
    }
}
