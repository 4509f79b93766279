/*
 * Parses the three boolean binary operators as left-associative chains, with OR binding loosest,
 * then XOR, then AND, each level reading its operands from the next tighter one and AND reading
 * them from the NOT level. Each class runs the same loop: Decode reads one operand, then
 * appendItem repeatedly tries a keyword plus an operand and folds each success into a new node
 * over the tree so far, so "a OR b OR c" becomes Or(Or(a, b), c). The caller's view advances only
 * past fully parsed pieces, so "a AND" yields just a and leaves " AND" in the view.
 */
using CU;
using System;

namespace CU.Core.Exp
{
    internal class ExpAnd
    {
        private static IExpValue decodeItem(ref StrView sRef)
        {
            return ExpNot.Decode(ref sRef);
        }
        private static IExpValue createNode(IExpValue v1, IExpValue v2)
        {
            return new ExpAndNode(v1, v2);
        }

        /// <summary>
        /// Works on a copy and writes sRef only after the right operand parses, so a failed attempt
        /// leaves the position unchanged for Decode to report.
        /// </summary>
        private static IExpValue appendItem(ref StrView sRef, IExpValue pLeft)
        {
            StrView s = sRef.TrimLeft();
            if(!s.StartsWith("AND", true)) return null;
            s = s.TrimLeft(3);
            // Rejects a keyword that runs into a letter or digit, so an operand named like "ANDY"
            // is not split into AND and "Y".
            if(s.IsFront(char.IsLetterOrDigit)) return null;
            s = s.TrimLeft();

            var value = decodeItem(ref s);
            if(value == null) return null;
            sRef = s;
            return createNode(pLeft, value);
        }

        public static IExpValue Decode(ref StrView sRef)
        {
            StrView s = sRef.TrimLeft();
            var value = decodeItem(ref s);
            if(value == null) return null;
            // The loop ends at the first position where no further AND term parses; each pass
            // wraps the tree built so far as the left child.
            while(true)
            {
                var value1 = appendItem(ref s, value);
                if(value1 == null) { sRef = s; return value; }
                value = value1;
            }
        }
    }

}
namespace CU.Core.Exp
{
    using CU;
    internal class ExpXor
    {
        private static IExpValue decodeItem(ref StrView sRef)
        {
            return ExpAnd.Decode(ref sRef);
        }
        private static IExpValue createNode(IExpValue v1, IExpValue v2)
        {
            return new ExpXorNode(v1, v2);
        }

        private static IExpValue appendItem(ref StrView sRef, IExpValue pLeft)
        {
            StrView s = sRef.TrimLeft();
            if(!s.StartsWith("XOR", true)) return null;
            s = s.TrimLeft(3);
            if(s.IsFront(char.IsLetterOrDigit)) return null;
            s = s.TrimLeft();

            var value = decodeItem(ref s);
            if(value == null) return null;
            sRef = s;
            return createNode(pLeft, value);
        }

        public static IExpValue Decode(ref StrView sRef)
        {
            StrView s = sRef.TrimLeft();
            var value = decodeItem(ref s);
            if(value == null) return null;
            while(true)
            {
                var value1 = appendItem(ref s, value);
                if(value1 == null) { sRef = s; return value; }
                value = value1;
            }
        }
    }

    internal class ExpOr
    {
        private static IExpValue decodeItem(ref StrView sRef)
        {
            return ExpXor.Decode(ref sRef);
        }
        private static IExpValue createNode(IExpValue v1, IExpValue v2)
        {
            return new ExpOrNode(v1, v2);
        }

        private static IExpValue appendItem(ref StrView sRef, IExpValue pLeft)
        {
            StrView s = sRef.TrimLeft();
            if(!s.StartsWith("OR", true)) return null;
            s = s.TrimLeft(2);
            if(s.IsFront(char.IsLetterOrDigit)) return null;
            s = s.TrimLeft();

            var value = decodeItem(ref s);
            if(value == null) return null;
            sRef = s;
            return createNode(pLeft, value);
        }

        public static IExpValue Decode(ref StrView sRef)
        {
            StrView s = sRef.TrimLeft();
            var value = decodeItem(ref s);
            if(value == null) return null;
            while(true)
            {
                var value1 = appendItem(ref s, value);
                if(value1 == null) { sRef = s; return value; }
                value = value1;
            }
        }
    }

    /// <summary>
    /// Entry for the loosest-binding boolean level; ExpRoot, and through it every parenthesised
    /// subexpression, starts here.
    /// </summary>
    internal class ExpLogical
    {
        public static IExpValue Decode(ref StrView sRef)
        {
            return ExpOr.Decode(ref sRef);
        }
    }
}
