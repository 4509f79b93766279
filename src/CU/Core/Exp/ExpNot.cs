/*
 * Parses an optional NOT prefix ahead of a relation, so "NOT a == b" negates the whole comparison.
 */
using CU;
using System;

namespace CU.Core.Exp
{
    internal class ExpNot
    {
        private static IExpValue decodeItem(ref StrView sRef)
        {
            return ExpRelation.Decode(ref sRef);
        }

        private static IExpValue createNode(IExpValue v)
        {
            return new ExpNotNode(v);
        }

        public  static IExpValue Decode(ref StrView sRef)
        {
            StrView s = sRef.TrimLeft();
            if(!s.StartsWith("NOT", true)) return decodeItem(ref sRef);
            s = s.TrimLeft(3);
            // A keyword glued to a letter or digit, as in "NOTE", is not NOT, so the original view
            // goes to the relation parser untouched.
            if(s.IsFront(char.IsLetterOrDigit)) return decodeItem(ref sRef);

            s = s.TrimLeft();    
            var value = decodeItem(ref s);
            if(value == null) return null;
            sRef = s;
            return createNode(value);
        }
    }
}
