/*
 * Declares the time-series cell service under type number 265, taking XLTimeSeriesCellParams and
 * replying with a single variant value. Its provider link base reads the request view and builds a
 * TVarValue reply with no info, and it profiles under the same string as SvcLinkName.
 */
using System;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.TimeSeries
{
    public class TimeSeriesCellSvc : NodeSvcTT<TimeSeriesCellSvc, XLTimeSeriesCellParams, XLTimeSeriesCellParamsView, TVarValueView, TFlatNullView>
    {
        public static readonly TSvcType SvcType = new TSvcType(265);

        public TimeSeriesCellSvc() : base(SvcType)
        {
        }

        public TimeSeriesCellSvc(XLTimeSeriesCellParams rq, Action<TimeSeriesCellSvc> onChanged = null, Action<TimeSeriesCellSvc> onInfo = null)
            : base(SvcType, rq, onChanged, onInfo)
        {
        }
    }

    public class TimeSeriesCellSvcLinkBase : TProviderLinkBase<XLTimeSeriesCellParamsView, TVarValue, TFlatNull>
    {
        public const string SvcLinkName = "TimeSeriesCellSvcLink";

        protected TimeSeriesCellSvcLinkBase(NodeSvcLink link) : base(link, "TimeSeriesCellSvcLink")
        {
        }
    }
}
