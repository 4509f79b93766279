/*
 * Updates the recent list under code 0x16, the same value as UpdateRecent in both FFR update
 * services. The reply is an integer scalar.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class UpdateRecentService : NodeSvcT<XLUpdateRecent, 
										XLUpdateFileView, TScalarView<int>> {

		public UpdateRecentService() : base((ushort) 0x0016) {}

		public UpdateRecentService(XLUpdateRecent rqData, 
			Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>>	onChanged) : 
												base(0x16, rqData, onChanged) {}

	}

}
