/*
 * Maps the "*E" topic to an expression cell, or to an error topic with the parser's message when
 * parsing fails.
 */
namespace XL.Rtd
{
    class ExpressionCellFactory : IRtdTopicFactory
    {
        public string RtdID => "*E";
        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            var rq = TopicParser.Parse( topicArgs);
            if( rq == null) {
                return new RtdTopic_Error( parent, topicID, TopicParser.GetErrorText());
            }
            return new ExpressionCell(parent, topicID, rq);
        }
        
        private ExpressionCellParser TopicParser = new ExpressionCellParser();
    }
}
