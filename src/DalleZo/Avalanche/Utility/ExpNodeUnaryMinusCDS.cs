/*
 * Computes unary minus for an expression node and can negate a whole chart data source.
 * CalculateValue calls FireValueChanging first and FireValueChanged last. It passes a child error
 * or not-calculated state through unchanged. For a chart data source it builds a source-and-field
 * pair, has DataSourceFunctions negate it, and wraps the result as a new chart data source value.
 * Any other value type goes to the base unary minus.
 */
using JaltaZa.Implementation.ExpressionNodes;
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;
using DalleZo.Avalanche.Charts.Expressions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Utility
{
    public class ExpNodeUnaryMinusCDS : ExpNodeUnaryMinus
    {
        public ExpNodeUnaryMinusCDS(IExpNode childNode) : base(childNode)
        {
        }

        public override void CalculateValue()
        {
            FireValueChanging();
            // A missing child becomes an error value, and the child's value is never read.
            if (ChildNode == null)
            {
                Value = ExpValue.CreateError("Uknown Error");
                IsCalculationNeeded = false;
                FireValueChanged();
                return;
            }
            if (ChildNode.Value.IsError)
            {
                Value = ChildNode.Value;
                IsCalculationNeeded = false;
                FireValueChanged();
                return;
            }
            if (ExpValue.IsNotCalculated(ChildNode.Value))
            {
                Value = ExpValue.NotCalculatedValue;
                IsCalculationNeeded = false;
                FireValueChanged();
                return;
            }

            if (ChildNode.Value is ExpValueChartDataSource)
            {
                var myresult = ChildNode.Value as ExpValueChartDataSource;

                ChartDataSourceAndField sourceAndField = null;
                TimeSeriesProperties sourceProperties = new SimpleTimeSeriesProperties(myresult.Aggregation);
                DataSourceFunctions mydatasource = new DataSourceFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, sourceProperties);
                // The preferred field is negated when one is set; otherwise the inner value's
                // default field is used.
                if (myresult.PreferredField != null)
                {
                    sourceAndField = new ChartDataSourceAndField(myresult.InnerExpValue, myresult.PreferredField);
                }
                else
                {
                    sourceAndField = new ChartDataSourceAndField(myresult.InnerExpValue, myresult.InnerExpValue.DefaultField);
                }

                // The pair's reference count is raised only for the UnaryMinus call. The returned
                // pair is released below, after its source and field have been copied into Value.
                sourceAndField.IncrementRefCount();
                ChartDataSourceAndField resultOfCDSuminusnum = mydatasource.UnaryMinus(sourceAndField);
                sourceAndField.DecrementRefCount();

                TimeSeriesField field = resultOfCDSuminusnum.GetField();
                Value = new ExpValueChartDataSource(resultOfCDSuminusnum.GetDataSource(), field);
                
                resultOfCDSuminusnum.DecrementRefCount();
                
            }

            else
            {
                // This branch returns at once, so the IsCalculationNeeded reset and
                // FireValueChanged below run only for the chart data source branch.
                base.CalculateValue();
                return;
            }
            IsCalculationNeeded = false;
            FireValueChanged();

        }

    }
}
