/*
 * Maps the "*FC" topic, matched without regard to case, to a formula cell, or to an error topic
 * with the shared parser's latest message.
 */
using System;

namespace XL.Rtd
{
    class FormulaCellFactory : IRtdTopicFactory
    {
        public string RtdID => "*FC";
        
        public bool IsRtdID(string rtdID) => string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);

        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            var rq = TopicParser.Parse(topicArgs);
            if( rq == null) {
                return new RtdTopic_Error( parent, topicID, TopicParser.GetErrorText());
            }
            return new FormulaCell(parent, topicID, rq);
        }
        
        private FormulaCellParser TopicParser = new FormulaCellParser();
    }
}
