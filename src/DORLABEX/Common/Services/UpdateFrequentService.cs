/*
 * Declares the node service for ServiceType.UpdateFrequent, with an integer scalar reply. Its
 * constructors forward the service type and optional request data and callback to the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class UpdateFrequentService : NodeSvcT<XLUpdateFrequent, XLUpdateFileView, TScalarView<int>>
    {
        #region constructors
        public UpdateFrequentService() : base(new TSvcType(ServiceType.UpdateFrequent))
        { }

        public UpdateFrequentService(XLUpdateFrequent rqData, System.Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType(ServiceType.UpdateFrequent), rqData, onChanged)
        { }
        #endregion
    }
}
