/*
 * Builds fixed-income cell topics for its RTD ID. Arguments go through one shared parser, and a
 * failed parse yields an error topic that carries that parser's error text instead of a live cell.
 */
namespace XL.Rtd
{
    class FixedIncomeCellFactory : IRtdTopicFactory
    {
        public string RtdID => "*PC";

        public bool IsRtdID(string rtdID) => string.Equals(rtdID, RtdID, System.StringComparison.InvariantCultureIgnoreCase);

        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            var rq = TopicParser.Parse(topicArgs);

            if (rq is null)
            {
                return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
            }

            return new FixedIncomeCellS(parent, topicID, rq, TopicParser.LastCallerCell);
        }

        /// <summary>
        /// One parser instance serves every Construct call, so its LastCallerCell and error text
        /// describe only the most recent parse.
        /// </summary>
        private FixedIncomeCellParser TopicParser = new FixedIncomeCellParser();
    }
}
