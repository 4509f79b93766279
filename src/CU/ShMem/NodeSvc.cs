/*
 * Client side of one service request. Init stores and references the request handle, takes a
 * nonzero id from NodeSvcManager and registers there with status Pending. When a connection is
 * handed in through OnConnected, the request is sent over it. The provider's link id arrives
 * through OnLinkRp, replies through OnLinkUpdate and info through OnLinkInfo, and the reply and
 * info paths notify the callback, the parent and the listener set in that order. Init must come
 * before OnConnected, because the link request is only sent while the service id is nonzero.
 * Deinit releases all handles, unlinks if linked and unregisters.
 */
using CU.Core;
using CU.Core.Test;
using CU.Logger;
using System;
using System.Collections.Generic;

namespace CU.ShMem
{
    //
    // A specific type of a service.
    //
    public class NodeSvc : CU.Core.CoreRefCountedBaseST, INodeSvc
    {
        // Client
        private FlatHandle myRqHandle;
        /// <summary>
        /// Current reply; it is Null until the first update and again after a disconnect.
        /// </summary>
        private FlatHandle myRpHandle;
        /// <summary>
        /// Holds the replaced reply only while change notifications run, so handlers can compare
        /// old and new; it is released right after.
        /// </summary>
        private FlatHandle myPrevRpHandle; // previous reply is released when not needed any more
        private FlatHandle myInfoHandle;
        private IPtpSender myMsgSender;
        private Action<INodeSvc> myOnChanged;
        private Action<INodeSvc> myOnInfo;
        private INodeSvcParent myParent;
        /// <summary>
        /// Set on Init and on every reply or info update.
        /// </summary>
        private DateTime myLastActivityTime;
        private NodeSvcListenerSet myListeners;
        private int myParentIndex;

        // Common
        private uint mySvcID = 0; // allocated by locally, unique for each MultipleNodeSvc
        /// <summary>
        /// Zero means not linked; IsLinked and Refresh test for it.
        /// </summary>
        private uint myLinkID = 0; // allocated by provider
        private TSvcType mySvcType;
        /// <summary>
        /// Pending after Init or connect, Fulfilled or Rejected per reply, and Inactive on failure,
        /// disconnect or Deinit.
        /// </summary>
        private ESvcStatusID myStatusID;
        /// <summary>
        /// Set for the duration of Deinit so that a nested Deinit call returns at once.
        /// </summary>
        private bool myInDeinit = false;

        // Construction/Destruction
        public NodeSvc()
            : base(1)
        {
            myListeners = new NodeSvcListenerSet();
            myStatusID = ESvcStatusID.Inactive;
        }

        public NodeSvc(TSvcType svcType, FlatHandle rqData, Action<INodeSvc> onChanged, Action<INodeSvc> onInfo = null)
            : base(1)
        {
            myListeners = new NodeSvcListenerSet();
            // A failed Init is not reported here; callers can check IsInitialized.
            Init(svcType, rqData, onChanged, onInfo);
        }

        public uint ID
        {
            get
            {
                return mySvcID;
            }
        }

        protected override void OnReleased()
        {
            // Tears down the service first, then drops every listener.
            Deinit();
            myListeners.Clear();
        }

        // INodeSvc
        public string SvcName
        {
            get
            {
                // Runtime type name, so a subclass reports its own name.
                return this.GetType().Name;
            }
        }

        public TSvcType SvcType
        {
            get
            {
                return mySvcType;
            }
        }

        public uint SvcID
        {
            get
            {
                return mySvcID;
            }
        }

        public uint LinkID
        {
            get
            {
                return myLinkID;
            }
        }

        public bool IsLinked
        {
            get
            {
                return myLinkID != 0;
            }
        }

        public FlatHandle RqHandle
        {
            get
            {
                return myRqHandle;
            }
        }

        public FlatHandle RpHandle
        {
            get
            {
                return myRpHandle;
            }
        }

        public FlatHandle PrevRpHandle
        {
            get
            {
                return myPrevRpHandle;
            }
        }

