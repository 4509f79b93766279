/*
 * Maps the "*OBSYE" topic, matched without regard to case, to an option symbol cell. It falls back
 * to an error topic holding the shared parser's latest message when parsing fails.
 */
using System;
using DORLABEX.Base;

namespace XL.Rtd
{
    class EquityOptionsSymbolFactory : IRtdTopicFactory
    {
        public string RtdID => "*OBSYE";
        
        public bool IsRtdID(string rtdID) => string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);

        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            XLEquityOptionSymbolParams rq = TopicParser.Parse(topicArgs);
            if( rq == null) {
                return new RtdTopic_Error( parent, topicID, TopicParser.GetErrorText());
            }
            return new EquityOptionsSymbol(parent, topicID, rq);
        }
        
        private EquityOptionsSymbolParser TopicParser = new EquityOptionsSymbolParser();
    }
}
