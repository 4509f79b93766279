/*
 * Mirrors HistoricTimelineCell step for step. It wraps a TimeSeriesTimelineCellSvc and forwards
 * its callbacks to FireChanged. Reads give null until resolved, then error text, null for a
 * missing or pre-1950 date, and otherwise the date in local time.
 */
using CU.ShMem;
using CU.Core;
using DORLABEX.Base;
using DORLABEX.Base.TimeSeries;

using XL.Rtd;


namespace XL.Rtd {
	class NHistoricTimelineCell : RtdTopicBase {
		XLTimeSeriesTimelineCellParams myRq;
		TimeSeriesTimelineCellSvc mySvc;

		public NHistoricTimelineCell(IRtdTopicManager parent, int topicID, XLTimeSeriesTimelineCellParams rq) : base(parent, topicID) {
			myRq = rq;

			mySvc = new TimeSeriesTimelineCellSvc(myRq,
				onChanged);
		}

		public override void Dispose() {
			if (mySvc != null) {
				mySvc.Dispose();
				mySvc = null;
			}
			if (myRq!=null) {
				myRq.Dispose();
				myRq = null;
			}
			
			base.Dispose();
		}

		protected override object getValue() {

			// Resolution is checked ahead of IsError, so errors appear only after the status
			// resolves.
			if (!mySvc.Status.IsResolved) {
				return null;
			}
			
			if (mySvc.IsError) {
				return mySvc.ErrorView.ToString();
			}

			var rv = mySvc.RpView;

			if (rv.IsNull) {
				return null;
			}

			var d = rv.Value;

			// Example: a reply of 1900-01-01 shows as an empty cell.
			if (d.Year<1950) {
				return null;
			}

			return d.ToLocalTime();
		}

		protected override FlatHandle getValueHandle(bool addRef) {
			// The handle is the raw reply, not the local-time value.
			return mySvc.RpHandle.AddRefIf(addRef);
		}

		void onChanged(TimeSeriesTimelineCellSvc svc) {
			FireChanged();
		}
	}
}
