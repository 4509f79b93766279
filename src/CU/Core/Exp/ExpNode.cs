/*
 * Base node shapes for the expression tree: an error node, and unary, binary and n-ary bases that
 * store source text and child values. The unary and binary bases compute by reading each child's
 * ObjValue and dispatching on whether it is a double or a string to a typed calculate overload.
 * Every overload returns null by default, so a subclass handles only the type combinations it
 * overrides, and all others, including a null or any other runtime type, evaluate to null.
 */
namespace CU.Core.Exp
{
    public class ExpNodeError : ExpNodeBase
    {
        private string myErrorText;
        public ExpNodeError(string errorText)
        {
            myErrorText = errorText;
        }

        /// <summary>
        /// Marks the node as failed; Calculate yields null, so consumers read the reason from
        /// ErrorText.
        /// </summary>
        public override bool IsError { get { return true; } }
        public override string ErrorText { get { return myErrorText; } }

        protected override object Calculate() { return null; }
    }

    public class ExpNodeBaseP1 : ExpNodeBase
    {
        protected ExpNodeBaseP1(IExpValue v) 
        {
            SetText(v.Text);
            SetChildren(new IExpValue[] { v });
        }

        protected override object Calculate()
        {
            object o1 = Children[0].ObjValue;
            // Only an exact boxed double matches here; a boxed int or other numeric type is not a
            // double and falls through to null.
            if(o1 is double) 
            {
                double d1 = (double)o1;
                return calculate(d1);
            }
            string s1 = o1 as string;
            if(s1 != null) return calculate(s1);
            return null;
        }

        protected virtual object calculate(double d) { return null; }
        protected virtual object calculate(string s) { return null; }
    }

    public class ExpNodeBaseP2 : ExpNodeBase
    {
        protected ExpNodeBaseP2(IExpValue v1, IExpValue v2)
        {
            // The node's text spans both operands, merged from the children's texts.
            StrView text = StrView.Merge(v1.Text, v2.Text);
            SetText(text);
            SetChildren(new IExpValue[] { v1, v2 });
        }

        protected override object Calculate()
        {
            object o1 = Children[0].ObjValue;
            object o2 = Children[1].ObjValue;

            // Four combinations are dispatched, e.g. 2.0 and "x" go to calculate(double, string);
            // a null on either side returns null.
            if(o1 is double)
            {
                double d1 = (double)o1;
                if(o2 is double) 
                {
                    double d2 = (double)o2;
                    return calculate(d1, d2);
                }
                string s2 = o2 as string;
                if(s2 != null) return calculate(d1, s2);
                return null;
            }

            string s1 = o1 as string;
            if(s1 != null) 
            {
                string s2 = o2 as string;
                if(s2 != null) return calculate(s1, s2);
                if(o2 is double) 
                {
                    double d2 = (double)o2;
                    return calculate(s1, d2);
                }
                return null;
            }
            return null;
        }

        protected virtual object calculate(double d1, double d2) { return null; }
        protected virtual object calculate(double d1, string s2) { return null; }
        protected virtual object calculate(string s1, double d2) { return null; }
        protected virtual object calculate(string s1, string s2) { return null; }
    }

    public abstract class ExpNodeBasePN : ExpNodeBase
    {
        protected ExpNodeBasePN(StrView text, params IExpValue[] pList)
        {
            SetText(text);
            SetChildren(pList);
        }
    }
}
