using CU;
using CU.ShMem;
using CU.ShMem.XLApi;
using DORLABEX.Base;
using DORLABEX.Base.XLApi;
using System;
using XL.Common.API.Rtd;
using XL.Common.Debugging;

namespace XL.Rtd
{
    /// <summary>
    /// Factory for "*ICEWaterfallCell" topics. The id match ignores case.
    /// </summary>
    class WaterfallCellFactory : IRtdTopicFactory
    {
        private WaterfallCellParser TopicParser = new WaterfallCellParser();
        public string RtdID { get { return "*ICEWaterfallCell"; } }

        public bool IsRtdID(string rtdID)
        {
            return string.Equals(rtdID, RtdID, StringComparison.InvariantCultureIgnoreCase);
        }


        #region IRtdTopicFactory
        /// <summary>
        /// The parser is shared, so the error text reflects the latest Parse only.
        /// </summary>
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
