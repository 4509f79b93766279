/*
 * Factory for the ticker test topic: it matches "*Ticker" in any letter case and builds a
 * TickerCell without reading the arguments.
 */
using CU;
using System;

namespace XL.Rtd
{
    class TickerCellFactory : IRtdTopicFactory
    {
        public string RtdID { get { return "*Ticker"; } }

        public bool IsRtdID(string rtdID)
        {
            return string.Equals(rtdID, RtdID,StringComparison.InvariantCultureIgnoreCase);
        }

        #region IRtdTopicFactory
        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            return new TickerCell(parent, topicID, topicArgs);
        }

        #endregion
    }
}
