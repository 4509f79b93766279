/*
 * Extends the expression engine's subtract, multiply and divide so that an operand holding a chart
 * data source is combined as a whole series instead of as a plain number. Each function class is a
 * factory that builds the matching node when given exactly two parameter nodes and passes any
 * other count to its base factory. Each node's CalculateValue fires a changing event and returns
 * early with a propagated error or not-calculated value. Otherwise it picks a branch by operand
 * kinds (series with series, series with double, or long with series) and hands every other
 * combination to the inherited arithmetic. Each path, early or not, clears IsCalculationNeeded and
 * then fires a changed event.
 */
using JaltaZa.Implementation.ExpressionNodes;
using JaltaZa.Implementation.Values;
using JaltaZa.Interfaces;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.Charts.Expressions;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Utility
{
   #region Substract
   /// <summary>
   /// Subtraction node that lifts the operation onto chart data sources when either child's value
   /// wraps one.
   /// </summary>
   public class ExpNodeSubstractCDS : ExpNodeSubstract
   {
      public ExpNodeSubstractCDS(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) { }
      /// <summary>
      /// Reads the children's current values without recalculating them, so the children must
      /// already hold their results when this runs.
      /// </summary>
      public override void CalculateValue()
      {
         // Raised before any assignment to Value, so listeners see a changing notification paired
         // with the changed notification fired at each exit below.
         FireValueChanging();
         // A missing child produces an error value instead of a null-reference exception.
         if (LeftNode == null || RightNode == null)
         {
            Value = ExpValue.CreateError("Uknown Error");
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         // The left error is checked first, so when both sides are errors the left one is what
         // propagates.
         if (LeftNode.Value.IsError)
         {
            Value = LeftNode.Value;
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         if (RightNode.Value.IsError)
         {
            Value = RightNode.Value;
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         // Runs only after both error checks, so an error on one side wins over a not-calculated
         // value on the other.
         if (ExpValue.IsNotCalculated(LeftNode.Value) || ExpValue.IsNotCalculated(RightNode.Value))
         {
            Value = ExpValue.NotCalculatedValue;
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         // Series on the left: the right side may be another series, a double, or anything else,
         // which falls to the base operator.
         if (LeftNode.Value is ExpValueChartDataSource)
         {
            var leftValue = LeftNode.Value as ExpValueChartDataSource;
            // The left operand's aggregation sets the time-series properties used by the functions
            // object that builds the result.
            TimeSeriesProperties generalProperties = new SimpleTimeSeriesProperties(leftValue.Aggregation);
            DataSourceFunctions dataSourceFunction = new DataSourceFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, generalProperties);
            ChartDataSourceAndField left = null;
            // The operand field is the wrapper's preferred field if one is set, otherwise the
            // default field of the inner data source.
            if (leftValue.PreferredField != null)
            {
               left = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(leftValue.InnerExpValue, leftValue.PreferredField);
            }
            else
            {
               left = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(leftValue.InnerExpValue, leftValue.InnerExpValue.DefaultField);
            }

            // Series minus series: both sides are wrapped with their chosen fields before the
            // call.
            if (RightNode.Value is ExpValueChartDataSource)
            {
               var rightValue = RightNode.Value as ExpValueChartDataSource;
               ChartDataSourceAndField right = null;
               if (rightValue.PreferredField != null)
               {
                  right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.PreferredField);
               }
               else
               {
                  right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.InnerExpValue.DefaultField);
               }

               // Both operands hold an extra reference for the duration of the Subtract call.
               left.IncrementRefCount();
               right.IncrementRefCount();
               ChartDataSource result = dataSourceFunction.Subtract(left, right);
               // The right reference is released right after the call; the left one is released
               // once, after whichever inner branch ran.
               right.DecrementRefCount();
               var resultField = result.DefaultField;
               Value = new ExpValueChartDataSource(result, resultField);
               // The local reference to the result is dropped after it has been wrapped as this
               // node's new value.
               result.DecrementRefCount();
            }
            else if (RightNode.Value.IsDouble)
            {
               left.IncrementRefCount();
               // The right value is passed as a double constant, with the series kept as the first
               // argument.
               ChartDataSource result = dataSourceFunction.Subtract(left, RightNode.Value.AsDouble);
               var resultField = result.DefaultField;
               Value = new ExpValueChartDataSource(result, resultField);
               result.DecrementRefCount();
            }
            else
            {
               left.IncrementRefCount();
               // The left reference taken just above is held across the base calculation and
               // released after the inner branches.
               base.CalculateValue();
            }
            left.DecrementRefCount();
         }
         else if (LeftNode.Value.IsLong && RightNode.Value is ExpValueChartDataSource)
         {
            // Only a long left operand is lifted against a series on the right here; any other
            // left kind paired with a series falls to the base operator.
            var rightValue = RightNode.Value as ExpValueChartDataSource;
            ChartDataSourceAndField right = null;
            // Here the aggregation comes from the right operand, because it is the only series.
            TimeSeriesProperties generalProperties = new SimpleTimeSeriesProperties(rightValue.Aggregation);
            DataSourceFunctions dataSourceFunction = new DataSourceFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, generalProperties);
            if (rightValue.PreferredField != null)
            {
               right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.PreferredField);
            }
            else
            {
               right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.InnerExpValue.DefaultField);
            }
            right.IncrementRefCount();
            // The long is converted to double and passed first, so for a left value of 5 the call
            // is Subtract(5.0, right), keeping 5 as the minuend.
            ChartDataSource result = dataSourceFunction.Subtract((double)(LeftNode.Value.AsLong), right);
            right.DecrementRefCount();

            var resultField = result.DefaultField;
            Value = new ExpValueChartDataSource(result, resultField);
            result.DecrementRefCount();
         }
         else
            base.CalculateValue();
         // Common tail for the non-returning branches, including the base fallback, marking the
         // node calculated and notifying listeners.
         IsCalculationNeeded = false;
         FireValueChanged();         
      }
   }

   /// <summary>
   /// Factory that registers the series-aware subtraction in place of the plain one.
   /// </summary>
   public class ExpFunctionSubstractCDS : ExpFunctionSubstract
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
         // Any call with other than two parameters is delegated to the base factory, so those
         // calls get the base function's handling.
         if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
            return base.Create(parameters);
         // With exactly two parameters the first becomes the left operand and the second the
         // right.
         return new ExpNodeSubstractCDS(parameters[0], parameters[1]);
      }
   }
   #endregion


   #region Multiply
   /// <summary>
   /// Multiplication node with the same branch layout and reference handling as the subtraction
   /// node, calling Multiply instead.
   /// </summary>
   public class ExpNodeMultiplyCDS : ExpNodeMultiply
   {
      public ExpNodeMultiplyCDS(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) { }
      /// <summary>
      /// Follows the same check order: missing children, left error, right error, then
      /// not-calculated.
      /// </summary>
      public override void CalculateValue()
      {
         FireValueChanging();
         if (LeftNode == null || RightNode == null)
         {
            Value = ExpValue.CreateError("Uknown Error");
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         if (LeftNode.Value.IsError)
         {
            Value = LeftNode.Value;
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         if (RightNode.Value.IsError)
         {
            Value = RightNode.Value;
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         // A not-calculated value on either side yields NotCalculatedValue rather than a partial
         // product.
         if (ExpValue.IsNotCalculated(LeftNode.Value) || ExpValue.IsNotCalculated(RightNode.Value))
         {
            Value = ExpValue.NotCalculatedValue;
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         if (LeftNode.Value is ExpValueChartDataSource)
         {
            var leftValue = LeftNode.Value as ExpValueChartDataSource;
            // Result properties follow the left series' aggregation.
            TimeSeriesProperties generalProperties = new SimpleTimeSeriesProperties(leftValue.Aggregation);
            DataSourceFunctions dataSourceFunction = new DataSourceFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, generalProperties);
            ChartDataSourceAndField left = null;
            if (leftValue.PreferredField != null)
            {
               left = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(leftValue.InnerExpValue, leftValue.PreferredField);
            }
            else
            {
               left = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(leftValue.InnerExpValue, leftValue.InnerExpValue.DefaultField);
            }

            // Series times series: each side uses its preferred field, else its inner source's
            // default field.
            if (RightNode.Value is ExpValueChartDataSource)
            {
               var rightValue = RightNode.Value as ExpValueChartDataSource;
               ChartDataSourceAndField right = null;
               if (rightValue.PreferredField != null)
               {
                  right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.PreferredField);
               }
               else
               {
                  right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.InnerExpValue.DefaultField);
               }

               // References are taken before Multiply and the right one released directly after;
               // the left one is released after the inner branches.
               left.IncrementRefCount();
               right.IncrementRefCount();
               ChartDataSource result = dataSourceFunction.Multiply(left, right);
               right.DecrementRefCount();
               var resultField = result.DefaultField;
               Value = new ExpValueChartDataSource(result, resultField);
               result.DecrementRefCount();
            }
            else if (RightNode.Value.IsDouble)
            {
               left.IncrementRefCount();
               // Series times a double constant; the constant is read through AsDouble.
               ChartDataSource result = dataSourceFunction.Multiply(left, RightNode.Value.AsDouble);
               var resultField = result.DefaultField;
               Value = new ExpValueChartDataSource(result, resultField);
               result.DecrementRefCount();
            }
            else
            {
               left.IncrementRefCount();
               // Neither series nor double on the right: the inherited multiplication computes the
               // value while the left reference is still held.
               base.CalculateValue();
            }
            left.DecrementRefCount();
         }
         else if (LeftNode.Value.IsLong && RightNode.Value is ExpValueChartDataSource)
         {
            var rightValue = RightNode.Value as ExpValueChartDataSource;
            ChartDataSourceAndField right = null;
            TimeSeriesProperties generalProperties = new SimpleTimeSeriesProperties(rightValue.Aggregation);
            DataSourceFunctions dataSourceFunction = new DataSourceFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, generalProperties);
            if (rightValue.PreferredField != null)
            {
               right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.PreferredField);
            }
            else
            {
               right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.InnerExpValue.DefaultField);
            }
            right.IncrementRefCount();
            // A long left value is widened to double and passed first, so 3 times a series becomes
            // Multiply(3.0, right).
            ChartDataSource result = dataSourceFunction.Multiply((double)(LeftNode.Value.AsLong), right);
            right.DecrementRefCount();

            var resultField = result.DefaultField;
            Value = new ExpValueChartDataSource(result, resultField);
            // Releases the local result reference once it is stored in Value.
            result.DecrementRefCount();
         }
         else
            base.CalculateValue();
         IsCalculationNeeded = false;
         FireValueChanged();
      }
   }

   /// <summary>
   /// Factory for the series-aware multiplication, accepting exactly two parameters.
   /// </summary>
   public class ExpFunctionMultiplyCDS : ExpFunctionMultiply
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
         // Other parameter counts go to the base factory; two parameters build the series-aware
         // node.
         if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
            return base.Create(parameters);
         return new ExpNodeMultiplyCDS(parameters[0], parameters[1]);
      }
   }
   #endregion


   #region Divide
   /// <summary>
   /// Division node with the same branches as the other two nodes, calling Divide.
   /// </summary>
   public class ExpNodeDivideCDS : ExpNodeDivide
   {
      public ExpNodeDivideCDS(IExpNode leftNode, IExpNode rightNode) : base(leftNode, rightNode) { }
      /// <summary>
      /// Unlike the other two nodes, this one checks for errors and not-calculated values on the
      /// children before it checks for missing children.
      /// </summary>
      public override void CalculateValue()
      {
         FireValueChanging();
         // The left error is tested before the right, so it is the one reported when both fail.
         if (LeftNode.Value.IsError)
         {
            Value = LeftNode.Value;
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         if (RightNode.Value.IsError)
         {
            Value = RightNode.Value;
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         if (ExpValue.IsNotCalculated(LeftNode.Value) || ExpValue.IsNotCalculated(RightNode.Value))
         {
            Value = ExpValue.NotCalculatedValue;
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         if (LeftNode == null || RightNode == null)
         {
            Value = ExpValue.CreateError("Uknown Error");
            IsCalculationNeeded = false;
            FireValueChanged();
            return;
         }
         if (LeftNode.Value is ExpValueChartDataSource)
         {
            var leftValue = LeftNode.Value as ExpValueChartDataSource;
            // The left series' aggregation sets the properties for the quotient.
            TimeSeriesProperties generalProperties = new SimpleTimeSeriesProperties(leftValue.Aggregation);
            DataSourceFunctions dataSourceFunction = new DataSourceFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, generalProperties);
            ChartDataSourceAndField left = null;
            if (leftValue.PreferredField != null)
            {
               left = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(leftValue.InnerExpValue, leftValue.PreferredField);
            }
            else
            {
               left = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(leftValue.InnerExpValue, leftValue.InnerExpValue.DefaultField);
            }

            // Series divided by series, each with its chosen field.
            if (RightNode.Value is ExpValueChartDataSource)
            {
               var rightValue = RightNode.Value as ExpValueChartDataSource;
               ChartDataSourceAndField right = null;
               if (rightValue.PreferredField != null)
               {
                  right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.PreferredField);
               }
               else
               {
                  right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.InnerExpValue.DefaultField);
               }

               // Both operands are retained across the Divide call; the right one is released
               // straight after it.
               left.IncrementRefCount();
               right.IncrementRefCount();
               ChartDataSource result = dataSourceFunction.Divide(left, right);
               right.DecrementRefCount();

               var resultField = result.DefaultField;
               Value = new ExpValueChartDataSource(result, resultField);
               result.DecrementRefCount();
            }
            else if (RightNode.Value.IsDouble)
            {
               left.IncrementRefCount();
               // The series is the dividend and the double the divisor, in that argument order.
               ChartDataSource result = dataSourceFunction.Divide(left, RightNode.Value.AsDouble);
               var resultField = result.DefaultField;
               Value = new ExpValueChartDataSource(result, resultField);
               result.DecrementRefCount();
            }
            else
            {
               left.IncrementRefCount();
               // Other right-hand kinds use the inherited division while the left reference
               // remains held.
               base.CalculateValue();
            }
            left.DecrementRefCount();
         }
         else if (LeftNode.Value.IsLong && RightNode.Value is ExpValueChartDataSource)
         {
            var rightValue = RightNode.Value as ExpValueChartDataSource;
            ChartDataSourceAndField right = null;
            // The right series' aggregation governs the result when the left side is a long.
            TimeSeriesProperties generalProperties = new SimpleTimeSeriesProperties(rightValue.Aggregation);
            DataSourceFunctions dataSourceFunction = new DataSourceFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, generalProperties);
            if (rightValue.PreferredField != null)
            {
               right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.PreferredField);
            }
            else
            {
               right = new DalleZo.Avalanche.Charts.Expressions.ChartDataSourceAndField(rightValue.InnerExpValue, rightValue.InnerExpValue.DefaultField);
            }
            right.IncrementRefCount();
            // The long dividend is converted to double and passed first, so 10 divided by a series
            // becomes Divide(10.0, right).
            ChartDataSource result = dataSourceFunction.Divide((double)(LeftNode.Value.AsLong), right);
            right.DecrementRefCount();

            var resultField = result.DefaultField;
            Value = new ExpValueChartDataSource(result, resultField);
            result.DecrementRefCount();
         }
         else
            base.CalculateValue();
         // Shared exit for the non-returning branches: marks the node calculated and signals the
         // change.
         IsCalculationNeeded = false;
         FireValueChanged();
      }
   }

   /// <summary>
   /// Factory for the series-aware division, fixed at two parameters.
   /// </summary>
   public class ExpFunctionDivideCDS : ExpFunctionDivide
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
         if (parameters.Length < MinParameters || parameters.Length > MaxParameters)
            return base.Create(parameters);
         // The first parameter is the dividend and the second the divisor.
         return new ExpNodeDivideCDS(parameters[0], parameters[1]);
      }
   }
   #endregion
}
