/*
 * Maps the "*PRDLIM" topic, matched without regard to case, to a limits cell. This factory never
 * returns an error topic, and with the current parser every cell gets report type 0.
 */
using System;

namespace XL.Rtd
{
    class FixedIncomeLimitsCellFactory : IRtdTopicFactory
    {
        public string RtdID => "*PRDLIM";
        
        public bool IsRtdID(string rtdID) => string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);

        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            var reportType = TopicParser.Parse(topicArgs);
            return new FILimitsCell(parent, topicID, reportType);
        }
        
        private FixedIncomeLimitsCellParser TopicParser = new FixedIncomeLimitsCellParser();
    }
}
