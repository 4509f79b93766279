/*
 * Exposes one row of a waterfall service result as a cell value. The cell owns its request and
 * service, relays service changes through FireChanged, and releases both on dispose.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using XL.Common;

namespace XL.Rtd
{
    /// <summary>
    /// Topic for one row of filtered time-and-sales data. A change is fired at construction so the
    /// cell asks for its first value.
    /// </summary>
    class WaterfallCell : RtdTopicBase
    {
        int myValue_PerformanceTest;
        XLWaterfallCellParams myRq;
        WaterfallCellService mySvc;

        public WaterfallCell(IRtdTopicManager parent, int topicID, XLWaterfallCellParams rq)
            : base(parent, topicID)
        {
            myRq = rq;
            // The service reports changes through onChanged. That callback only raises
            // FireChanged, and the value is read later in getValue.
            mySvc = new WaterfallCellService(myRq, onChanged);
            FireChanged();
        }

        public override void Dispose()
        {
            // The service is disposed before the request it was built from. Both fields are
            // nulled, so a second Dispose skips them.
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

        void onChanged(INodeSvcT<XLWaterfallCellParamsView, TVarView> src)
        {
            FireChanged();
        }

        object getValue_DummyPerformanceTest()
        {
            return ++myValue_PerformanceTest;
        }
        protected override object getValue()
        {
            // An error takes priority over readiness, so a service in error shows its error text
            // even when it is ready.
            if(mySvc.IsError)
            {
                return mySvc.ErrorView.ToString();
            }

            // Undefined values give null. Date-times are shown in local time.
            if(mySvc.IsReady)
            {
                var valueView = mySvc.RpView;
                var objValue = valueView.ToValueObject(false, false);
                // A ready value that counts as undefined falls through to the final null, just
                // like a service that is not ready yet.
                if(!XLUdfInfo.XllUtil.isUndefined(objValue))
                    return RtdValueDecoder.EnsureLocalTimeIfDateTime(objValue);
            }
            return null;
        }

        protected override FlatHandle getValueHandle(bool addRef)
        {
            return mySvc.RpHandle.AddRefIf(addRef);
        }

    }
}
