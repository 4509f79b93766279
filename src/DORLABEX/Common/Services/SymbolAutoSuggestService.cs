/*
 * Sends symbol auto-suggest parameters. The reply is a flat list of TSymbolAutoSuggest items read
 * through their view type.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class SymbolAutoSuggestService : NodeSvcT<
													XLSymbolAutoSuggestParams,
													XLSymbolAutoSuggestParamsView,
													TFlatListView<TSymbolAutoSuggest,
																	TSymbolAutoSuggestView>> {

		/// <summary>
		/// Decimal 32 equals the 0x0020 passed below, so both forms use one code.
		/// </summary>
		public SymbolAutoSuggestService() : base((ushort) 32) {}

		public SymbolAutoSuggestService(XLSymbolAutoSuggestParams rqData,
					Action<INodeSvcT<XLSymbolAutoSuggestParamsView, TFlatListView<TSymbolAutoSuggest,
						TSymbolAutoSuggestView>>>		onChanged) :
																		base(0x0020, rqData, onChanged) {}

	}

}
