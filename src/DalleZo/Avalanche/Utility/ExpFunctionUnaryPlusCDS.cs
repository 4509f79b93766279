/*
 * Builds the unary plus node that can pass chart data sources through. With exactly one parameter
 * it wraps that parameter in an ExpNodeUnaryPlusCDS; any other count is passed to the base Create.
 */
using JaltaZa.Implementation.ExpressionNodes;
using JaltaZa.Interfaces;

namespace DalleZo.Avalanche.Utility
{
    public class ExpFunctionUnaryPlusCDS : ExpFunctionUnaryPlus
    {

        public override int MaxParameters { get { return 1; } } //Max
        public override int MinParameters { get { return 1; } } //Min

        public override IExpNode Create(IExpNode[] parameters)
        {
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
                return base.Create(parameters); //Invalid Params --> Param Error
            return new ExpNodeUnaryPlusCDS(parameters[0]);
        }
    }
}
