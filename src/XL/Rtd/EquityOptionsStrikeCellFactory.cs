/*
 * Maps the "*OBSTE" topic name, matched without regard to case, to a strike cell. When parsing
 * fails it returns an error topic carrying the parser's message instead.
 */
using System;
using DORLABEX.Base;

namespace XL.Rtd
{
    class EquityOptionsStrikeCellFactory : IRtdTopicFactory
    {
        public string RtdID => "*OBSTE";
        
        public bool IsRtdID(string rtdID) => string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);

        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            XLEquityOptionStrikeParams rq = TopicParser.Parse(topicArgs);
            if( rq == null) {
                // The parser instance is shared by all Construct calls, so its error text
                // describes only the latest Parse and must be read right after it.
                return new RtdTopic_Error( parent, topicID, TopicParser.GetErrorText());
            }
            return new EquityOptionsStrikeCell(parent, topicID, rq);
        }
        
        private EquityOptionsStrikeCellParser TopicParser = new EquityOptionsStrikeCellParser();
    }
}
