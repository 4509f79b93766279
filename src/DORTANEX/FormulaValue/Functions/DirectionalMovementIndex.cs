/*
 * Builds a three-column directional movement result from a subclass of the directional index
 * calculation. The nested class, named "_DX", runs the parent's Calculate and records the smoothed
 * +DM and −DM sums passed to each CalculateDXValue call. CreateRoot takes columns 0 and 1 of that
 * table and a moving average of column 2 (DX) over the period. Calculate then wraps those three
 * columns in an output parameter.
 */
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using ExpressionEngine;
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using System.Linq;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    class DirectionalMovementIndex : CompositeStudy
    {
        public const string ID = "DMI";
        public override string Name { get { return ID; } }
        protected override bool OnlyFirstParamAsTimeSeries { get { return false; } }

        public DirectionalMovementIndex(ExpressionEngine engine) : base(engine) { }

        public new static INode Invoke(IExpressionEngine eng, params INode[] parameters)
        {
            return Function.Invoke(eng, ID, parameters);
        }

        protected override INode CreateRoot(string creationString, IList<INode> parameters)
        {
            var e = Engine;
            int length = parameters?.Count ?? 0;
            // The period is the second-to-last argument when that is an Integer, because
            // DirectionalIndex treats a trailing Integer as the series id. Otherwise DefaultPeriod
            // is used, and the full argument list still goes to the nested class unchanged.
            INode period = length > 1 && parameters[length - 2].IsInteger() ? parameters[length - 2].Clone() : Constant.Invoke((Integer)DefaultPeriod);
            // This name resolves to the nested DirectionalIndex below, so the node yields a table
            // with +DM, −DM and DX columns.
            INode dx = DirectionalIndex.Invoke(e, parameters);
            INode pDM14 = ElementAt.Invoke(e, dx, Constant.Invoke((Integer)0));
            INode mDM14 = ElementAt.Invoke(e, dx.Clone(), Constant.Invoke((Integer)1));
            INode adx = MovingAverage.Invoke(e, ElementAt.Invoke(e, dx.Clone(), Constant.Invoke((Integer)2)), period);
            return base.CreateRoot(creationString, new INode[] { pDM14, mDM14, adx });
        }

        protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> parameters)
        {
            return new DirectionalMovementIndexOutputParameter(parameters);
        }

        private class DirectionalIndex : Functions.DirectionalIndex
        {
            private volatile int _pDM14Index;
            private volatile TimeSeriesColumnParameter _pDM14;

            private volatile int _mDM14Index;
            private volatile TimeSeriesColumnParameter _mDM14;

            private DirectionalIndex(ExpressionEngine engine) : base(engine) { }

            public override string Name { get { return "_" + base.Name; } }

            public static INode Invoke(ExpressionEngine eng, IList<INode> parameters)
            {
                return Function.Invoke(new DirectionalIndex(eng), parameters);
            }

            protected override IParameter Calculate(IEnumerable<TimeSeriesColumnParameter> tsParameters, IEnumerable<IParameter> otherParams)
            {
                TimeSeriesColumnParameter t0 = tsParameters.FirstOrDefault();
                if (t0 == null)
                    return UNKNOWN.Instance;
                // The recording columns are reset and cloned from the first (high) column before
                // base.Calculate runs, because the override below writes into them during that
                // call.
                _pDM14Index = 0;
                _pDM14 = t0.Clone();
                _mDM14Index = 0;
                _mDM14 = t0.Clone();
                IParameter result = base.Calculate(tsParameters, otherParams);
                return new TimeSeriesTableParameter(new System.Collections.Generic.List<TimeSeriesColumnParameter> { _pDM14, _mDM14, (TimeSeriesColumnParameter)result });
            }

            protected override double? CalculateDXValue(double? tr14, double? pDM14, double? mDM14)
            {
                IParameter ts = pDM14 is null ? (IParameter)NULL.Instance : new Double(pDM14.Value);
                // Rows are filled in call order starting at row 0, while the base loop makes one
                // call per row from its highest qualifying index downward. Calls beyond the
                // clone's length append a row instead.
                int index = _pDM14Index++;
                if (index < _pDM14.TotalCount()) _pDM14.Set(index, ts);
                else _pDM14.Append(null, ts);

                ts = mDM14 is null ? (IParameter)NULL.Instance : new Double(mDM14.Value);
                index = _mDM14Index++;
                if (index < _mDM14.TotalCount()) _mDM14.Set(index, ts);
                else _mDM14.Append(null, ts);

                return base.CalculateDXValue(tr14, pDM14, mDM14);
            }
        }
    }
}
