/*
 * Base for one-operand logical nodes: Calculate converts the single child's value to bool and
 * passes it to the subclass's calculate. A value that cannot be converted, such as null or a
 * string, yields a null result.
 */
namespace CU.Core.Exp
{
    internal abstract class ExpLogicalBaseP1 : ExpNodeBaseP1
    {
        protected abstract bool calculate (bool b);

        public ExpLogicalBaseP1(IExpValue v) : base(v)
        {
        }

        private static double toDouble(bool flag)
        {
            return flag ? 1 : 0;
        }

        private static bool fromDouble(double d)
        {
            return d != 0;
        }

        protected override object Calculate()
        {
            bool boolValue;
            if (!ExpLogicalUtil.TryConvertToBool(Children[0].ObjValue, out boolValue))
            {
                return null;
            }
            return calculate(boolValue);
        }
    }
}
