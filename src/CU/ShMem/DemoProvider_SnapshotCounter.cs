/*
 * Demo provider that keeps one counter shared by all links. It bumps the counter each time a link
 * is added or refreshed and sends the new value as that link's reply.
 */
using System;

namespace CU.ShMem
{
    public class DemoProvider_SnapshotCounter : CU.ShMem.INodeProvider, System.IDisposable, CU.ShMem.INodeSvcLinkManagerListener
    {
        private CU.ShMem.TScalar<int> myCounter = new CU.ShMem.TScalar<int>();

        public static CU.ShMem.INodeProvider Construct()
        {
            return new DemoProvider_SnapshotCounter();
        }

        // Note: Construct() is registered to 'decoder' so need to mark Ctor private
        private DemoProvider_SnapshotCounter()
        {
        }

        public void Dispose()
        {
            myCounter.Release();
        }

        public bool Start()
        {
            IsRunning = true;
            return true;
        }

        public void Stop()
        {
            IsRunning = false;
        }

        public bool IsRunning { get; private set; }

        public void OnAdded(CU.ShMem.NodeSvcLink link)
        {
            // Example: adding links A and B gives replies 1 and 2, and refreshing A then sends 3
            // to A.
            myCounter.Set(myCounter.Get() + 1);
            link.SetReply(myCounter.GetHandle());
        }

        public void OnRemoving(CU.ShMem.NodeSvcLink link)
        {
        }

        public void OnRefresh(CU.ShMem.NodeSvcLink link)
        {
            OnAdded(link);
        }
    }
}
