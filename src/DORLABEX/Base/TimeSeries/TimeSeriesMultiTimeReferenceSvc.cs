/*
 * Declares the multi time reference service under type number 264, whose request carries no
 * payload (TFlatNull) and whose reply is a string array. Its provider link base ignores request
 * content and builds a TStringArray reply with no info, profiling under the same string as
 * SvcLinkName.
 */
using System;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.TimeSeries
{
    public class TimeSeriesMultiTimeReferenceSvc : NodeSvcTT<TimeSeriesMultiTimeReferenceSvc, TFlatNull, TFlatNullView, TStringArrayView, TFlatNullView>
    {
        public static readonly TSvcType SvcType = new TSvcType(264);

        public TimeSeriesMultiTimeReferenceSvc() : base(SvcType)
        {
        }

        public TimeSeriesMultiTimeReferenceSvc(TFlatNull rq, Action<TimeSeriesMultiTimeReferenceSvc> onChanged = null, Action<TimeSeriesMultiTimeReferenceSvc> onInfo = null)
            : base(SvcType, rq, onChanged, onInfo)
        {
        }
    }

    public class TimeSeriesMultiTimeReferenceSvcLinkBase : TProviderLinkBase<TFlatNullView, TStringArray, TFlatNull>
    {
        public const string SvcLinkName = "TimeSeriesMultiTimeReferenceSvcLink";

        protected TimeSeriesMultiTimeReferenceSvcLinkBase(NodeSvcLink link) : base(link, "TimeSeriesMultiTimeReferenceSvcLink")
        {
        }
    }
}
