/*
 * Common base of the operands and operators queued by ExpressionEvaluator.
 */
namespace DORTANEX.FuturesChainGenerator
{
    internal abstract class ExpressionItem
    {
        protected ExpressionItem()
        {

        }
    }
}
