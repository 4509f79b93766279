/*
 * Computes on-balance volume from a close-price column and a volume column. CreateChildren turns a
 * symbol string, field names and an optional trailing id into TimeSeries nodes, or passes the
 * arguments through when none is a string. Calculate reads parameters[0] as prices and
 * parameters[1] as volumes, without using its timeSeries and period arguments. It walks from the
 * last index down to 0, adding or subtracting each bar's volume as its close rises or falls
 * against the close visited just before it.
 */
using ExpressionEngine.Functions;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Parameters;
using System.Collections.Generic;
using ExpressionEngine.Exceptions;
using System.Linq;
using DORTANEX.FormulaValue.Functions.Common;
using DORTANEX.FormulaValue.Parameters;
using Function = DORTANEX.FormulaValue.Functions.Common.Function;

namespace DORTANEX.FormulaValue.Functions
{
    internal class OnBalanceVolume : Study
    {
        public override string Name { get { return ID; } }
        protected override int DefaultPeriod => DEFAULT_PERIOD;

        public const string ID = "OBV";
        public const int DEFAULT_PERIOD = 2;

        protected override bool OnlyFirstParamAsTimeSeries => false;

        public OnBalanceVolume(ExpressionEngine engine) : base(engine)
        {
        }

        public static INode Invoke(IExpressionEngine eng, params INode[] parameters)
          => Function.Invoke(eng, ID, parameters);

        protected override IList<INode> CreateChildren(IList<INode> parameters)
        {
            var count = parameters.Count;
            if (parameters.Count < 1)
                throw new SyntaxError("Parameter count mismatch.");

            // The first string-valued argument is the symbol; with none, the arguments are
            // returned as they are. The symbol and id nodes are disposed when the method returns.
            using var symbol = parameters.FirstOrDefault(it => it.IsString());
            if (symbol == null)
                return parameters;

            var lst = new System.Collections.Generic.List<INode>(2);

            // A trailing integer or NULL argument is the id; otherwise the id value is the NULL
            // parameter.
            using var idNode = parameters[count - 1].IsInteger() || parameters[count - 1].IsNULL() ? parameters[count - 1] : null;
            var id = idNode?.GetValue() ?? global::ExpressionEngine.Parameters.NULL.Instance;

            var e = this.Engine;
            // Example: ("XYZ", "Close", "Volume", 1) gives [TimeSeries(XYZ.Close, 1),
            // TimeSeries(XYZ.Volume, 1)]; an argument that is already a series is kept in its
            // place among them.
            foreach (var node in parameters.Where(it => it != symbol && it != idNode))
            {

                if (node.IsTimeSeries())
                {
                    lst.Add(node);
                }
                else
                {
                    // The field node is disposed once its value has been read into the new
                    // TimeSeries node.
                    using (node)
                    {
                        var timeSeriesNode = CreateTSNode(e,
                            symbol.GetValue()?.ToStringParameter(),
                            node.GetValue()?.ToStringParameter(), id);
                        lst.Add(timeSeriesNode);
                    }
                }
            }
            return lst;
        }


        private static INode CreateTSNode(IExpressionEngine e, global::ExpressionEngine.Parameters.String symbol, global::ExpressionEngine.Parameters.String field, IParameter id)
        {
            var pairs = global::ExpressionEngine.Functions.Add.Invoke(e, global::ExpressionEngine.Functions.Constant.Invoke(symbol), global::ExpressionEngine.Functions.Constant.Invoke((global::ExpressionEngine.Parameters.String)"."), global::ExpressionEngine.Functions.Constant.Invoke(field));

            return TimeSeries.Invoke(e, pairs, global::ExpressionEngine.Functions.Constant.Invoke(id));
        }

        protected override TimeSeriesColumnParameter Calculate(TimeSeriesColumnParameter timeSeries, int period, IList<IParameter> parameters)
        {
            var price = (TimeSeriesColumnParameter)parameters[0];
            var retVal = price.Clone();
            var count = retVal.TotalCount();
            if (count == 0)
                return retVal;
            // The last bar seeds the walk. Its close becomes prevClose, or negative infinity when
            // missing so the next valid close counts as a rise. Its volume becomes the starting
            // balance, and its own output is NULL.
            int it = count - 1;
            double prevClose = -1;
            if (retVal.Get(it).Value?.TryGetDoubleValue(out prevClose) != true)
            {
                prevClose = double.NegativeInfinity;
            }
            retVal.Set(it, global::ExpressionEngine.Parameters.NULL.Instance);
            var vol = (TimeSeriesColumnParameter)parameters[1];
            double previousBalance = 0d;

            if (it < vol.TotalCount())
            {
                vol.Get(it).Value?.TryGetDoubleValue(out previousBalance);
            }


            it--;


            // Worked case, closes 12, 10, 11 and volumes 5, 7, 3: the walk starts from close 11
            // with balance 3. Bar 1 falls to 10, giving 3 - 7 = -4, and bar 0 rises to 12, giving
            // -4 + 5 = 1, so the output is 1, -4, NULL. Invalid closes keep their cloned value and
            // do not replace prevClose.
            for (; it >= 0; it--)
            {
                double close = 0d;

                // Each valid close becomes prevClose for the next bar toward bar 0.
                if (retVal.Get(it).Value?.TryGetDoubleValue(out close) ?? false)
                {

                    // An unchanged close repeats the balance without reading volume.
                    if (close == prevClose)
                    {
                        retVal.Set(it, new global::ExpressionEngine.Parameters.Double(previousBalance));
                    }
                    else
                    {
                        // A bar past the end of the volume column, or with a null volume value,
                        // adds or subtracts zero.
                        double curVol = 0d;
                        if (it < vol.TotalCount())
                        {
                            vol.Get(it).Value?.TryGetDoubleValue(out curVol);
                        }


                        if (close > prevClose)
                        {
                            previousBalance += curVol;
                            retVal.Set(it, new global::ExpressionEngine.Parameters.Double(previousBalance));
                        }
                        else
                        {
                            previousBalance -= curVol;
                            retVal.Set(it, new global::ExpressionEngine.Parameters.Double(previousBalance));
                        }
                    }
                    prevClose = close;


                }
            }
            return retVal;
        }
    }
}
