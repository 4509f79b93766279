/*
 * Presents one live quote as an RTD topic by wrapping a QuoteCellSvc built from the request. The
 * service calls onChanged, which fires the topic's change notice. getValue then reads the service:
 * the error text first, the decoded value once the service is ready, and null before that.
 */
using CU;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using XL.Common;

namespace XL.Rtd
{
    class QuoteCellS : RtdTopicBase
    {
        XLQuoteCellParams myRq;
        QuoteCellSvc mySvc;

        public QuoteCellS(IRtdTopicManager parent, int topicID, XLQuoteCellParams rq)
            : base(parent, topicID)
        {
            myRq = rq;
            mySvc = new QuoteCellSvc(rq, onChanged, null);
            writeToDebugLog("Created for " + rq.Symbol.Value + "." + rq.Field.Value);
        }

        /// <summary>
        /// The service is released before the request it was created from, and the base class last.
        /// </summary>
        public override void Dispose()
        {
            writeToDebugLog("Disposing for " + myRq.Symbol.Value + "." + myRq.Field.Value);
            if(mySvc !=null)
            {
                mySvc.Dispose();
                mySvc = null;
            }
            if(myRq!=null)
            {
                myRq.Dispose();
                myRq = null;
            }
            base.Dispose();
        }

        void onChanged(QuoteCellSvc src)
        {
            writeToDebugLog("Changed for " + myRq.Symbol.Value + "." + myRq.Field.Value);
            FireChanged();
        }
        protected override object getValue()
        {
            if(mySvc.IsError)
            {
                return mySvc.ErrorView.ToString();
            }

            if (mySvc.IsReady)
                return RtdValueDecoder.GetObject(mySvc.RpView);
            return null;
        }

        /// <summary>
        /// The shared-memory handle comes straight from the service, with a reference added only
        /// when addRef is true.
        /// </summary>
        protected override FlatHandle getValueHandle(bool addRef)
        {
            return mySvc.RpHandle.AddRefIf(addRef);
        }

        private static void writeToDebugLog(string msg)
        {
            CU.Core.DebugLogFile.AppendLine(msg, "XL.Rtd.QuoteCellS");
        }
    }
}
