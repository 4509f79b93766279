/*
 * Records which handles were sent to one remote node, holding one reference per handle while it
 * stays in the send set.
 */
using System;
using CU.Core;

namespace CU.ShMem {
    public unsafe class FlatHandleRemoteManager_SingleNode {
        public readonly UInt16 RemoteNodeID;
        private FlatHandleSet mySendSet;
        private FlatHandleSet myRecvSet;
        public FlatHandleRemoteManager_SingleNode(UInt16 remoteNodeID) {
            RemoteNodeID = remoteNodeID;
            mySendSet = new FlatHandleSet();
            myRecvSet = new FlatHandleSet();
        }

        public void OnSent(FlatHandle h) {
            if (h.IsNull) {
                return;
            }
            // Removing and then re-adding keeps each handle in the set once; only a handle not
            // already present takes a reference.
            bool alreadySent = mySendSet.Remove(h);
            if (!alreadySent) {
                h.AddRef();
            }
            mySendSet.Add(h);
        }

        public void OnSentReleased(FlatHandle h) {
            if (h.IsNull) {
                return;
            }
            // Releasing a handle that is not in the set does nothing, so repeated releases drop
            // the reference at most once.
            if (mySendSet.Remove(h)) {
                h.Release();
            }
        }

        public void OnReleaseAllSent() {
        }

        public void OnReceived(FlatHandle h) {
        }

        public void OnReceivedReleased(FlatHandle h) {
        }
    }
}
