/*
 * Serves the live value of a formula at a bar for one key. The cell owns the parsed request and
 * its service, and forwards service updates as change notifications. Value requests return the
 * error text, null while pending, or the result converted by RtdValueDecoder.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;

namespace XL.Rtd
{
    class FormulaCell : RtdTopicBase
    {
        private XLFormulaCellValueParams myRq;
        private FormulaCellValueService mySvc;

        public FormulaCell(IRtdTopicManager parent, int topicID, XLFormulaCellValueParams rq) : base( parent, topicID)
        {
            this.myRq = rq;
            mySvc = new FormulaCellValueService(myRq, onChanged);
            // Raises a change at once, so the host asks for a value without waiting for the first
            // service update.
            FireChanged();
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


        private void onChanged(INodeSvcT<XLFormulaCellValueParamsView, TVarView> src)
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
                
            return RtdValueDecoder.GetObject( mySvc.RpView);
        }

        protected override FlatHandle getValueHandle(bool addRef) {
            return mySvc.RpHandle.AddRefIf(addRef);
        }
    }
}
