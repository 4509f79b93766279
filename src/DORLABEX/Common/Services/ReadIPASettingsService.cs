/*
 * Reads IPA settings through the read-file request view, with code 124 in both constructors.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
    public class ReadIPASettingsService : NodeSvcT<XLReadIPASettings, XLReadFileView, TIPASettingsView> {
        /// <summary>
        /// Calls the TVarRecordView factory each time it is accessed and casts the result to
        /// TIPASettingsView. Any other returned type makes the cast throw.
        /// </summary>
        public override TIPASettingsView RpView { get { return (TIPASettingsView)TViewFactory<TVarRecordView>.ConstructRpView(this.RqHandle, this.RpHandle); } }

        public ReadIPASettingsService()
            : base(new TSvcType((ushort)124))
        {}
        public ReadIPASettingsService(XLReadIPASettings rqData, Action<INodeSvcT<XLReadFileView, TIPASettingsView>> onChanged)
            : base(new TSvcType((ushort)124), rqData, onChanged)
        {}
    }
}
