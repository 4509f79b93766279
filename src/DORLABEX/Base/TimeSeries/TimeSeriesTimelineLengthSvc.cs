/*
 * Declares the node service that takes XLTimeSeriesTimelineParams and answers with a single int,
 * plus its provider link base working with TScalar<int> and a TVarRecord. It uses the same request
 * type as TimeSeriesTimelineSvc, so one parameter record can be sent to either service.
 */
using System;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.TimeSeries
{
    public class TimeSeriesTimelineLengthSvc:
        NodeSvcTT<
            TimeSeriesTimelineLengthSvc,
            XLTimeSeriesTimelineParams,
            XLTimeSeriesTimelineParamsView,
            TScalarView<int>,
            TVarRecordView>
    {
        /// <summary>
        /// Type ID from the ESvcTypeID enum cast to ushort, shared by every instance.
        /// </summary>
        public static readonly TSvcType
            SvcType = new TSvcType((ushort)ESvcTypeID.TimeSeriesTimelineLength);
        /// <summary>
        /// Builds the service with its type only and no request.
        /// </summary>
        public TimeSeriesTimelineLengthSvc() : base(SvcType) { }
        public TimeSeriesTimelineLengthSvc(XLTimeSeriesTimelineParams rq,
            Action<TimeSeriesTimelineLengthSvc> onChanged = null,
            Action<TimeSeriesTimelineLengthSvc> onInfo = null ):base(SvcType, rq, onChanged, onInfo){}
    }

    public class TimeSeriesTimelineLengthSvcLinkBase:
        TProviderLinkBase<
            XLTimeSeriesTimelineParamsView,
            TScalar<int>,
            TVarRecord>
    {
        /// <summary>
        /// Name passed to the base link along with the NodeSvcLink.
        /// </summary>
        public const string SvcLinkName = "TimeSeriesTimelineLengthSvcLink";
        protected TimeSeriesTimelineLengthSvcLinkBase(NodeSvcLink link) : base(link,SvcLinkName) { }
    }
}
