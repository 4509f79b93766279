/*
 * Empty internal class with only a parameterless constructor and no state.
 */
namespace DORLABEX.Base.TimeSeries
{
    internal class TimeSeriesFieldListSvc
    {
        public TimeSeriesFieldListSvc()
        {
        }
    }
}
