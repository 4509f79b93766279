/*
 * Declares the node service for ServiceType.UpdateGlobalSettings, with an integer scalar reply.
 * Its constructors forward the service type and optional request data to the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class UpdateGlobalSettingsService : NodeSvcT<XLUpdateGlobalSettings, XLUpdateFileView, TScalarView<int>>
    {
        #region constructors
        public UpdateGlobalSettingsService() : base(new TSvcType(ServiceType.UpdateGlobalSettings))
        { }

        public UpdateGlobalSettingsService(XLUpdateGlobalSettings rqData, System.Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged)
            : base(new TSvcType(ServiceType.UpdateGlobalSettings), rqData, onChanged)
        { }
        #endregion
    }
}
