using System.Collections.Generic;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ArrayIndexerCalculator : BaseFunctionCalculator
    {
        public override void CalculateValue(List<IExpValue> parameters)
        {
            CalculateValue(parameters[0], parameters[1]);
        }

        public void CalculateValue(IExpValue array, IExpValue index)
        {
            // The element at the zero-based index; an empty value when the first parameter is not an
            // array or the index is not a whole number within it.
            IExpValue newValue = ExpValue.EmptyValue;
            var items = array.AsArray;
            if (items != null && index.IsLong && index.AsLong >= 0 && index.AsLong < items.Length)
                newValue = items[index.AsLong];
            FireValueCalculated(this, newValue);
        }
    }
}
