/*
 * A timer-based scheduler whose only override converts incoming request data to
 * MultiFieldTSRequestData before the base scheduler uses it. The delay is passed straight to the
 * base.
 */
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using com.dallezo.jmafkit.marketcenter.requestscheduler;
using com.dallezo.jmafkit.marketcenter.requestscheduler.implementations;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor.scheduler.implementations
{
    public class MultiFieldRequestScheduler : TimerBasedRequestScheduler
    {
        public MultiFieldRequestScheduler(long delayedTime) : base(delayedTime)
        {
            //no-op
        }

        protected internal override IRequestScheduler_IData ConvertRequestData(IRequestScheduler_IData data)
        {
            // The cast throws InvalidCastException if the data is not an ITSRequestData.
            ITSRequestData tsData = (ITSRequestData) data;
            if(tsData is SimpleTSRequestData)
            {
                // A single-field request is wrapped in a one-element field set and keeps its
                // direction and bounds.
                return new MultiFieldTSRequestData(new HashSet<TimeSeriesField>(){((SimpleTSRequestData) tsData).TickField()}, tsData.Forward, tsData.RequestStart(), tsData.RequestEnd());
            }
            else if(tsData is MultiFieldTSRequestData)
            {
                return (MultiFieldTSRequestData) tsData;
            }
            // Any other ITSRequestData becomes an empty, non-forward request with MinValue bounds.
            return new MultiFieldTSRequestData(new HashSet<TimeSeriesField>(), false, System.DateTime.MinValue, System.DateTime.MinValue);
        }


    }
}
