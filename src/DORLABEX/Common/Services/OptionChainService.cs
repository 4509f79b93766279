/*
 * Declares the node service for ServiceType.OptionChain, whose reply is a string array view. Its
 * constructors forward the service type and optional request data to the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class OptionChainService : NodeSvcT<XLOptionChainParams, XLOptionChainParamsView, TStringArrayView>
    {
        #region constructors
        public OptionChainService() : base(new TSvcType(ServiceType.OptionChain))
        { }

        public OptionChainService(XLOptionChainParams rqData, System.Action<INodeSvcT<XLOptionChainParamsView, TStringArrayView>> onChanged)
            : base(new TSvcType(ServiceType.OptionChain), rqData, onChanged)
        { }
        #endregion
    }
}
