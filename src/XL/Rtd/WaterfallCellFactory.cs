/*
 * Creates waterfall topics: WaterfallCellParser checks the arguments, a null result becomes an
 * error topic carrying the parser's message, and a valid request becomes a WaterfallCell. IsRtdID
 * compares the identifier without regard to letter case.
 */
using CU;
using CU.ShMem;
using DORLABEX.Base;
using System;

namespace XL.Rtd
{
    class WaterfallCellFactory : IRtdTopicFactory
    {
        private WaterfallCellParser TopicParser = new WaterfallCellParser();
        public string RtdID { get { return "*ICEWaterfallCell"; } }

        public bool IsRtdID(string rtdID)
        {
            return string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);
        }


        #region IRtdTopicFactory
        public IRtdTopic Construct(IRtdTopicManager parent, int topicID, string[] topicArgs)
        {
            var rq = TopicParser.Parse(topicArgs);

            if (rq == null)
            {
                return new RtdTopic_Error(parent, topicID, TopicParser.GetErrorText());
            }
            else
            {
                return new WaterfallCell(parent, topicID, rq);
            }
        }
        #endregion
    }
}
