using System;

namespace DalleZo.Avalanche.RecordFunctions
{
    /// <summary>
    /// Record version with single value instead of list of value as input
    /// </summary>
    public interface RecordComputeFunction
    {
        /// <summary>
        /// Compute a single (not time series) value for the underlying function implementation
        /// </summary>
        /// <param name="values">Double values</param>
        /// <returns>Single value, use double.NaN to indicate undefined</returns>
        double Compute(double[] values);
    }
}
