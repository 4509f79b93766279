/*
 * Base of the arithmetic and bracket operators. Apply turns its input operands into a Result whose
 * rows are computed only when enumerated, and which counts as a chain if any input is one.
 */
using DORTANEX.FuturesChainGenerator.Operands;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DORTANEX.FuturesChainGenerator.Operators
{
    internal abstract class Operator : ExpressionItem
    {
        public char  Label { get; }

        public Operator(char label)
        {
            Label = label;
        }

        public Operand Apply(params Operand[] operands)
        {
            return new Result(Calculate(operands), operands.Any(it => it.IsChain));
        }

        /// <summary>
        /// Builds row n from the n-th value of each operand joined by the label, trimming the final
        /// ' + ' (3 characters): for example, 'a + b' from a and b. It stops when a chain operand
        /// runs out, while non-chain operands repeat their last value.
        /// </summary>
        protected virtual IEnumerable<string> Calculate(Operand[] operands)
        {
            var sb = new StringBuilder();

            var count = operands.Length;
            var operandsEnums = operands.Select(it => it.GetEnumerator()).ToArray();

            while (true)
            {
                for (int i = 0; i < count; ++i)
                {
                    if (!operandsEnums[i].MoveNext() && operands[i].IsChain)
                        yield break;

                    sb.Append($"{operandsEnums[i].Current} {Label} ");
                }

                yield return sb.ToString(0, sb.Length - 3);

                sb.Clear();
            }
        }
    }
}
