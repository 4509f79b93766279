/*
 * Builds recognition cell topics for its RTD ID from parsed arguments, returning an error topic
 * with the parser's message when parsing fails.
 */
namespace XL.Rtd
{
    class IceChatCellFactory : IRtdTopicFactory
    {
        public string RtdID => "*ICERCGCELL";

        public bool IsRtdID(string rtdID) => string.Equals(rtdID, RtdID, System.StringComparison.InvariantCultureIgnoreCase);

        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            var rq = TopicParser.Parse(topicArgs);

            if (rq is null)
            {
                return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
            }

            return new IceChatCell(parent, topicID, rq);
        }

        /// <summary>
        /// Shared across calls, so the error flags reflect the latest parse.
        /// </summary>
        private IceChatCellParser TopicParser = new IceChatCellParser();
    }
}
