/*
 * Parses "(" expression ")" by recursing into ExpRoot, so any full expression, boolean operators
 * included, can stand at operand level.
 */
namespace CU.Core.Exp
{
    using CU;
    internal class ExpParenthesis
    {
        private static IExpValue decodeParam(ref StrView sRef)
        {
            return ExpRoot.Decode(ref sRef);
        }

        public static IExpValue Decode(ref StrView sRef)
        {
            StrView s = sRef.TrimLeft();
            if(!s.IsFront('(')) return null;
            s = s.TrimLeft(1).TrimLeft();
            var value = ExpRoot.Decode(ref s);
            if(value == null) return null;
            // Without a closing parenthesis the parsed subtree is released and the view is left
            // unchanged.
            if(!s.IsFront(')')) { value.Release(); return null; }
            s = s.TrimLeft(1);
            sRef = s;
            return value;
        }
    }
}
