/*
 * Holds a formula definition as an RTD topic backed by a FormulaValueService. Service changes are
 * forwarded through FireChanged, and the handle carries the service reply. The visible value is
 * only error text, null, or a fixed marker once the service is ready.
 */
#region Uses

using DORLABEX.Base;
using DORLABEX.Common.Services;

using CU.ShMem;
using CU.Core;
using XL.Services;

using XL.Rtd;
#endregion


namespace XL.Rtd {
	class FormulaDefCell : RtdTopicBase {
		XLFormulaValueParams myRq;
		FormulaValueService mySvc;

		public FormulaDefCell(IRtdTopicManager parent, int topicID, XLFormulaValueParams rq) : base(parent, topicID) {
			myRq = rq;

			mySvc = new FormulaValueService(myRq,
					onChanged);
		}

		public override void Dispose() {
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

		void onChanged(INodeSvcT<XLFormulaValueParamsView, TVarMatrixView> src) {
			FireChanged();
		}

		protected override object getValue() {
			if (mySvc.IsError) {
				return mySvc.ErrorView.ToString();
			}

			if (mySvc.IsReady) {
				// The matrix reply is not converted here: cells see this fixed text, while the
				// reply is reachable through getValueHandle.
				return "FormulaDefCell";
			}

			return null;
		}

		protected override FlatHandle getValueHandle(bool addRef) {
			return mySvc.RpHandle.AddRefIf(addRef);
		}
	}
}
