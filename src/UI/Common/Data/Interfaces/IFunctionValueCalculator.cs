/*
 * Describes a calculator that takes a list of parameter values and reports its result through the
 * ValueCalculated event rather than a return value.
 */
using System.Collections.Generic;

namespace UI.Common.Data.Interfaces
{
    public interface IFunctionValueCalculator
    {
        void CalculateValue(List<IExpValue> parameters);
        event ValueCalculatedEventHandler ValueCalculated;
    }
}
