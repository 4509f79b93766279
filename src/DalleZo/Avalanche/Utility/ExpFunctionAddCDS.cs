/*
 * Builds an addition node that can add chart data series, for exactly two operands; any other
 * operand count goes to the base function's Create.
 */
using JaltaZa.Interfaces;
using JaltaZa.Implementation.ExpressionNodes;

namespace DalleZo.Avalanche.Utility
{
    public class ExpFunctionAddCDS : ExpFunctionAdd
    {
        public override int MaxParameters
        {
            get
            {
                return 2;
            }
        }

        public override int MinParameters
        {
            get
            {
                return 2;
            }
        }

        public override IExpNode Create(IExpNode[] parameters)
        {
            // Min and max are both 2, so only a two-operand call gets the series node.
            if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
            {
                return base.Create(parameters);
            }
            return new ExpNodeAddCDS(parameters[0], parameters[1]);
        }
    }
}
