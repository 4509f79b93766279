using System;

namespace DORVEVO.ShMem
{
    /// <summary>
    /// A provider that accepts links but never sets a reply or info on them.
    /// </summary>
    public class DemoProvider_Empty : DORVEVO.ShMem.INodeProvider, System.IDisposable, DORVEVO.ShMem.INodeSvcLinkManagerListener
    {
        public static DORVEVO.ShMem.INodeProvider Construct()
        {
            return new DemoProvider_Empty();
        }

        public void Dispose()
        {
        }

        public bool Start()
        {
            // Start always succeeds; this provider has nothing to set up.
            IsRunning = true;
            return true;
        }

        public void Stop()
        {
            IsRunning = false;
        }

        public bool IsRunning { get; private set; }

        public void OnAdded(DORVEVO.ShMem.NodeSvcLink link)
        {
        }

        public void OnRemoving(DORVEVO.ShMem.NodeSvcLink link)
        {
        }

        public void OnRefresh(DORVEVO.ShMem.NodeSvcLink link)
        {
        }
    }
}
