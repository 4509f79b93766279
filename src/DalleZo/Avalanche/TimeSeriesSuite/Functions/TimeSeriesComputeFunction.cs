using System;
using System.Linq;

namespace DalleZo.Avalanche.TimeSeriesSuite.Functions
{
    /// <summary>
    /// Compute function for time series expressions, it's simply a set of values and a time point
    /// Time doesn't make any sense in record evaluation paths
    /// </summary>
    public interface TimeSeriesComputeFunction
    {
        /// <summary>
        /// Function input as a double array.  The DateTime point 'at' indicate the point in time
        /// where we actually evaluate this; note that this is different from the input time series'
        /// idea of when the data points represent.
        /// </summary>
        /// <param name="values">double array of input data (if more than one input)</param>
        /// <param name="at">DateTime</param>
        /// <returns>A double or double.NaN for undefined</returns>
        double Compute(double[] values, DateTime at);
    }
}
