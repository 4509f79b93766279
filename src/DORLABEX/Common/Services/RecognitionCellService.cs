/*
 * Sends recognition cell parameters under code 0x51 and exposes the reply as an untyped variable
 * view.
 */
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace DORLABEX.Common.Services {
	public sealed class RecognitionCellService : NodeSvcT<
													XLRecognitionCellParams,
													XLRecognitionCellParamsView,
													TVarView> {

		public RecognitionCellService() : base((ushort) 0x0051) {}

		public RecognitionCellService(XLRecognitionCellParams rqData, Action<INodeSvcT<
														XLRecognitionCellParamsView, TVarView>>		onChanged) : 
																														base(0x51, rqData, onChanged) {}

		/// <summary>
		/// Returns the base's RpVarView directly instead of building a typed view.
		/// </summary>
		public override TVarView RpView {
			get { return RpVarView; }
		}

	}

}
