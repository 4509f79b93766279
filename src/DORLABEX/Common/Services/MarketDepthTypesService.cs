/*
 * Declares the node service for ServiceType.MarketDepthTypes, whose reply is a string array view.
 * Its constructors forward the service type and optional request data and callback to the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class MarketDepthTypesService : NodeSvcT<XLMarketDepthTypesParams, XLMarketDepthTypesParamsView, TStringArrayView>
    {
        #region constructors
        public MarketDepthTypesService() : base(new TSvcType(ServiceType.MarketDepthTypes))
        { }

        public MarketDepthTypesService(XLMarketDepthTypesParams rqData, System.Action<INodeSvcT<XLMarketDepthTypesParamsView, TStringArrayView>> onChanged)
            : base(new TSvcType(ServiceType.MarketDepthTypes), rqData, onChanged)
        { }
        #endregion
    }
}
