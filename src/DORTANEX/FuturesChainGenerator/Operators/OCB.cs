/*
 * Postfix-only unary operator that ExpressionEvaluator queues in place of a matched pair of
 * brackets. Its label 'B' is not in Generator's operator set.
 */
using DORTANEX.FuturesChainGenerator.Operands;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DORTANEX.FuturesChainGenerator.Operators
{
    internal class OCB : Operator
    {
        public const char LABEL = 'B';

        public static OCB Instance { get; } = new OCB();

        private OCB() :
            base('B')
        {

        }

        /// <summary>
        /// Wraps each row in brackets: operand rows 'a + 1' and 'b + 1' give '(a + 1)' and '(b +
        /// 1)'. Unlike the base Calculate, it stops at the first operand with no next value,
        /// whether or not that operand is a chain.
        /// </summary>
        protected override IEnumerable<string> Calculate(Operand[] operands)
        {
            var sb = new StringBuilder();

            var count = operands.Length;
            var operandsEnums = operands.Select(it => it.GetEnumerator()).ToArray();

            while (true)
            {
                sb.Append('(');

                for (int i = 0; i < count; ++i)
                {
                    if (!operandsEnums[i].MoveNext())
                        yield break;

                    sb.Append(operandsEnums[i].Current);
                }

                sb.Append(')');

                yield return sb.ToString();

                sb.Clear();
            }
        }
    }
}
