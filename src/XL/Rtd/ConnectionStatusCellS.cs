/*
 * Exposes the first field of a connection status record as an RTD value. The service callback only
 * raises FireChanged. Reads return error text, the field at index 0 decoded through
 * RtdValueDecoder, or null before the reply is ready.
 */
#region Uses

using CU.ShMem;
using CU.Core;
using DORLABEX.Base;
using DORLABEX.Common.Services;
#endregion

namespace XL.Rtd {
	class ConnectionStatusCellS : RtdTopicBase {
		XLConnectionStatusParams myRq;
		ConnectionStatusService mySvc;

		public ConnectionStatusCellS(IRtdTopicManager parent, int topicID, XLConnectionStatusParams rq)
			:base(parent, topicID) {

			myRq = rq;

			mySvc = new ConnectionStatusService(rq,
				onChanged);
		}

		public override void Dispose() {
			if(mySvc!=null) {
				mySvc.Dispose();
				mySvc = null;
			}
			if(myRq!=null) {
				myRq.Dispose();
				myRq = null;
			}

			base.Dispose();
		}

		void onChanged(INodeSvcT<XLConnectionStatusParamsView, TVarRecordView> svc) {
			FireChanged();
		}

		protected override object getValue() {
			if(mySvc.IsError) {
				return mySvc.ErrorView.ToString();
			}

			if(mySvc.IsReady) {
				return RtdValueDecoder.GetObject(mySvc.RpView.GetValueAt(0));
			}
			return null;
		}

		protected override FlatHandle getValueHandle(bool addRef) {
			// The handle comes straight from the record's first field, the same field that
			// getValue decodes.
			return mySvc.RpView.GetValueHandleAt(0);
		}
	}
}
