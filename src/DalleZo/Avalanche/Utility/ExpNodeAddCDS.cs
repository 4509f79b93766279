/*
 * Adds two expression values where one side is a chart data series and produces a new series
 * value; every other pairing falls back to the base addition. CalculateValue first passes on
 * missing operands, errors and not-calculated states. It then builds a DataSourceFunctions helper
 * from a series' aggregation and calls its Add for series plus series, series plus double, or long
 * plus series. Reference counts on the input series are raised around each Add call, and the new
 * source's count is released once the source is wrapped in the result value.
 */
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.Charts.Expressions;
using JaltaZa.Interfaces;
using JaltaZa.Implementation.ExpressionNodes;
using JaltaZa.Implementation.Values;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Utility
{
    public class ExpNodeAddCDS : ExpNodeAdd
    {
        public ExpNodeAddCDS(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode)
        {
        }

        /// <summary>
        /// Each path that sets Value here ends by clearing IsCalculationNeeded and firing
        /// ValueChanged; the paths that call base.CalculateValue return right after it instead.
        /// </summary>
        public override void CalculateValue()
        {
            this.FireValueChanging();
            if (this.LeftNode == null || this.RightNode == null)
            {
                this.Value = ExpValue.CreateError("Uknown Error");
                this.IsCalculationNeeded = false;
                this.FireValueChanged();
                return;
            }

            // The left error is checked first, so when both operands are errors the result is the
            // left one.
            if (this.LeftNode.Value.IsError)
            {
                this.Value = this.LeftNode.Value;
                this.IsCalculationNeeded = false;
                this.FireValueChanged();
                return;
            }
            if (this.RightNode.Value.IsError)
            {
                this.Value = this.RightNode.Value;
                this.IsCalculationNeeded = false;
                this.FireValueChanged();
                return;
            }

            // Not-calculated on either side makes the whole sum not calculated rather than an
            // error.
            if (this.LeftNode.Value.IsNotCalculated() || this.RightNode.Value.IsNotCalculated())
            {
                this.Value = ExpValue.NotCalculatedValue;
                this.IsCalculationNeeded = false;
                this.FireValueChanged();
                return;
            }

            // A series on the left accepts a series or a double on the right; any other right
            // value goes to the base addition.
            if (this.LeftNode.Value is ExpValueChartDataSource)
            {
                ExpValueChartDataSource cadcVal = this.LeftNode.Value as ExpValueChartDataSource;
                // The left series' aggregation is used for the result even when the right operand
                // is also a series with its own aggregation.
                TimeSeriesProperties properties = new SimpleTimeSeriesProperties(cadcVal.Aggregation);
                var functions = new DataSourceFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, properties);
                ChartDataSourceAndField leftSeries = null;
                // Without a preferred field, the series' default field is the one added.
                if (cadcVal.PreferredField != null)
                {
                    leftSeries = new ChartDataSourceAndField(cadcVal.InnerExpValue, cadcVal.PreferredField);
                }
                else
                {
                    leftSeries = new ChartDataSourceAndField(cadcVal.InnerExpValue, cadcVal.InnerExpValue.DefaultField);
                }
                if (this.RightNode.Value is ExpValueChartDataSource)
                {
                    ExpValueChartDataSource cadcVal2 = this.RightNode.Value as ExpValueChartDataSource;
                    ChartDataSourceAndField rightSeries = null;
                    if (cadcVal2.PreferredField != null)
                    {
                        rightSeries = new ChartDataSourceAndField(cadcVal2.InnerExpValue, cadcVal2.PreferredField);
                    }
                    else
                    {
                        rightSeries = new ChartDataSourceAndField(cadcVal2.InnerExpValue, cadcVal2.InnerExpValue.DefaultField);
                    }
                    // Both inputs hold an extra reference only for the length of the Add call, and
                    // the references are released in reverse order afterwards.
                    leftSeries.IncrementRefCount();
                    rightSeries.IncrementRefCount();
                    ChartDataSource newCds = functions.Add(leftSeries, rightSeries);
                    rightSeries.DecrementRefCount();
                    leftSeries.DecrementRefCount();
                    TimeSeriesField field = newCds.DefaultField;
                    this.Value = new ExpValueChartDataSource(newCds, field);
                    // The reference that Add returned is released only after newCds has been
                    // wrapped in the result value.
                    newCds.DecrementRefCount();
                }
                else if (RightNode.Value.IsDouble)
                {
                    leftSeries.IncrementRefCount();
                    // A double right operand is passed to the scalar overload of Add.
                    var newCds = functions.Add(leftSeries, RightNode.Value.AsDouble);
                    var field = newCds.DefaultField;
                    this.Value = new ExpValueChartDataSource(newCds, field);
                    newCds.DecrementRefCount();
                    leftSeries.DecrementRefCount();
                }
                else
                {
                    base.CalculateValue();
                    return;
                }
            }
            else if (this.LeftNode.Value.IsLong && this.RightNode.Value is ExpValueChartDataSource)
            {
                ExpValueChartDataSource cadcVal = this.RightNode.Value as ExpValueChartDataSource;
                ChartDataSourceAndField rightSeries = null;

                TimeSeriesProperties properties = new SimpleTimeSeriesProperties(cadcVal.Aggregation);
                var functions = new DataSourceFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, properties);

                if (cadcVal.PreferredField != null)
                {
                    rightSeries = new ChartDataSourceAndField(cadcVal.InnerExpValue, cadcVal.PreferredField);
                }
                else
                {
                    rightSeries = new ChartDataSourceAndField(cadcVal.InnerExpValue, cadcVal.InnerExpValue.DefaultField);
                }
                rightSeries.IncrementRefCount();
                ChartDataSource newCds = functions.Add((double)LeftNode.Value.AsLong, rightSeries);

                rightSeries.DecrementRefCount();
                TimeSeriesField field = newCds.DefaultField;
                this.Value = new ExpValueChartDataSource(newCds, field);
                newCds.DecrementRefCount();
            }
            else
            {
                base.CalculateValue();
                return;
            }
            this.IsCalculationNeeded = false;
            this.FireValueChanged();
        }
    }
}
