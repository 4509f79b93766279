/*
 * Parses comparison operators as a left-associative chain over sum-level operands, so "a < b < c"
 * becomes LT(LT(a, b), c). Decode reads one operand, then appendItem folds each operator-operand
 * pair into an EQ, NE, GT, GE, LT or LE node, moving the view only after both parts parse.
 */
using CU;
using System;

namespace CU.Core.Exp
{
    internal class ExpRelation
    {
        private enum ENodeType
        {
            None,
            EQ, NE,
            GT, GE,
            LT, LE,
        }

        private static ENodeType decodeNodeType(ref StrView sRef)
        {
            StrView s = sRef.TrimLeft();
            // Quick first check that the front char can start an operator; a lone "=" or "!"
            // passes it but matches nothing below and yields None, so "a = b" parses as just a.
            if(!s.IsFront("=!><")) return ENodeType.None;
            if(s.StartsWith("==")) { sRef = s.TrimLeft(2).Trim(); return ENodeType.EQ; }
            if(s.StartsWith("!=")) { sRef = s.TrimLeft(2).Trim(); return ENodeType.NE; }

            // Two-char forms are tested before their one-char prefixes, so ">=" is not read as ">"
            // followed by a stray "=".
            if(s.StartsWith(">=")) { sRef = s.TrimLeft(2).Trim(); return ENodeType.GE; }
            if(s.StartsWith(">")) { sRef = s.TrimLeft(1).Trim(); return ENodeType.GT; }

            if(s.StartsWith("<=")) { sRef = s.TrimLeft(2).Trim(); return ENodeType.LE; }
            if(s.StartsWith("<")) { sRef = s.TrimLeft(1).Trim(); return ENodeType.LT; }
            return ENodeType.None;
        }

        private static IExpValue createNode(ENodeType nodeType, IExpValue v1, IExpValue v2)
        {
            switch(nodeType)
            {
                case ENodeType.EQ: return new ExpEQNode(v1, v2);
                case ENodeType.NE: return new ExpNENode(v1, v2);

                case ENodeType.GT: return new ExpGTNode(v1, v2);
                case ENodeType.GE: return new ExpGENode(v1, v2);
                case ENodeType.LT: return new ExpLTNode(v1, v2);
                case ENodeType.LE: return new ExpLENode(v1, v2);
                default: return null;
            }
        }

        private static IExpValue decodeItem(ref StrView s)
        {
            return ExpSum.Decode(ref s);
        }

        private static IExpValue appendItem(ref StrView sRef, IExpValue pLeft)
        {
            StrView s = sRef.TrimLeft();
            ENodeType nodeType = decodeNodeType(ref s);
            if(nodeType == ENodeType.None) return null;
            IExpValue value = decodeItem(ref s);
            // If no operand follows, the operator stays unconsumed and the chain ends.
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
