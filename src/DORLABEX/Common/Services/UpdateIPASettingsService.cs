/*
 * Sends settings updates under code 0x007D. Both constructors use this code, and the reply is an
 * integer scalar view.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class UpdateIPASettingsService : NodeSvcT<XLUpdateIPASettings, 
																XLUpdateFileView, 
																TScalarView<int>> {

		public UpdateIPASettingsService() : base((ushort) 0x007D) {}

		public UpdateIPASettingsService(XLUpdateIPASettings rqData, 
											Action<INodeSvcT<XLUpdateFileView, 
											TScalarView<int>>>	onChanged) : 
																			base(0x007D, rqData, onChanged) {}

	}

}
