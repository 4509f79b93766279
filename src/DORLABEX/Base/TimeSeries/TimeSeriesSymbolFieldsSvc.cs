/*
 * Declares the node service that requests a symbol's field list, typed on
 * TTimeSeriesSymbolFieldsParams and answered through a TTimeSeriesFieldListView, together with the
 * provider link base, which works with the writable TTimeSeriesFieldList that the view reads.
 */
using System;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.TimeSeries
{
    public class TimeSeriesSymbolFieldsSvc:
        NodeSvcTT<
            TimeSeriesSymbolFieldsSvc,
            TTimeSeriesSymbolFieldsParams,
            TTimeSeriesSymbolFieldsParamsView,
            TTimeSeriesFieldListView,
            TFlatNullView>
    {
        /// <summary>
        /// Type ID from the ESvcTypeID enum cast to ushort, shared by every instance.
        /// </summary>
        public static readonly TSvcType
            SvcType = new TSvcType(
                    (ushort)ESvcTypeID.
                    TimeSeriesSymbolFields);
        /// <summary>
        /// Builds the service with its type only and no request.
        /// </summary>
        public TimeSeriesSymbolFieldsSvc():base(SvcType){}
        public TimeSeriesSymbolFieldsSvc(TTimeSeriesSymbolFieldsParams rq,
            Action<TimeSeriesSymbolFieldsSvc> onChanged = null,
            Action<TimeSeriesSymbolFieldsSvc> onInfo = null ):base(SvcType, rq, onChanged, onInfo){}

    }

    public class TimeSeriesSymbolFieldsSvcLinkBase: TProviderLinkBase<
        TTimeSeriesSymbolFieldsParamsView,
        TTimeSeriesFieldList,
        TFlatNull>
    {
        /// <summary>
        /// Name passed to the base link along with the NodeSvcLink.
        /// </summary>
        public const string SvcLinkName = "TimeSeriesSymbolFieldsSvcLink";
        protected TimeSeriesSymbolFieldsSvcLinkBase(NodeSvcLink link) : base(link,SvcLinkName) { }
    }
}
