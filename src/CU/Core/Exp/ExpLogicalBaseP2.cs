/*
 * Evaluates a two-operand logical node. It reads each child's object value, converts both to
 * booleans, and passes them to the subclass's calculate. A failed conversion yields null.
 */
namespace CU.Core.Exp
{
    /// <summary>
    /// 論理演算
    /// </summary>
    internal abstract class ExpLogicalBaseP2 : ExpNodeBaseP2
    {
        public ExpLogicalBaseP2(IExpValue v1, IExpValue v2) : base(v1, v2)
        {
        }

        /// <summary>
        /// 実行処理
        /// </summary>
        protected override object Calculate()
        {
            var v1 = Children[0].ObjValue;
            var v2 = Children[1].ObjValue;

            bool ok1 = ExpLogicalUtil.TryConvertToBool(v1, out bool b1);
            bool ok2 = ExpLogicalUtil.TryConvertToBool(v2, out bool b2);
            // Both conversions run before this check. If either value cannot become a boolean, the
            // node's result is null rather than false.
            if (!(ok1 & ok2)) { return null; }
            // For example, an AND node given true and false returns false.
            return calculate(b1, b2);
        }

        /// <summary>
        /// 数値に変換
        /// </summary>
        private static double toDouble(bool flag)
        {
            return flag ? 1 : 0;
        }

        /// <summary>
        /// ブール値に変換
        /// </summary>
        private static bool fromDouble(double d)
        {
            return d != 0;
        }

        /// <summary>
        /// 演算
        /// </summary>
        /// <param name="b1">ブール値</param>
        /// <param name="b2">ブール値</param>
        protected abstract bool calculate(bool b1, bool b2);

    }
}
