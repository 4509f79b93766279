/*
 * Creates historic timeline topics for the ID "*HT". Arguments the parser rejects produce an error
 * topic carrying its message; otherwise a HistoricTimelineCell is built.
 */
namespace XL.Rtd {
	class HistoricTimelineCellFactory : IRtdTopicFactory {
		HistoricTimelineCellParser TopicParser = new HistoricTimelineCellParser();

		public string RtdID {
			get { return "*HT"; }
		}

		public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs) {
			var valueParams = TopicParser.Parse(topicArgs);
			if (valueParams==null) {
				return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
			}
			return new HistoricTimelineCell(parent, topicID, valueParams);
		}
	}
}
