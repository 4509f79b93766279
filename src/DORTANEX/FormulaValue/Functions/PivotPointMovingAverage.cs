/*
 * Smooths pivot-point output with a moving average. CreateRoot may pick one Integer argument as
 * the averaging period and remove it. CreateMANode then builds a PIVOT node from the remaining
 * arguments and feeds it to MovingAverage, using a period of 3 when none was found. Calculate
 * wraps the computed columns in the same output parameter type that PIVOT uses.
 */
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using System.Linq;
using Function = ExpressionEngine.Functions.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class PivotPointMovingAverage : CompositeStudy
    {
        #region Constants

        public const string ID = "PIVOT_MA";
        public const int DEFAULT_PERIOD = 3;

        #endregion Constants

        public override string Name { get { return ID; } }
        protected override int DefaultPeriod { get { return DEFAULT_PERIOD; } }
        protected override bool OnlyFirstParamAsTimeSeries { get { return false; } }

        public PivotPointMovingAverage(ExpressionEngine engine) : base(engine)
        {
        }

        // This static method makes it possible to call this function from C# code.
        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            // PP Period is the closest parameter to the end if it is Integer.
            IEnumerator<INode> paramsEnumerator = parameters.Skip(1).Reverse().Skip(1).GetEnumerator();
            INode periodNode = null;
            // The first argument and the last (the id slot) are skipped and the rest are read
            // backwards, so the candidate is the second-to-last argument. It only counts as the
            // period when the argument before it is also an Integer. For (sym, 2, 5, 7), the
            // period is 5, which leaves (sym, 2, 7) for PIVOT as displacement 2 and id 7. For
            // (sym, 5, 7), no period is taken and 5 stays as PIVOT's displacement.
            if (paramsEnumerator.MoveNext() && paramsEnumerator.Current.GetValue().TryCast(out Integer iValue))
            {
                periodNode = paramsEnumerator.Current;
                if(!paramsEnumerator.MoveNext() || !paramsEnumerator.Current.GetValue().TryCast(out iValue))
                {
                    periodNode = null;
                }
            }
            // Removal is by reference, so only that exact node is dropped; a null periodNode
            // removes nothing.
            return base.CreateRoot(creationString, CreateMANode( Engine, parameters.Where(it => it != periodNode), periodNode ).ToArray());
        }

        private static IEnumerable<INode> CreateMANode(IExpressionEngine e, IEnumerable<INode> parameters, INode period)
        {
            INode ppNode = PivotPoint.Invoke(e, parameters.ToArray());
            INode movingAverageNode = MovingAverage.Invoke(e, ppNode, period ?? Constant.Invoke(new Integer(3)));
            yield return movingAverageNode;
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters)
        {
            return new PivotPointOutputParameter(parameters);
        }
    }
}
