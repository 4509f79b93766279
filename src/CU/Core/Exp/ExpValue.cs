/*
 * Parses one operand by trying a sign prefix, a parenthesised expression, a constant and a
 * function call in that order, returning the first success or null when none matches.
 */
namespace CU.Core.Exp
{
    using CU;
    internal class ExpValue
    {
        public static IExpValue Decode(ref StrView sRef)
        {
            IExpValue value = ExpSign.Decode(ref sRef);
            if(value != null) return value;

            value = ExpParenthesis.Decode(ref sRef);
            if(value != null) return value;

            value = ExpConst.Decode(ref sRef);
            if(value != null) return value;

            value = ExpFunction.Decode(ref sRef);
            if(value != null) return value;

            return null;
        }
    }
}
