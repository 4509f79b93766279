/*
 * The calculator does not return its result. It raises ValueCalculated with itself as sender and
 * the computed value, so callers must subscribe before calling CalculateValue.
 */
using System.Collections.Generic;

namespace JaltaZa.Interfaces
{
    public delegate void ValueCalculatedEventHandler(IFunctionValueCalculator sender, IExpValue result);

    public interface IFunctionValueCalculator
    {
        void CalculateValue(List<IExpValue> parameters);

        event ValueCalculatedEventHandler ValueCalculated;
    }
}
