/*
 * Sends waterfall field auto-complete parameters under code 0x003B and receives a
 * TFieldAutoCompleteView reply, the same reply type as the tick field auto-complete service. Both
 * constructors use 0x003B.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class WaterfallFieldAutoCompleteService : NodeSvcT<
													XLWaterfallFieldAutoCompleteParams,
													XLWaterfallFieldAutoCompleteParamsView,
													TFieldAutoCompleteView> {

		public WaterfallFieldAutoCompleteService() : base((ushort) 0x003B) {}

		public WaterfallFieldAutoCompleteService(XLWaterfallFieldAutoCompleteParams rqData, Action<INodeSvcT<
																	XLWaterfallFieldAutoCompleteParamsView,
																	TFieldAutoCompleteView>>	onChanged) : 
																										base(0x003B, rqData, onChanged) {}

	}

}
