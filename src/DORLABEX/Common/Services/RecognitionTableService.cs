/*
 * Sends recognition table parameters under code 0x53. The reply is a flat list whose items are
 * variable records read through TVarRecordView.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {

	public sealed class RecognitionTableService : NodeSvcT<
													XLRecognitionTableParams,
													XLRecognitionTableParamsView,
													TFlatListView<TVarRecord,
																	TVarRecordView>> {

		public RecognitionTableService() : base((ushort) 0x0053) {}

		/// <summary>
		/// Same code as the parameterless form.
		/// </summary>
		public RecognitionTableService(XLRecognitionTableParams rqData, Action<INodeSvcT<
																	XLRecognitionTableParamsView,
																	TFlatListView<TVarRecord,
																					TVarRecordView>>>	onChanged) : 
																														base(0x53, rqData, onChanged) {}

	}

}
