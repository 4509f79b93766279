/*
 * Serves one bond analytics value as an RTD topic. The constructor builds an IPACellService from
 * the parsed request and routes the service's change callback into FireChanged. getValue then
 * returns error text, the converted reply, or null while the service is not ready.
 */
using DORLABEX.Base;
using DORLABEX.Common.Services;

using CU.ShMem;
using CU.Core;

namespace XL.Rtd {
	class BondAnalyticsCell : RtdTopicBase {
		XLIPACellParams myRq;
		IPACellService mySvc;

		public BondAnalyticsCell(IRtdTopicManager parent, int topicID, XLIPACellParams rq)
			:base(parent, topicID) {
			myRq = rq;

			mySvc = new IPACellService(myRq,
				onChanged);

			// Raises an initial change notification right after the service is wired.
			FireChanged();
		}

		public override void Dispose() {
			// The service is disposed before the request it was built from.
			if (mySvc!=null) {
				mySvc.Dispose();
				mySvc = null;
			}
			if (myRq!=null) {
				myRq.Dispose();
				myRq = null;
			}

			base.Dispose();
		}

		void onChanged(INodeSvcT<XLIPACellParamsView, TVarView> src) {
			FireChanged();
		}

		protected override object getValue() {
			if (mySvc.IsError) {
				return mySvc.ErrorView.ToString();
			}

			object z = null;
			if (mySvc.IsReady) {
				// The reply is converted only once IsReady holds.
				z = mySvc.RpView.ToValueObject(true, false);
			}

			return z;
		}

		protected override FlatHandle getValueHandle(bool addRef) {
			return mySvc.RpHandle.AddRefIf(addRef);
		}
	}
}
