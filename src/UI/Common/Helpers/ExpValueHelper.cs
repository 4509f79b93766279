using System;
using UI.Common.Data;
using UI.Common.Data.Interfaces;

namespace UI.Common.Helpers
{
    /// <summary>
    /// Arithmetic on expression values: two whole numbers give a whole number, other numbers a
    /// double; operands that are not numbers give an invalid-parameter error.
    /// </summary>
    public static class ExpValueHelper
    {
        public static IExpValue AddExpressionValues(IExpValue left, IExpValue right)
        {
            return Combine(left, right, (a, b) => a + b, (a, b) => a + b);
        }

        public static IExpValue SubstractExpressionValues(IExpValue left, IExpValue right)
        {
            return Combine(left, right, (a, b) => a - b, (a, b) => a - b);
        }

        public static IExpValue MultiplyExpressionValues(IExpValue left, IExpValue right)
        {
            return Combine(left, right, (a, b) => a * b, (a, b) => a * b);
        }

        public static IExpValue DivideExpressionValues(IExpValue left, IExpValue right)
        {
            if (!left.IsDouble || !right.IsDouble)
                return ErrorMessageHelper.CreateInvalidParameterTypeError(left, right);
            if (right.AsDouble == 0)
                return ExpValue.CreateError("Division by zero");
            return new ExpValue(left.AsDouble / right.AsDouble);
        }

        public static IExpValue Negate(IExpValue value)
        {
            if (value.Type == ExpressionValueType.LongInteger)
                return new ExpValue(-value.AsLong);
            if (value.IsDouble)
                return new ExpValue(-value.AsDouble);
            return ErrorMessageHelper.CreateInvalidParameterTypeError(value);
        }

        private static IExpValue Combine(IExpValue left, IExpValue right, Func<long, long, long> onLong, Func<double, double, double> onDouble)
        {
            if (left.Type == ExpressionValueType.LongInteger && right.Type == ExpressionValueType.LongInteger)
                return new ExpValue(onLong(left.AsLong, right.AsLong));
            if (left.IsDouble && right.IsDouble)
                return new ExpValue(onDouble(left.AsDouble, right.AsDouble));
            return ErrorMessageHelper.CreateInvalidParameterTypeError(left, right);
        }
    }
}
