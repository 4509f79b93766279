/*
 * Sends waterfall field auto-suggest parameters under code 0x003A. The reply is a flat list of
 * TField items read through TFieldView, matching the tick field auto-suggest reply.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class WaterfallFieldAutoSuggestService : NodeSvcT<
													XLWaterfallFieldAutoSuggestParams,
													XLWaterfallFieldAutoSuggestParamsView,
													TFlatListView<TField, TFieldView>> {

		public WaterfallFieldAutoSuggestService() : base((ushort) 0x003A) {}

		public WaterfallFieldAutoSuggestService(XLWaterfallFieldAutoSuggestParams rqData, Action<INodeSvcT<
													XLWaterfallFieldAutoSuggestParamsView,
													TFlatListView<TField,
																	TFieldView>>>	onChanged) : 
																									base(0x003A, rqData, onChanged) {}

	}

}
