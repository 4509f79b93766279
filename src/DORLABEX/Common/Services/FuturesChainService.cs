/*
 * Declares the node service for ServiceType.FuturesChain, whose reply is typed as a flat list of
 * TFuturesChain entries. Its constructors forward the service type, and optionally the request
 * data and callback, to the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class FuturesChainService : NodeSvcT<XLFuturesChainParams, XLFuturesChainParamsView, TFlatListView<TFuturesChain, TFuturesChainView>>
    {
        #region constructors
        public FuturesChainService() : base(new TSvcType(ServiceType.FuturesChain))
        { }

        public FuturesChainService(XLFuturesChainParams rqData, System.Action<INodeSvcT<XLFuturesChainParamsView, TFlatListView<TFuturesChain, TFuturesChainView>>> onChanged)
            : base(new TSvcType(ServiceType.FuturesChain), rqData, onChanged)
        { }
        #endregion
    }
}
