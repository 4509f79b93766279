/*
 * Maps each of the six characters Generator treats as operators to its singleton instance. OCB has
 * no case here, since parsed input never produces its label. Any other character throws
 * NotSupportedException, though Generator only calls this method for characters in its own
 * operator set.
 */
using System;

namespace DORTANEX.FuturesChainGenerator.Operators
{
    internal static class Factory
    {
        public static Operator Create(char @operator)
        {
            Operator o;

            switch (@operator)
            {
                case Add.LABEL:
                    o = Add.Instance;
                    break;
                case Sub.LABEL:
                    o = Sub.Instance;
                    break;
                case Mul.LABEL:
                    o = Mul.Instance;
                    break;
                case Div.LABEL:
                    o = Div.Instance;
                    break;
                case OB.LABEL:
                    o = OB.Instance;
                    break;
                case CB.LABEL:
                    o = CB.Instance;
                    break;
                default:
                    throw new NotSupportedException($"Unsupported operator: {@operator}");
            }

            return o;
        }
    }
}
