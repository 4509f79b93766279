/*
 * Parses additive expressions. Decode reads one product through ExpProd, then calls appendItem
 * repeatedly; each call reads a + or - and another product, and wraps the running tree as the left
 * operand of a new node. Every step works on a local copy of the view and commits to sRef only on
 * success, so "a +" returns a and leaves the "+" unread.
 */
namespace CU.Core.Exp
{
    using CU;
    /// <summary>
    /// Left-associative + and - over products: "a-b-c" is (a-b)-c.
    /// </summary>
    internal class ExpSum
    {
        private enum ENodeType
        {
            None,
            Add,
            Sub,
        }

        private static ENodeType decodeNodeType(ref StrView sRef)
        {
            StrView s = sRef.TrimLeft();
            switch(s.Front)
            {
                case '+': sRef = s.TrimLeft(1).TrimLeft(); return ENodeType.Add;
                // ExpProd parses the operand, so for "a - b*c" the subtraction applies to the
                // whole product.
                case '-':  sRef = s.TrimLeft(1).TrimLeft(); return ENodeType.Sub;
                default: return ENodeType.None;
            }
        }

        private static IExpValue createNode(ENodeType nodeType, IExpValue v1, IExpValue v2)
        {
            switch(nodeType)
            {
                case ENodeType.Add: return new ExpAddNode(v1, v2);
                case ENodeType.Sub: return new ExpSubNode(v1, v2);
                // appendItem returns before calling createNode when the type is None, so this
                // branch is not reached from this class.
                default: return null;
            }
        }

        private static IExpValue decodeItem(ref StrView s)
        {
            return ExpProd.Decode(ref s);
        }

        private static IExpValue appendItem(ref StrView sRef, IExpValue pLeft)
        {
            StrView s = sRef.TrimLeft();
            ENodeType nodeType = decodeNodeType(ref s);
            if(nodeType == ENodeType.None) return null;
            var value = decodeItem(ref s);
            if(value == null) return null;
            sRef = s;
            return createNode(nodeType, pLeft, value);
        }

        public static IExpValue Decode(ref StrView sRef)
        {
            StrView s = sRef.TrimLeft();
            var value = decodeItem(ref s);
            if(value == null) return null;
            // For "1-2+3", the first pass builds Sub(1,2) and the second builds Add(Sub(1,2),3).
            // The third pass finds no operator, so the loop commits the view and stops.
            while(true)
            {
                IExpValue value1 = appendItem(ref s, value);
                if(value1 == null) { sRef = s; return value; }
                value = value1;
            }
        }
    }
}
