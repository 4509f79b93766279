/*
 * Maps the "*ET" topic to a historic timeline cell. The arguments are parsed by a historic
 * timeline parser, and a failed parse gives an error topic with that parser's text.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;

namespace XL.Rtd {
    class ExpressionTimelineCell {
    }

    class ExpressionTimelineCellFactory : IRtdTopicFactory
    {
        public string RtdID => "*ET";
        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs) {
            var rq = TopicParser.Parse(topicArgs);
            if (rq == null) {
                return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
            }
            return new HistoricTimelineCell(parent, topicID, rq);
        }

        private HistoricTimelineCellParser TopicParser = new HistoricTimelineCellParser();
    }
}
