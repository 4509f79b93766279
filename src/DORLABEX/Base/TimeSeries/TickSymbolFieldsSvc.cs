/*
 * Declares the tick symbol-fields service under type number 262, with a TTickSymbolFieldsParams
 * request, a field-list reply and no info. Its provider link base reads the request as
 * TTickSymbolFieldsParamsView and builds a TTimeSeriesFieldList reply. It profiles under the same
 * string as SvcLinkName.
 */
using System;
using CU.ShMem;
using DORLABEX.Base.ProviderKit;

namespace DORLABEX.Base.TimeSeries
{
    public class TickSymbolFieldsSvc
        : NodeSvcTT<TickSymbolFieldsSvc, TTickSymbolFieldsParams, TTickSymbolFieldsParamsView, TTimeSeriesFieldListView, TFlatNullView>,
          ITickSymbolFieldsSvc
    {
        public static readonly TSvcType SvcType = new TSvcType(262);

        public TickSymbolFieldsSvc() : base(SvcType)
        {
        }

        public TickSymbolFieldsSvc(TTickSymbolFieldsParams rq, Action<TickSymbolFieldsSvc> onChanged = null, Action<TickSymbolFieldsSvc> onInfo = null)
            : base(SvcType, rq, onChanged, onInfo)
        {
        }
    }

    public class TickSymbolFieldsSvcLinkBase : TProviderLinkBase<TTickSymbolFieldsParamsView, TTimeSeriesFieldList, TFlatNull>
    {
        public const string SvcLinkName = "TickSymbolFieldsSvcLink";

        protected TickSymbolFieldsSvcLinkBase(NodeSvcLink link) : base(link, "TickSymbolFieldsSvcLink")
        {
        }
    }
}
