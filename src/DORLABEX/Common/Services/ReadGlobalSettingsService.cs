/*
 * Declares the node service for ServiceType.ReadGlobalSettings, with constructors that forward to
 * the base.
 */
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services
{
    public class ReadGlobalSettingsService : NodeSvcT<XLReadGlobalSettings, XLReadFileView, TGlobalSettingsView>
    {
        #region constructors
        public ReadGlobalSettingsService() : base(new TSvcType(ServiceType.ReadGlobalSettings))
        { }

        public ReadGlobalSettingsService(XLReadGlobalSettings rqData, System.Action<INodeSvcT<XLReadFileView, TGlobalSettingsView>> onChanged)
            : base(new TSvcType(ServiceType.ReadGlobalSettings), rqData, onChanged)
        { }
        #endregion

        /// <summary>
        /// Each read asks TViewFactory for a TVarRecordView over the request and reply handles and
        /// casts it to TGlobalSettingsView.
        /// </summary>
        public override TGlobalSettingsView RpView => (TGlobalSettingsView) TViewFactory<TVarRecordView>.ConstructRpView(RqHandle, RpHandle);
    }
}
