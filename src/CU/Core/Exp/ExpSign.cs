/*
 * Parses a leading '+' or '-' applied to a single ExpValue operand; '-' wraps the operand in a
 * node that negates doubles and yields null for strings, while '+' returns the operand itself.
 */
namespace CU.Core.Exp
{
    internal class ExpNodeMinus : ExpNodeBaseP1
    {
        public ExpNodeMinus(IExpValue v)
            : base(v)
        {
        }

        protected override object calculate(double d) { return -d; }
    }

    internal class ExpSign
    {
        private static IExpValue decodeParam(ref StrView sRef)
        {
            return ExpValue.Decode(ref sRef);
        }

        public static IExpValue Decode(ref StrView sRef)
        {
            StrView s = sRef.TrimLeft();

            bool bPlus = s.IsFront('+');
            bool bMinus = s.IsFront('-');
            if(!bPlus && !bMinus) return null;

            s = s.TrimLeft(1).TrimLeft();
            var value = decodeParam(ref s);
            // A sign with no operand after it fails and leaves the view unchanged.
            if(value == null) return null;

            sRef = s;
            if(bMinus) return new ExpNodeMinus(value);
            return value;
        }
    }
}
