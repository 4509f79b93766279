/*
 * Serves a live option symbol string for one request. The cell owns the parsed request and the
 * service built from it. Service updates arrive through onChanged and are forwarded as change
 * notifications. A value request returns the error text if the service failed, null until it is
 * ready, and then the string result.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;

namespace XL.Rtd
{
    class EquityOptionsSymbol : RtdTopicBase
    {
        private XLEquityOptionSymbolParams myRq;
        private EquityOptionSymbolService mySvc;

        public EquityOptionsSymbol(IRtdTopicManager parent, int topicID, XLEquityOptionSymbolParams rq) : base( parent, topicID)
        {
            this.myRq = rq;
            mySvc = new EquityOptionSymbolService(myRq, onChanged);
        }

        /// <summary>
        /// Releases the service before the request it was built from, then the base topic. Fields
        /// are nulled so that repeated calls do nothing.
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

        private void onChanged(INodeSvcT<XLEquityOptionSymbolParamsView, TStringView> src)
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

        protected override CU.ShMem.FlatHandle getValueHandle(bool addRef)
        {
            return mySvc.RpHandle.AddRefIf( addRef);
        }
    }
}
