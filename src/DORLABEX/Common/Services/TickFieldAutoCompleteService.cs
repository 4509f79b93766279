/*
 * Sends tick field auto-complete parameters under code 0x33 and receives a TFieldAutoCompleteView
 * reply. The waterfall field auto-complete service, at 0x3B, uses the same reply type.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
	public sealed class TickFieldAutoCompleteService : NodeSvcT<
															XLTickFieldAutoCompleteParams,
															XLTickFieldAutoCompleteParamsView,
															TFieldAutoCompleteView> {

		public TickFieldAutoCompleteService() : base((ushort) 0x33) {}

		public TickFieldAutoCompleteService(XLTickFieldAutoCompleteParams rqData, Action<INodeSvcT<
																		XLTickFieldAutoCompleteParamsView,
																		TFieldAutoCompleteView>>	onChanged) : 
																														base(0x33, rqData, onChanged) {}

	}

}
