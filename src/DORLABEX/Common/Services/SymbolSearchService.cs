/*
 * Sends symbol search parameters and receives a TSymbolSearchView reply.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class SymbolSearchService : NodeSvcT<
													XLSymbolSearchParams,
													XLSymbolSearchParamsView,
													TSymbolSearchView> {

		/// <summary>
		/// Decimal 34 is 0x22, matching the 0x0022 passed by the callback constructor.
		/// </summary>
		public SymbolSearchService() : base((ushort) 34) {
		}

		public SymbolSearchService(XLSymbolSearchParams rqData, 
											Action<INodeSvcT<XLSymbolSearchParamsView,
											TSymbolSearchView>>	onChanged) : 
																						base(0x0022, rqData, onChanged) {}
	}
}
