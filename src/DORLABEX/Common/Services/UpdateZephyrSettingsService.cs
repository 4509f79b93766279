/*
 * Sends settings updates under code 0x0079, one above the 0x0078 read settings service, and
 * replies with an integer scalar.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class UpdateZephyrSettingsService : NodeSvcT<XLUpdateZephyrSettings, 
																XLUpdateFileView, 
																TScalarView<int>> {

		public UpdateZephyrSettingsService() : base((ushort) 0x0079) {}

		/// <summary>
		/// Same code as the parameterless form.
		/// </summary>
		public UpdateZephyrSettingsService(XLUpdateZephyrSettings rqData, 
											Action<INodeSvcT<XLUpdateFileView, 
											TScalarView<int>>>	onChanged) : 
																			base(0x0079, rqData, onChanged) {}

	}

}
