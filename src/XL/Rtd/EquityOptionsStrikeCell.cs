/*
 * Serves a live strike value for one equity option request. The cell takes ownership of the parsed
 * request and builds a strike service from it, passing onChanged so each service update becomes a
 * change notification to the host. On a value request it returns the service's error text first,
 * null while the service has no result yet, and otherwise the double result.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;

namespace XL.Rtd
{
    class EquityOptionsStrikeCell : RtdTopicBase
    {
        private XLEquityOptionStrikeParams myRq;
        private EquityOptionStrikeService mySvc;

        public EquityOptionsStrikeCell(IRtdTopicManager parent, int topicID, XLEquityOptionStrikeParams rq) : base( parent, topicID)
        {
            this.myRq = rq;
            mySvc = new EquityOptionStrikeService(myRq, onChanged);
        }

        /// <summary>
        /// Releases in reverse order of construction: the service first, then the request it was
        /// built from, then the base topic. The null checks make a second Dispose harmless.
        /// </summary>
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

        private void onChanged(INodeSvcT<XLEquityOptionStrikeParamsView, TScalarView<double>> src)
        {
            FireChanged();
        }

        protected override object getValue()
        {
            if( mySvc.IsError)
            {
                return mySvc.ErrorView.ToString();
            }
            
            if( !mySvc.IsReady)
                return null;
            
            return mySvc.RpView.Value;
        }

        protected override FlatHandle getValueHandle(bool addRef)
        {
            return mySvc.RpHandle.AddRefIf( addRef);
        }
    }
}
