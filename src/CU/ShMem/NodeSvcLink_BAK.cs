/*
 * Provider-side link like NodeSvcLink, except that replies pass through a FlatHandleThrottler.
 * SetReply sends at once only when the throttler's Set reports true; otherwise the reply waits
 * until OnCommonNodeTimer calls FlushReply, which sends whatever the throttler hands back. Sending
 * follows the same pattern as NodeSvcLink, except that the extra reference on success is taken
 * only for replies that are not simple values. Deinit releases the request and reply handles,
 * including any pending reply, and zeroes both ids.
 */
using CU.Logger;

namespace CU.ShMem
{
    // Variant of NodeSvcLink that throttles replies and flushes the pending one on the common node timer.
    public class NodeSvcLink_BAK
    {
        // Provider
        private FlatHandle myRqData;
        private FlatHandle myRpData;
        private FlatHandle myInfoData;
        private IPtpSender myMsgSender;
        private uint mySvcID;
        private uint myLinkID;
        /// <summary>
        /// The result of Set decides whether SetReply sends now; Get yields a handle only when one
        /// is waiting to be flushed.
        /// </summary>
        private FlatHandleThrottler myPendingRpData = new FlatHandleThrottler();

        public NodeSvcLink_BAK(IPtpSender msgSender, FlatHandle rqData, uint svcID)
        {
            myRqData = rqData;
            myRpData = FlatHandle.Null;
            myMsgSender = msgSender;
            mySvcID = svcID;
            myLinkID = NodeSvcLinkManager.Instance.GetNextID();
            if (myMsgSender != null)
                myMsgSender.SendLinkRp(mySvcID, myLinkID);
        }

        private static ushort safeNodeID { get { return Node.Instance == null ? (ushort)0 : Node.Instance.ID; } }
        private static string safeNodeStrID { get { return Node.Instance == null ? "null" : Node.Instance.ID.ToString(); } }

        public string StrID
        {
            get
            {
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
            releaseRqData();
            releaseRpData();
            myMsgSender = null;
            mySvcID = 0;
            myLinkID = 0;
        }

        public bool IsSender(IPtpSender msgSender)
        {
            return msgSender == myMsgSender;
        }

        // This API is exposed to providers
        public void SetReply(FlatHandle rpData)
        {
            // A false result defers the send, and the handle stays with the throttler for the next
            // timer flush.
            if (!myPendingRpData.Set(rpData))
                return;

            sendReply(rpData);
        }

        private void FlushReply()
        {
            FlatHandle rpData;
            // Nothing pending means nothing to send on this tick.
            if (!myPendingRpData.Get(out rpData))
                return;

            sendReply(rpData);
        }

        private void sendReply(FlatHandle rpData)
        {
            // Releasing the current reply also drains the throttler; see releaseRpData.
            releaseRpData();
            myRpData = rpData;

            var relToRepit = rpData.IsSimpleValue;
            if (myMsgSender != null && myMsgSender.SendUpdate(mySvcID, myRpData, relToRepit))
            {
                if (myRpData.NotNull)
                {
                    // Simple values get no extra reference here, whereas NodeSvcLink adds one for
                    // any non-null reply.
                    if (!relToRepit)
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
            // A reply still held by the throttler is fetched into the field and released too. This
            // keeps a deferred handle from staying referenced after the reply is replaced or the
            // link is torn down.
            if (myPendingRpData.Get(out myRpData))
                FlatHandle.Release(ref myRpData);
        }

        private void releaseInfoData()
        {
            FlatHandle.Release(ref myInfoData);
        }

        internal void OnCommonNodeTimer()
        {
            // Called on the common node timer; this is the only place deferred replies are sent.
            FlushReply();
        }
    }
}
