/*
 * Turns the arguments of a historic-data RTD topic into a topic object. HistoricCellParser does
 * the parsing; a null result becomes an error topic with the parser's text, a time-series request
 * becomes a TimeSeriesCell, and any other request becomes a HistoricCell.
 */
using CU;
using DORLABEX.Base;
using XL.Common;

namespace XL.Rtd
{
    class HistoricCellFactory : IRtdTopicFactory
    {
        private HistoricCellParser TopicParser = new HistoricCellParser();
        public string RtdID { get { return "*H"; } }

        #region IRtdTopicFactory

        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            var rq = TopicParser.Parse(topicArgs);
            if(rq == null)
            {
                return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
            }
            if (rq is XLTimeSeriesCellParams)
            {
                return new TimeSeriesCell(parent, topicID, (XLTimeSeriesCellParams)rq);
            }
            else 
            {
                return new HistoricCell(parent, topicID, (XLDataPointParams)rq);
            }
        }
        #endregion
    }
}
