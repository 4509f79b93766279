/*
 * Serves a fixed-income limits value for one report type. The report type is held in a flat
 * integer scalar, and the service is built on it and owns the change callback. Value requests
 * return the service's error text or ready string. Anything empty, including the pending state, is
 * shown as "<unknown>".
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.FixedIncome;

namespace XL.Rtd
{
    class FILimitsCell : RtdTopicBase
    {
        public FILimitsCell( IRtdTopicManager parent, int topicID, int reportType) : base( parent, topicID)
        {
            // The scalar comes from the field initializer, which runs before this constructor
            // body, so it exists when its value is set here.
            myReportType.Value = reportType;
            this.mySvc = new FixedIncomeLimitsSvc(myReportType, onChanged);
        }

        /// <summary>
        /// Disposes the service before the report type scalar it was given, then the base topic.
        /// </summary>
        public override void Dispose()
        {
            if( mySvc != null) {
                mySvc.Dispose();
                mySvc = null;
            }
            
            if( myReportType != null) {
                myReportType.Dispose();
                myReportType = null;
            }
            base.Dispose();
        }

        private void onChanged(FixedIncomeLimitsSvc src)
        {
            FireChanged();
        }
        
        protected override object getValue()
        {
            string value = getFullValue();
            if( !string.IsNullOrEmpty( value))
                return value;

            return "<unknown>";
        }

        protected override CU.ShMem.FlatHandle getValueHandle(bool addRef)
        {
            return mySvc.RpHandle.AddRefIf( addRef);
        }

        private string getFullValue()
        {
            if( mySvc.IsError)
            {
                return mySvc.ErrorView.ToString();
            }
            
            if( mySvc.IsReady) {
                return mySvc.RpView.Value;
            }

            return null;
        }

        private FixedIncomeLimitsSvc mySvc;
        private TScalar<int> myReportType = new TScalar<int>();
    }
}
