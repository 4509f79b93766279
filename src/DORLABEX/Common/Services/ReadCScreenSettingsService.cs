/*
 * Reads C screen settings using the generic read-file request view, with code 122 in both
 * constructors.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class ReadCScreenSettingsService : NodeSvcT<XLReadCScreenSettings, XLReadFileView, TCScreenSettingsView> {
        /// <summary>
        /// Calls the factory on every read instead of caching the result, and casts it to
        /// TCScreenSettingsView. The cast throws InvalidCastException if the factory returns any
        /// other TVarRecordView type.
        /// </summary>
        public override TCScreenSettingsView RpView { get { return (TCScreenSettingsView)TViewFactory<TVarRecordView>.ConstructRpView(this.RqHandle, this.RpHandle); } }

        public ReadCScreenSettingsService()
            : base(new TSvcType((ushort)122))
        {}
        public ReadCScreenSettingsService(XLReadCScreenSettings rqData, Action<INodeSvcT<XLReadFileView, TCScreenSettingsView>> onChanged)
            : base(new TSvcType((ushort)122), rqData, onChanged)
        {}
    }
}
