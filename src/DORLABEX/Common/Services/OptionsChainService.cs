/*
 * Declares the node service for ServiceType.OptionsChain, whose reply is a flat list of
 * TOptionsChain entries. Its constructors forward the service type and optional request data and
 * callback to the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class OptionsChainService : NodeSvcT<XLOptionsChainParams, XLOptionsChainParamsView, TFlatListView<TOptionsChain, TOptionsChainView>>
    {
        #region constructors
        public OptionsChainService() : base(new TSvcType(ServiceType.OptionsChain))
        { }

        public OptionsChainService(XLOptionsChainParams rqData, System.Action<INodeSvcT<XLOptionsChainParamsView, TFlatListView<TOptionsChain, TOptionsChainView>>> onChanged)
            : base(new TSvcType(ServiceType.OptionsChain), rqData, onChanged)
        { }
        #endregion
    }
}
