/*
 * Keeps one process-wide integer counter in a shared flat scalar and exposes it as a live cell for
 * the "*Counter" topic. Each constructed cell registers itself as the static instance and raises a
 * change at once. IncrementCounter adds to the shared value and then notifies only that registered
 * instance, so the host asks it for the new value. Disposing a cell clears the registration, and
 * later increments still update the value but notify no cell.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;

namespace XL.Rtd
{
    /// <summary>
    /// Allows to increment a counter by calling *Counter service;
    /// </summary>
    class CounterCell : RtdTopicBase
    {
        public CounterCell( IRtdTopicManager parent, int topicID) : base( parent, topicID)
        {
            ourInstance = this;

            FireChanged();
        }

        public override void Dispose()
        {
            ourInstance = null;
        }

        protected override object getValue()
        {
            // Every cell reads the same static scalar, so all "*Counter" topics show one shared
            // total.
            return ourFlatRtdUpdateCount.Value;
        }   

        protected override FlatHandle getValueHandle(bool addRef)
        {
            return ((TFlatObject)ourFlatRtdUpdateCount).GetHandle(addRef);
        }

        /// <summary>
        /// Reads, adds and writes back: with the counter at 5, IncrementCounter(3) stores 8 and
        /// then fires a change. The notification is skipped when no cell is registered.
        /// </summary>
        public static void IncrementCounter(int value) {
            int fromFlat = ourFlatRtdUpdateCount.Value;
            ourFlatRtdUpdateCount.Value = fromFlat + value;
            ourInstance?.FireChanged();
        }

        public static CounterCell Instance => ourInstance;

        private static CounterCell ourInstance;
        
        private static int ourRtdUpdateCount = 0;
        private static TScalar<int> ourFlatRtdUpdateCount = new TScalar<int>(0);
    }

    class CounterCellFactory : IRtdTopicFactory {
        public string RtdID => "*Counter";
        
        public bool IsRtdID(string rtdID) => string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);

        /// <summary>
        /// The topic arguments are ignored, since the counter takes no parameters.
        /// </summary>
        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs) {
            
            return new CounterCell(parent, topicID);
        }
    }
    
}
