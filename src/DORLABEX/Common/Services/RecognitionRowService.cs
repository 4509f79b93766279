/*
 * Sends recognition row parameters under code 0x52. The reply is a variable record view, and the
 * callback sees the row parameter view.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class RecognitionRowService : NodeSvcT<
													XLRecognitionRowParams,
													XLRecognitionRowParamsView,
													TVarRecordView> {

		public RecognitionRowService() : base((ushort) 0x0052) {}

		public RecognitionRowService(XLRecognitionRowParams rqData, Action<INodeSvcT<
														XLRecognitionRowParamsView,
														TVarRecordView>>	onChanged) : 
																							base(0x52, rqData, onChanged) {}

	}

}
