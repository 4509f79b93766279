/*
 * Requests the waterfall field list under code 0x0039. The reply is a flat list of TField items,
 * the same shape as the auto-suggest replies.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class WaterfallFieldListService : NodeSvcT<XLWaterfallFieldListParams,
															XLWaterfallFieldListParamsView,
															TFlatListView<TField, TFieldView>> {

		public WaterfallFieldListService() : base((ushort) 0x0039) {}

		public WaterfallFieldListService(XLWaterfallFieldListParams rqData, Action<INodeSvcT<
																XLWaterfallFieldListParamsView,
																TFlatListView<TField,
																				TFieldView>>>	onChanged) : 
																												base(0x0039, rqData, onChanged) {}

	}

}
