/*
 * Builds the unary minus node that can negate chart data sources. With exactly one parameter it
 * wraps that parameter in an ExpNodeUnaryMinusCDS; any other count is passed to the base Create.
 */
using JaltaZa.Implementation.ExpressionNodes;
using JaltaZa.Interfaces;

namespace DalleZo.Avalanche.Utility
{
    public class ExpFunctionUnaryMinusCDS : ExpFunctionUnaryMinus
    {
        public override int MaxParameters { get { return 1; } } //Max
        public override int MinParameters { get { return 1; } } //Min

        public override IExpNode Create(IExpNode[] parameters)
        {
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
                return base.Create(parameters); //Invalid Params --> Param Error
            return new ExpNodeUnaryMinusCDS(parameters[0]);
        }
    }
}
