/*
 * Shows one value of a historical time series in a cell by wrapping a TimeSeriesCellSvc built from
 * the parsed request. The service's change callback fires the topic's change notice. getValue then
 * returns the service's error text, null while the service is not ready, or the result value with
 * undefined markers mapped to null.
 */
using CU;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.TimeSeries;
using DORLABEX.Common.Services;
using UI.Common;
using XL.Common;

namespace XL.Rtd
{
    class TimeSeriesCell : RtdTopicBase
    {
        XLTimeSeriesCellParams myRq;
        TimeSeriesCellSvc mySvc;
        public TimeSeriesCell(IRtdTopicManager parent, int topicID, XLTimeSeriesCellParams rq)
            : base(parent, topicID)
        {
            myRq = rq;
            mySvc = new TimeSeriesCellSvc(myRq, onChanged, null);
        }

        /// <summary>
        /// Releases the service before the request it was built from, then the base class; nulling
        /// the fields makes a repeated call skip them.
        /// </summary>
        public override void Dispose()
        {
            if(mySvc !=null)
            {
                mySvc.Dispose();
                mySvc = null;
            }
            if(myRq !=null)
            {
                myRq.Dispose();
                myRq = null;
            }
            base.Dispose();
        }
        protected override object getValue()
        {
            if (mySvc.IsError)
            {
                return mySvc.ErrorView.ToString();
            }

            if (!mySvc.IsReady)
                return null;

            TVarValueView value = mySvc.RpView;

            var objValue = value.GetObject();
            if (isUndefined(objValue))
                return null;

            catchTIMEOUT(objValue);
            return objValue;
        }

        protected override FlatHandle getValueHandle(bool addRef)
        {
            return mySvc.RpHandle.AddRefIf(addRef);
        }

        /// <summary>
        /// Treats null, a NaN double and int.MinValue as missing, so an int result of int.MinValue
        /// shows as an empty cell rather than a large negative number.
        /// </summary>
        static bool isUndefined(object value)
        {
            if(value == null)
                return true;

            if(value is double)
            {
                double vd = (double)value;
                return double.IsNaN(vd);
            }

            if(value is int)
            {
                int vi = (int)value;
                return vi == int.MinValue;
            }

            return false;
        }

        void catchTIMEOUT(object value)
        {
            string vs = value as string;
            if(vs!=null && vs == "TIMEOUT")
            {
                onTIMEOUT();
            }
        }

        void onTIMEOUT()
        {

        }

        void onChanged(TimeSeriesCellSvc svc)
        {
            FireChanged();
        }
    }
}
