/*
 * Builds quote board definition topics. Its RTD ID comes from XLUdfInfo, parsed arguments pass
 * straight to the cell, and a failed parse yields an error topic with the parser's message.
 */
using XL.Common;

namespace XL.Rtd
{
    class QuoteBoardDefCellFactory : IRtdTopicFactory
    {
        public string RtdID => XLUdfInfo.QuoteBoard.FNDef.RtdID;

        public bool IsRtdID(string rtdID) => string.Equals(rtdID, RtdID, System.StringComparison.InvariantCultureIgnoreCase);

        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            var rq = TopicParser.Parse(topicArgs);

            if (rq is null)
            {
                return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
            }

            return new QuoteBoardDefCell(parent, topicID, rq);
        }

        private QuoteBoardDefCellParser TopicParser = new QuoteBoardDefCellParser();
    }
}
