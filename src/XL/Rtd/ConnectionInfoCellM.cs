/*
 * Publishes connection status text as an RTD topic. A ConnectionInfoSvc is started with an empty
 * TFlatNull request. Each callback copies the service's ConnStsText into one TXString, which backs
 * both the value and the handle.
 */
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Base.Connection;

namespace XL.Rtd {
	class ConnectionInfoCellM : RtdTopicBase {
		ConnectionInfoSvc mySvc;
		CU.ShMem.TFlatNull myRq = new CU.ShMem.TFlatNull();
		CU.ShMem.TXString myRpValue = new CU.ShMem.TXString();

		public ConnectionInfoCellM(IRtdTopicManager parent, int topicID)
			:base(parent, topicID) {

			mySvc = new ConnectionInfoSvc(myRq,
				onChanged);
		}

		public override void Dispose() {
			// The service that drives onChanged is disposed ahead of the string it writes into.
			if (mySvc!=null) {
				mySvc.Dispose();
				mySvc = null;
			}

			if (myRpValue!=null) {
				myRpValue.Dispose();
				myRpValue = null;
			}

			if (myRq!=null) {
				myRq.Dispose();
				myRq = null;
			}

			base.Dispose();
		}

		void onChanged(ConnectionInfoSvc svc) {
			// The text is stored before FireChanged, so a read prompted by the notification sees
			// the new value.
			myRpValue.Set(svc.ConnStsText);
			FireChanged();
		}

		protected override object getValue() {
			return myRpValue.Value;
		}

		protected override CU.ShMem.FlatHandle getValueHandle(bool addRef) {
			return myRpValue.FlatHandle.AddRefIf(addRef);
		}
	}
}
