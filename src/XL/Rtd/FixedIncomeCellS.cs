/*
 * Wraps a FixedIncomeCellSvc as an RTD topic. The service's change callback marks the topic dirty
 * and notifies the manager through FireChanged. A value read maps the service state to its error
 * text, a decoded value, or null while the service is not ready. Dispose releases the service
 * before the request it was built from.
 */
using DORLABEX.Base;
using DORLABEX.Base.FixedIncome;
using System;
using CU.ShMem;
using XL.Common;

namespace XL.Rtd
{
    class FixedIncomeCellS : RtdTopicBase, IRtdTopic, IDisposable
    {
        private XLFixedIncomeCellParams myRq;
        private FixedIncomeCellSvc mySvc;
        private XLEasyCell myCallerCell;

        public FixedIncomeCellS(IRtdTopicManager parent, int topicID, XLFixedIncomeCellParams rq, XLEasyCell callerCell)
            : base(parent, topicID)
        {
            myRq = rq;
            mySvc = new FixedIncomeCellSvc(rq, onChanged, null);
            myCallerCell = callerCell;
        }

        public override void Dispose()
        {
            mySvc?.Dispose();
            mySvc = null;

            myRq?.Dispose();
            myRq = null;

            base.Dispose();
        }

        private void onChanged(FixedIncomeCellSvc src)
        {
            FireChanged();
        }

        /// <summary>
        /// Error is checked before readiness, so a service reporting both shows the error text.
        /// </summary>
        protected override object getValue()
        {
            if (mySvc.IsError)
            {
                return mySvc.ErrorView.ToString();
            }
            else if (mySvc.IsReady)
            {
                return RtdValueDecoder.GetObject(mySvc.RpView);
            }
            else
            {
                return null;
            }
        }

        protected override FlatHandle getValueHandle(bool addRef)
        {
            return mySvc.RpHandle.AddRefIf(addRef);
        }
    }
}
