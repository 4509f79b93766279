/*
 * Provider-side end of a link. Construction takes the request handle, the sender and the client's
 * service id, allocates a link id from NodeSvcLinkManager and, when a sender exists, sends the
 * pair back at once. Providers then push data through SetReply and SetInfo. Each of these releases
 * the previous handle, adopts the new one without AddRef, sends it tagged with the service id, and
 * adds one reference when the send succeeds on a non-null handle. Deinit releases the request,
 * reply and info handles and zeroes both ids.
 */
using CU.Logger;

namespace CU.ShMem
{
    // This time node svc link does not use IRefObj. Source is delegated by svc manager,
    // and life time is controlled through explicit Deinit() call by owner.
    public class NodeSvcLink
    {
        // Provider
        private FlatHandle myRqData;
        private FlatHandle myRpData;
        private FlatHandle myInfoData;
        private IPtpSender myMsgSender;
        private uint mySvcID;
        private uint myLinkID;


        public NodeSvcLink(IPtpSender msgSender, FlatHandle rqData, uint svcID)
        {
            // The request handle is adopted as passed, without AddRef, and Deinit releases it.
            myRqData = rqData;
            myRpData = FlatHandle.Null;
            myMsgSender = msgSender;
            mySvcID = svcID;
            myLinkID = NodeSvcLinkManager.Instance.GetNextID();
            // With no sender, the link id is still allocated but nothing is sent.
            if (myMsgSender != null)
                myMsgSender.SendLinkRp(mySvcID, myLinkID);
            logHandle(StrID + ".RqData", myRqData);
        }

        /// <summary>
        /// Falls back to 0 when no Node instance exists, so StrID works before a node is set up.
        /// </summary>
        private static ushort safeNodeID { get { return Node.Instance == null ? (ushort)0 : Node.Instance.ID; } }
        private static string safeNodeStrID { get { return Node.Instance == null ? "null" : Node.Instance.ID.ToString();  } }

        public string StrID
        {
            get
            {
                // Example: node 3 with link 7 gives "NodeSvcLink[3:7]".
                return string.Format("NodeSvcLink[{0}:{1}]", safeNodeID, myLinkID);
            }
        }

        private void logHandle(string s, FlatHandle h)
        {
            TVarView view = TVarView.FromHandle(h);
            Log.Write(s, view.ToString());
        }

        public uint ID
        {
            get
            {
                return myLinkID;
            }
        }

        public uint SvcID
        {
            get
            {
                return mySvcID;
            }
        }

        public FlatHandle RqData
        {
            get
            {
                return myRqData;
            }
        }

        public FlatHandle RpData
        {
            get
            {
                return myRpData;
            }
        }

        internal IPtpSender MsgSender
        {
            get
            {
                return myMsgSender;
            }
        }

        public void Deinit()
        {
            // Info data is released here as well.
            releaseInfoData();
            releaseRqData();
            releaseRpData();
            myMsgSender = null;
            // Zeroed ids make ID and SvcID read 0 after teardown.
            mySvcID = 0;
            myLinkID = 0;
        }

        public bool IsSender(IPtpSender msgSender)
        {
            // Reference comparison, because == on interface types compares references.
            return msgSender == myMsgSender;
        }

        // This API is exposed to providers
        public void SetReply(FlatHandle rpData)
        {
            TVarView view = TVarView.FromHandle(rpData);
            Log.Write(string.Format("Reply set: {0}", view));
          
            releaseRpData();
            myRpData = rpData;

            // IsSimpleValue of the new reply is passed to SendUpdate along with it.
            var relToRepit = rpData.IsSimpleValue;
            // If the send fails, or there is no sender, the link keeps only the reference the
            // caller handed over.
            if (myMsgSender != null && myMsgSender.SendUpdate(mySvcID, myRpData, relToRepit))
            {
                if (myRpData.NotNull)
                {
                    myRpData.AddRef();
                }
            }
        }

        // This API is exposed to providers
        public void SetInfo(FlatHandle infoData)
        {
            releaseInfoData();
            myInfoData = infoData;

            if (myMsgSender != null && myMsgSender.SendInfo(mySvcID, myInfoData))
            {
                if (myInfoData.NotNull)
                {
                    myInfoData.AddRef();
                }
            }
        }

        private void releaseRqData()
        {
            FlatHandle.Release(ref myRqData);
        }

        private void releaseRpData()
        {
            FlatHandle.Release(ref myRpData);
        }

        private void releaseInfoData()
        {
            FlatHandle.Release(ref myInfoData);
        }

        internal void OnCommonNodeTimer()
        {
        }
    }
}
