/*
 * Declares the node service that takes XLTimeSeriesTimelineParams and answers with an array of
 * DateTime values, plus its provider link base working with TScalarArray<DateTime> and a
 * TVarRecord. It shares its request type with TimeSeriesTimelineLengthSvc, which answers with a
 * single int instead.
 */
using System;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.TimeSeries
{
    public class TimeSeriesTimelineSvc:
        NodeSvcTT<
            TimeSeriesTimelineSvc,
            XLTimeSeriesTimelineParams,
            XLTimeSeriesTimelineParamsView,
            TScalarArrayView<DateTime>,
            TVarRecordView >
    {
        /// <summary>
        /// Type ID from the ESvcTypeID enum cast to ushort, shared by every instance.
        /// </summary>
        public static readonly TSvcType
            SvcType = new TSvcType(
                (ushort)ESvcTypeID.TimeSeriesTimeline);
        
        /// <summary>
        /// Builds the service with its type only and no request.
        /// </summary>
        public TimeSeriesTimelineSvc():base(SvcType){}

        public TimeSeriesTimelineSvc(
            XLTimeSeriesTimelineParams rq,
            Action<TimeSeriesTimelineSvc> onChanged = null,
            Action<TimeSeriesTimelineSvc> onInfo = null) :
            base(SvcType,rq,onChanged,onInfo){}
    }

    public class TimeSeriesTimelineSvcLinkBase:
        TProviderLinkBase<
            XLTimeSeriesTimelineParamsView,
            TScalarArray<DateTime>,
            TVarRecord>
    {
        /// <summary>
        /// Name passed to the base link along with the NodeSvcLink.
        /// </summary>
        public const string SvcLinkName = "TimeSeriesTimelineSvcLink";
        protected TimeSeriesTimelineSvcLinkBase(NodeSvcLink link) : base(link,SvcLinkName) { }
    }
}
