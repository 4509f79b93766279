/*
 * Plugs a moving average into DisplacedStudy: CreateTSNodes builds a MovingAverage node over the
 * given series and a clone of the period node, and Invoke creates the function by its ID, DMA.
 */
using DORTANEX.FormulaValue.Functions.Common;
using ExpressionEngine;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    class DisplacedMovingAverage : DisplacedStudy
    {
        public const string ID = "DMA";
        public override string Name { get { return ID; } }

        public DisplacedMovingAverage(ExpressionEngine engine) : base(engine) { }

        public new static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateTSNodes(IExpressionEngine e, INode ts, INode period)
        {
            return MovingAverage.Invoke(e, ts, period.Clone());
        }
    }
}