        public FlatHandle InfoHandle
        {
            get
            {
                return myInfoHandle;
            }
        }

        public TVarView RqVarView
        {
            get
            {
                return TVarView.FromHandle(myRqHandle);
            }
        }

        public TVarView RpVarView
        {
            get
            {
                return TVarView.FromHandle(myRpHandle);
            }
        }

        public TVarView PrevRpVarView
        {
            get
            {
                return TVarView.FromHandle(myPrevRpHandle);
            }
        }

        public TVarView InfoVarView
        {
            get
            {
                return TVarView.FromHandle(myInfoHandle);
            }
        }

        public bool IsError
        {
            get
            {
                return RpVarView.IsError;
            }
        }

        public TErrorView ErrorView
        {
            get
            {
                // Wraps the reply only when it is an error; otherwise returns TErrorView.Null.
                return IsError ? new TErrorView(RpHandle) : TErrorView.Null;
            }
        }

        public TSvcStatus Status
        {
            get
            {
                return myStatusID;
            }
        }

        public bool IsInitialized
        {
            get
            {
                // The service id is nonzero only between a successful registration and deinitSvc.
                return mySvcID != 0;
            }
        }

        public bool Init(TSvcType svcType, FlatHandle rqData, Action<INodeSvc> onChanged = null, Action<INodeSvc> onInfo = null)
        {
            // Deinit runs first, so calling Init again releases the earlier handles, unlinks and
            // unregisters before new values are stored.
            Deinit();

            // Common
            mySvcType = svcType;
            myRqHandle = rqData;
            // The service keeps its own reference; the caller still owns the one it passed.
            myRqHandle.AddRef();
            myOnChanged = onChanged;
            myOnInfo = onInfo;
            myStatusID = ESvcStatusID.Pending;
            updateLastActivityTime();

            if (!initSvc())
            {
                myStatusID = ESvcStatusID.Inactive;
                return false;
            }

            return true;
        }

        public void Deinit()
        {
            // Repeated or nested calls, and calls on an uninitialised service, do nothing.
            if (myInDeinit || !IsInitialized)
                return;

            // Callbacks are dropped before the handles go, so nothing in teardown reaches the
            // caller's delegates.
            myOnChanged = null;
            myOnInfo = null;
            myInDeinit = true;
            myStatusID = ESvcStatusID.Inactive;

            releaseAndNull(ref myRqHandle);
            releaseAndNull(ref myRpHandle);
            releaseAndNull(ref myInfoHandle);

            // Sends an unlink only if a link id was received and a sender is present; the id is
            // cleared either way.
            sendUnlinkRq();
            deinitSvc();

            myInDeinit = false;
        }

        public bool Refresh()
        {
            // Returns true whenever linked, even if no sender is set and nothing is sent.
            if (myLinkID == 0)
                return false;

            sendLinkRefresh();
            return true;
        }

        public bool Wait(int toutMs)
        {
            return NodeSvcUtil.WaitForReply(this, toutMs);
        }

        public bool WaitForReply(int toutMs)
        {
            return NodeSvcUtil.WaitForReply(this, toutMs);
        }

        // Common
        private bool initSvc()
        {
            mySvcID = NodeSvcManager.Instance.GetNextID();
            // A zero id means no id was available, and the service is then not registered.
            if (mySvcID == 0)
                return false;

            myStatusID = ESvcStatusID.Pending;
            NodeSvcManager.Instance.Add(this);
            return true;
        }

        private void deinitSvc()
        {
            NodeSvcManager.Instance.Remove(this);
            mySvcID = 0;
        }

        // Compliance with MultipleNodeSvc
        internal void OnConnected(IPtpSender msgSender)
        {
            // Handing in the same sender again is ignored, so a link request is not sent twice.
            if (myMsgSender == msgSender)
                return;

            myStatusID = ESvcStatusID.Pending;
            myMsgSender = msgSender;
            
            sendLinkRq();
        }

