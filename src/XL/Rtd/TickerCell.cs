/*
 * Test topic whose value counts timer ticks. An auto-reset timer started with period 1000 raises
 * onTimer, which increments the counter, copies it into a shared-memory scalar and fires a change
 * notice. getValue and getValueHandle both expose that counter.
 */
using CU;
using CU.ShMem;
using System;
using XL.Common;

namespace XL.Rtd
{
    class TickerCell : RtdTopicBase
    {
        public const string RtdID = "Ticker";
        NodeTimer myTimer;
        int myCounter;
        /// <summary>
        /// These static entry points let the type match the "Ticker" identifier and be built
        /// without a factory instance.
        /// </summary>
        public static bool IsRtdID(string rtdID)
        {
            return string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);
        }
        public static IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            return new TickerCell(parent, topicID, topicArgs);
        }

        private TScalar<int> myShMemValue = new TScalar<int>();

        public TickerCell(IRtdTopicManager parent, int topicID, string[] topicArgs)
            : base(parent, topicID)
        {
            myTimer = NodeTimer.StartAutoReset(onTimer, 1000, false);
            myCounter = 0;
        }

        public override void Dispose()
        {
            // Disposes the timer before the base class; a second Dispose skips the timer because
            // the field has been nulled.
            if(myTimer !=null)
            {
                myTimer.Dispose();
                myTimer = null;
            }
            base.Dispose();
        }
        protected override object getValue()
        {
            return myCounter;
        }

        protected override FlatHandle getValueHandle(bool addRef)
        {
            return myShMemValue.GetHandle(addRef);
        }

        void onTimer(NodeTimer timer)
        {
            myCounter++;
            myShMemValue.Value = myCounter;
            FireChanged();
        }
    }
}
