/*
 * Minimal provider that only tracks a running flag: Start sets it and always reports success, and
 * Stop clears it. Link add, remove and refresh events and Dispose do nothing, so links never
 * receive a reply or info from it.
 */
using System;

namespace CU.ShMem
{
    public class DemoProvider_Empty : CU.ShMem.INodeProvider, System.IDisposable, CU.ShMem.INodeSvcLinkManagerListener
    {
        public static CU.ShMem.INodeProvider Construct()
        {
            return new DemoProvider_Empty();
        }

        public void Dispose()
        {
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
        }

        public void OnRemoving(CU.ShMem.NodeSvcLink link)
        {
        }

        public void OnRefresh(CU.ShMem.NodeSvcLink link)
        {
        }
    }
}
