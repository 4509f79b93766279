/*
 * Logical AND node whose base converts both child values to booleans and passes them here to be
 * combined.
 */
namespace CU.Core.Exp
{
    internal class ExpAndNode : ExpLogicalBaseP2
    {
        public ExpAndNode(IExpValue v1, IExpValue v2) : base(v1, v2)
        {
        }

        /// <summary>
        /// 演算
        /// </summary>
        /// <param name="b1">ブール値</param>
        /// <param name="b2">ブール値</param>
        protected override bool calculate(bool b1, bool b2)
        {
            // Both operands were evaluated by the base already, so && only chooses the result
            // here.
            return b1 && b2;
        }
    }
}
