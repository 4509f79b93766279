/*
 * Request data for a single tick field that never merges with other requests, so each one stays
 * its own scheduled context.
 */
using com.dallezo.jmaf.charts;

using System;
using com.dallezo.jmafkit.marketcenter.requestscheduler;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor.scheduler.implementations
{
    public class SimpleTSRequestData : DefaultTSRequestData
    {
        private readonly TimeSeriesField myTickField;

        public SimpleTSRequestData(TimeSeriesField tickField, bool isForward, DateTime requestStart, DateTime requestEnd) : base("SimpleTSRequestData", isForward, requestStart, requestEnd)
        {
            myTickField = tickField;
        }

        public virtual TimeSeriesField TickField()
        {
            return myTickField;
        }

        public override bool CanConsume(IRequestScheduler_IData otherReqData)
        {
            // Returning false means a stored SimpleTSRequestData never absorbs a later request, so
            // DefaultRequestScheduler never calls its Consume.
            return false;
        }

        public override void Consume(IRequestScheduler_IData otherReqData)
        {
        }
    }
}
