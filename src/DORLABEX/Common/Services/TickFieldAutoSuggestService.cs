/*
 * Sends tick field auto-suggest parameters under code 0x32. The reply is a flat list of TField
 * items, the same shape the waterfall field auto-suggest and list services return.
 */
using CU.ShMem;			
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
	public sealed class TickFieldAutoSuggestService : NodeSvcT<
													XLTickFieldAutoSuggestParams,
													XLTickFieldAutoSuggestParamsView,
													TFlatListView<TField,
																	TFieldView>> {

		public TickFieldAutoSuggestService() : base((ushort) 0x32) {}

		public TickFieldAutoSuggestService(XLTickFieldAutoSuggestParams rqData, Action<INodeSvcT<
														XLTickFieldAutoSuggestParamsView,
														TFlatListView<TField, TFieldView>>>	onChanged) : 
																													base(0x32, rqData, onChanged) {}

	}

}
