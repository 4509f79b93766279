/*
 * Serves one real-time-data topic from a DataPointSvc built from the request. The service's change
 * callback raises the topic's change. A read returns the service's error text, null while it is
 * not ready or the value is undefined, or otherwise the decoded value. Dispose frees the service
 * before the request.
 */
using DORLABEX.Base;
using CU.Core;
using CU.ShMem;
using DORLABEX.Base.DataPoint;
using DORLABEX.Common;

namespace XL.Rtd
{
	internal class HistoricCell: RtdTopicBase
	{
		private XLDataPointParams myRq;
		private DataPointSvc      mySvc;

		public HistoricCell(IRtdTopicManager parent, int topicID, XLDataPointParams rq)
         	:base(parent, topicID)
		{
			myRq = rq;
			mySvc = new DataPointSvc(myRq, onChanged);
		}

		public override void Dispose()
		{
			if(mySvc != null) {
				mySvc.Dispose();
				mySvc = null;
			}
			if(myRq != null) {
				myRq.Dispose();
				myRq = null;
			}
			base.Dispose();
		}

		protected override object getValue()
		{
			if(mySvc.IsError)
				return mySvc.ErrorView.ToString();
			if(!mySvc.IsReady)
				return null;
			var rpView = mySvc.RpView;
			var result = rpView.GetObject();
			if(isUndefined(result))
				return null;
			catchTIMEOUT(result);
			return result;
		}

		protected override FlatHandle getValueHandle(bool addRef) => mySvc.RpHandle.AddRefIf(addRef);

		/// <summary>
		/// A NaN double and int.MinValue count as undefined, so the cell gets null instead of the
		/// marker value.
		/// </summary>
		private static bool isUndefined(object value)
		{
			if(value == null) return true;
			if(value is double) { var d = (double)value; return double.IsNaN(d); }
			if(value is int) { var i = (int)value; return i == int.MinValue; }
			return false;
		}

		private void catchTIMEOUT(object value)
		{
			if(value is string s && s == "TIMEOUT")
				onTIMEOUT();
		}

		private void onTIMEOUT()
		{
		}

		private void onChanged(DataPointSvc svc) => FireChanged();
	}
}
