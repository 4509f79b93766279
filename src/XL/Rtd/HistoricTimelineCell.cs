/*
 * Shows one point of a time series timeline as a local date. A TimeSeriesTimelineCellSvc built
 * from the parsed request reports changes through onChanged. Reads return null until the status is
 * resolved, then error text, or the reply date.
 */
#region Uses

using CU.ShMem;
using CU.Core;
using DORLABEX.Base;
using DORLABEX.Base.TimeSeries;

using XL.Rtd;
#endregion


namespace XL.Rtd {
	class HistoricTimelineCell : RtdTopicBase {
		XLTimeSeriesTimelineCellParams myRq;
		TimeSeriesTimelineCellSvc mySvc;

		public HistoricTimelineCell(IRtdTopicManager parent, int topicID, XLTimeSeriesTimelineCellParams rq) : base(parent, topicID) {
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

			// Resolution is checked before IsError, so an error shows only once the status is
			// resolved.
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

			// Dates before 1950, such as 1900-01-01, count as no value and give an empty cell.
			if (d.Year<1950) {
				return null;
			}

			return d.ToLocalTime();
		}

		protected override FlatHandle getValueHandle(bool addRef) {
			// The handle is the service's raw reply, not the local-time value that getValue
			// returns.
			return mySvc.RpHandle.AddRefIf(addRef);
		}

		void onChanged(TimeSeriesTimelineCellSvc svc) {
			FireChanged();
		}
	}
}
