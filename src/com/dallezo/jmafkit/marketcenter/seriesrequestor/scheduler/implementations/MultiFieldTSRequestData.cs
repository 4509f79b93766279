/*
 * Request data for several tick fields over one time range and direction; merging two such
 * requests unions their field sets.
 */
using com.dallezo.jmaf.charts;

using System;
using System.Collections.Generic;
using com.dallezo.jmafkit.marketcenter.requestscheduler;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor.scheduler.implementations
{
    public class MultiFieldTSRequestData : DefaultTSRequestData
    {
        private readonly HashSet<TimeSeriesField> myTickFields;

        public MultiFieldTSRequestData(HashSet<TimeSeriesField> tickFields, bool isForward, DateTime requestStart, DateTime requestEnd) : base("MultiFieldTSRequestData", isForward, requestStart, requestEnd)
        {
            myTickFields = tickFields;
        }

        public virtual HashSet<TimeSeriesField> TickFields()
        {
            return myTickFields;
        }

        public override bool CanConsume(IRequestScheduler_IData otherReqData)
        {
            // Consuming requires the same direction and exactly equal start and end times, while
            // the field sets may differ. Example: two forward requests over the same range, for
            // fields A and B, merge into one request for A and B.
            return Forward == ((ITSRequestData)otherReqData).Forward && RequestStart() == ((ITSRequestData)otherReqData).RequestStart() && RequestEnd() == ((ITSRequestData)otherReqData).RequestEnd();
        }

        public override void Consume(IRequestScheduler_IData otherReqData)
        {
            // The union changes, in place, the set that was passed to this request's constructor.
            myTickFields.UnionWith(((MultiFieldTSRequestData)otherReqData).TickFields());
        }
    }
}
