/*
 * Sends recognition symbol parameters under code 0x50 and receives a string array reply. Both
 * constructors use 0x50, written once as a ushort and once as an int literal.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class RecognitionSymbolsService : NodeSvcT<
													XLRecognitionSymbolsParams,
													XLRecognitionSymbolsParamsView,
													TStringArrayView> {

		public RecognitionSymbolsService() : base((ushort) 0x0050) {}

		public RecognitionSymbolsService(XLRecognitionSymbolsParams rqData, Action<INodeSvcT<
														XLRecognitionSymbolsParamsView,
														TStringArrayView>>			onChanged) : 
																						base(0x50, rqData, onChanged) {}

	}

}
