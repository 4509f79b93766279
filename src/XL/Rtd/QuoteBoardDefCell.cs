/*
 * Serves a quote board's title as an RTD value. On construction it asks live quote boards to
 * refresh, throttled across all instances through a static timestamp, so topics created within 100
 * ms of the last refresh trigger none.
 */
using System;


using CU.ShMem;
using XL.Common;

namespace XL.Rtd
{
    class QuoteBoardDefCell : RtdTopicBase
    {
        public const int THROTTLING_PERIOD = 100;

        private static volatile int _qbRefreshTime = Environment.TickCount - THROTTLING_PERIOD;

        private readonly string[] _args;
        private TString myShMemValue = new TString();

        public QuoteBoardDefCell(IRtdTopicManager parent, int topicID, string[] args)
            : base(parent, topicID)
        {
            _args = args;

            Refresh();
        }

        public override void Dispose()
        {
            myShMemValue.Clear();
        }

        private void Refresh()
        {
            var current = Environment.TickCount;

            // The unchecked subtraction keeps elapsed time right when TickCount wraps. Starting
            // the timestamp 100 ms in the past lets the first topic refresh at once.
            if (unchecked(current - _qbRefreshTime) >= THROTTLING_PERIOD)
            {
                _qbRefreshTime = current;

                XLRefresh.FireRefreshLiveQuoteBoards();
            }
        }

        protected override object getValue() => XLUdfInfo.GetTitle("Quote Board", _args);
        protected override FlatHandle getValueHandle(bool addRef)
        {
            myShMemValue.Value = XLUdfInfo.GetTitle("Quote Board", _args);

            return myShMemValue.GetHandle(addRef);
        }
    }
}
