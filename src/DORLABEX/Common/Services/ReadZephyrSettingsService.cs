/*
 * Reads settings under code 0x0078 and exposes the reply as a settings view built from a generic
 * variable record view.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class ReadZephyrSettingsService : NodeSvcT<XLReadZephyrSettings, 
																	XLReadFileView, 
																		TZephyrSettingsView> {

		public ReadZephyrSettingsService() : base((ushort) 0x0078) {}
		public ReadZephyrSettingsService(XLReadZephyrSettings rqData, 
											Action<INodeSvcT<XLReadFileView, 
											TZephyrSettingsView>>		onChanged) : 
																						base(0x0078, rqData, onChanged) {}

		public override TZephyrSettingsView RpView {
			// The factory runs on every read of this property, and the explicit cast then converts
			// the record view to the settings type.
			get { var varRecordView = TViewFactory<TVarRecordView>.ConstructRpView(RqHandle, RpHandle);
				return (TZephyrSettingsView) varRecordView;
			}
		}
	}
}
