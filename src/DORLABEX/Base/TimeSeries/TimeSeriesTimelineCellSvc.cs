/*
 * Declares the node service that asks for one timeline cell, taking XLTimeSeriesTimelineCellParams
 * and answering with a single DateTime scalar, plus the provider link base that works with the
 * writable TScalar<DateTime> behind that view and a null flat type in its last slot.
 */
using System;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.TimeSeries
{
    public class TimeSeriesTimelineCellSvc:
        NodeSvcTT<
            TimeSeriesTimelineCellSvc,
            XLTimeSeriesTimelineCellParams,
            XLTimeSeriesTimelineCellParamsView,
            TScalarView<DateTime>,
            TFlatNullView >
    {
        /// <summary>
        /// Type ID from the ESvcTypeID enum cast to ushort, shared by every instance.
        /// </summary>
        public static readonly TSvcType
            SvcType = new TSvcType(
                (ushort)ESvcTypeID.
                    TimeSeriesTimelineCell);
        /// <summary>
        /// Builds the service with its type only and no request.
        /// </summary>
        public TimeSeriesTimelineCellSvc():base(SvcType){}
        public TimeSeriesTimelineCellSvc(XLTimeSeriesTimelineCellParams rq,
            Action<TimeSeriesTimelineCellSvc> onChanged = null,
            Action<TimeSeriesTimelineCellSvc> onInfo = null ):base(SvcType, rq, onChanged, onInfo){}
    }

    public class TimeSeriesTimelineCellSvcLinkBase: TProviderLinkBase<
        XLTimeSeriesTimelineCellParamsView,
        TScalar<DateTime>,
        TFlatNull>
    {
        /// <summary>
        /// Name passed to the base link along with the NodeSvcLink.
        /// </summary>
        public const string SvcLinkName = "TimeSeriesTimelineCellSvcLink";
        protected TimeSeriesTimelineCellSvcLinkBase(NodeSvcLink link) : base(link,SvcLinkName) { }
    }
}