        internal void OnDisconnected()
        {
            myStatusID = ESvcStatusID.Inactive;

            // With a reply present, listeners are told of the disconnect with RpHandle Null and
            // PrevRpHandle holding the last reply, which is released afterwards. With no reply,
            // state is cleared without notification.
            if (!myRpHandle.IsNull)
            {
                myPrevRpHandle = myRpHandle;
                myRpHandle = FlatHandle.Null;
                myMsgSender = null;
                myLinkID = 0;
                fireChanged();
                releaseAndNull(ref myPrevRpHandle);
            }
            else
            {
                myMsgSender = null;
                myLinkID = 0;
            }
        }

        public bool IsConnected
        {
            get
            {
                return myMsgSender != null;
            }
        }

        internal void OnLinkRp(uint linkID)
        {
            myLinkID = linkID;
        }

        internal void OnLinkUpdate(FlatHandle rpData)
        {
            // The incoming handle is adopted without AddRef; the old reply is kept in PrevRpHandle
            // during notification and then released. Status becomes Rejected if the new reply is
            // an error, otherwise Fulfilled.
            myPrevRpHandle = myRpHandle;
            myRpHandle = rpData;
            myStatusID = IsError ? ESvcStatusID.Rejected : ESvcStatusID.Fulfilled;
            fireChanged();
            releaseAndNull(ref myPrevRpHandle);
            updateLastActivityTime();
        }

        internal void OnLinkInfo(FlatHandle infoData)
        {
            // Releases the previous info, then adopts the incoming handle; unlike replies, no
            // previous value is kept.
            releaseAndNull(ref myInfoHandle);
            myInfoHandle = infoData;
            fireInfo();
            updateLastActivityTime();
        }

        private void fireChanged()
        {
            // Order: own delegate, then parent, then listener set.
            if (myOnChanged != null)
                myOnChanged(this);
            if (myParent != null)
                myParent.OnChanged(this);
            myListeners.FireOnChanged(this);
        }

        private void fireInfo()
        {
            if (myOnInfo != null)
                myOnInfo(this);
            if (myParent != null)
                myParent.OnInfo(this);
            myListeners.FireOnInfo(this);
        }

        // INodeSvc members
        public INodeSvcParent Parent
        {
            get
            {
                return myParent;
            }

            set
            {
                myParent = value;
            }
        }

        public int ParentIndex
        {
            get
            {
                return myParentIndex;
            }

            set
            {
                myParentIndex = value;
            }
        }

        public INodeSvcListenerSet Listeners
        {
            get
            {
                return myListeners;
            }
        }

        // Common housekeeping
        internal void OnCommonNodeTimer()
        {
        }

        private void sendLinkRq()
        {
            if (mySvcID == 0 || myMsgSender == null)
                return;

            // Extra reference for the outgoing message; it is given back if the send fails.
            myRqHandle.AddRef();
            ushort svcClientID = myRqHandle.UserID;

            if (!myMsgSender.SendLinkRq(mySvcID, myRqHandle))
            {
                myRqHandle.Release();
                return ;
            }
        }

        private void sendLinkRefresh()
        {
            // Local copy so the null check and the call use the same sender.
            var msgSender = myMsgSender;
            if (msgSender == null)
                return;

            msgSender.SendRefreshRq(myLinkID);
        }

        private void sendUnlinkRq()
        {
            if (myLinkID == 0)
                return;
            var msgSender = myMsgSender;
            if (msgSender != null)
                msgSender.SendUnlinkRq(myLinkID);

            myLinkID = 0;
        }

        // Private
        private static void releaseAndNull(ref FlatHandle h)
        {
            // Resetting to Null after release keeps the field from pointing at a handle it no
            // longer owns.
            h.Release();
            h = FlatHandle.Null;
        }

        #region Last activity time
        public DateTime LastActivityTime
        {
            get
            {
                return myLastActivityTime;
            }
        }

        private void updateLastActivityTime()
        {
            myLastActivityTime = DateTime.UtcNow;
        }
        #endregion
    }

}
