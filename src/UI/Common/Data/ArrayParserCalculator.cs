/*
 * Splits the string form of the first parameter on every character of the second parameter's
 * string form, and publishes the pieces as an Array value through ValueCalculated; for example
 * "a,b;c" with ",;" gives ["a","b","c"].
 */
using System;
using System.Collections.Generic;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ArrayParserCalculator : BaseFunctionCalculator
    {
        public override void CalculateValue(List<IExpValue> parameters)
        {
            // Needs at least two parameters, otherwise the List indexer throws
            // ArgumentOutOfRangeException.
            CalculateValue(parameters[0], parameters[1]);
        }

        public void CalculateValue(IExpValue integralValue, IExpValue separators)
        {
            ExpValue result = new ExpValue(
                integralValue.ToString().Split(separators.ToString().ToCharArray()),
                ExpressionValueType.Array);
            FireValueCalculated(this, result);
        }
    }
}
