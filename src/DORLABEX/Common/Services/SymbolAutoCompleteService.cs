/*
 * Sends symbol auto-complete parameters and receives a TSymbolAutoCompleteView reply.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class SymbolAutoCompleteService : NodeSvcT<
												XLSymbolAutoCompleteParams,
												XLSymbolAutoCompleteParamsView,
												TSymbolAutoCompleteView> {

		/// <summary>
		/// Decimal 33 is 0x21, the same code the other constructor writes as 0x0021.
		/// </summary>
		public SymbolAutoCompleteService() : base((ushort) 33) {
		}

		public SymbolAutoCompleteService(XLSymbolAutoCompleteParams rqData, 
											Action<INodeSvcT<XLSymbolAutoCompleteParamsView,
											TSymbolAutoCompleteView>>	onChanged) : 
																						base(0x0021, rqData, onChanged) {}

	}
}
