/*
 * Parses multiplication and division as a left-associative chain over ExpValue operands, so "a * b
 * / c" becomes Div(Mul(a, b), c). Decode reads a first operand, and appendItem keeps folding
 * operator-operand pairs into new nodes, advancing the view only when both the operator and its
 * operand parse.
 */
namespace CU.Core.Exp
{
    using CU;
    internal class ExpProd
    {
        private enum ENodeType
        {
            None,
            Mul,
            Div,
        }

        /// <summary>
        /// Consumes the operator and the whitespace after it only when the front char is '*' or
        /// '/'; otherwise the view is left as is.
        /// </summary>
        private static ENodeType decodeNodeType(ref StrView sRef)
        {
            StrView s = sRef.TrimLeft();
            switch(s.Front)
            {
                case '*': sRef = s.TrimLeft(1).TrimLeft(); return ENodeType.Mul;
                case '/': sRef = s.TrimLeft(1).TrimLeft(); return ENodeType.Div;
                default: return ENodeType.None;
            }
        }

        private static IExpValue createNode(ENodeType nodeType, IExpValue v1, IExpValue v2)
        {
            switch(nodeType)
            {
                case ENodeType.Mul: return new ExpMulNode(v1, v2);
                case ENodeType.Div: return new ExpDivNode(v1, v2);
                default: return null;
            }
        }

        private static IExpValue decodeItem(ref StrView s)
        {
            return ExpValue.Decode(ref s);
        }

        private static IExpValue appendItem(ref StrView sRef, IExpValue pLeft)
        {
            StrView s = sRef.TrimLeft();
            ENodeType nodeType = decodeNodeType(ref s);
            if(nodeType == ENodeType.None) return null;
            IExpValue value = decodeItem(ref s);
            // An operator with no operand after it, as in "a *", is not consumed: the chain ends
            // at a, with "*" still in the view.
            if(value == null) return null;
            sRef = s;
            return createNode(nodeType, pLeft, value);
        }

        public static IExpValue Decode(ref StrView sRef)
        {
            StrView s = sRef.TrimLeft();
            var value = decodeItem(ref s);
            if(value == null) return null;
            while(true)
            {
                IExpValue value1 = appendItem(ref s, value);
                if(value1 == null) { sRef = s; return value; }
                value = value1;
            }
        }
    }
}
