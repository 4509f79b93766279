/*
 * Binds create-request parameters to code 0x18 on the generic node service. Its callback sees an
 * XLCreateFileView request view and an integer scalar reply.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class CreateWaterfallFieldDFFRListService : NodeSvcT<XLCreateDefaultWaterfallFieldListParams,
																		XLCreateFileView,
																		TScalarView<int>> {

		public CreateWaterfallFieldDFFRListService() : base((ushort) 0x18) {}

		/// <summary>
		/// Uses the same code, 0x18, as the parameterless form, and also passes the request data
		/// and the change callback.
		/// </summary>
		public CreateWaterfallFieldDFFRListService(XLCreateDefaultWaterfallFieldListParams rqData,
											Action<INodeSvcT<
																XLCreateFileView,
																TScalarView<int>>>	onChanged) :
																									base(0x18, rqData, onChanged) {}
	}

}
