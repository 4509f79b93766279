/*
 * Serves the live value of one expression evaluated at a bar time. The cell owns the parsed
 * request and the expression service built from it. Service updates come through onChanged and
 * become change notifications to the host. Value requests return the error text, a null while the
 * service is pending, or the service's object. Undefined markers are mapped to null.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.DataPoint;

namespace XL.Rtd
{
    class ExpressionCell : RtdTopicBase
    {
        public ExpressionCell( IRtdTopicManager parent, int topicID, XLExpressionPointParams rq ) : base( parent, topicID)
        {
            this.myRq = rq;
            mySvc = new ExpressionPointSvc(myRq, onChanged);
        }

        public override void Dispose()
        {
            if( mySvc != null) {
                mySvc.Dispose();
                mySvc = null;
            }
            
            if( myRq != null) {
                myRq.Dispose();
                myRq = null;
            }
            base.Dispose();
        }
        
        /// <summary>
        /// Both the not-ready state and an undefined result come back as null, so the host cannot
        /// tell them apart.
        /// </summary>
        protected override object getValue()
        {
            if( mySvc.IsError)
            {
                return mySvc.ErrorView.ToString();
            }
            
            if( mySvc.IsReady) {
                TVarValueView vv = mySvc.RpView;
                object ret = vv.GetObject();
                return isUndefined( ret) ? null : ret;
            }

            return null;
        }
        
        protected override FlatHandle getValueHandle( bool addRef) {
            return mySvc.RpHandle.AddRefIf( addRef);
        }

        /// <summary>
        /// Treats null, a NaN double and an int equal to int.MinValue as having no value. For
        /// example, -2147483648 becomes null, but -1 and 0.0 pass through unchanged.
        /// </summary>
        private static bool isUndefined( object value)
        {
            if( value == null)
                return true;

            if( value is double)
            {
                double d = (double) value;
                return double.IsNaN(d);
            }

            if( value is int)
            {
                int i = (int) value;
                return i == int.MinValue;
            }

            return false;
        }

        private void onChanged( ExpressionPointSvc svc)
        {
            FireChanged();
        }
        
        private XLExpressionPointParams myRq;
        private ExpressionPointSvc mySvc;

    }
}
