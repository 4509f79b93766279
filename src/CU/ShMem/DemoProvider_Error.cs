/*
 * Demo provider whose only reply is one error value built when the instance is created: every
 * newly added link receives it at once. Refresh and removal do nothing, and Start and Stop only
 * toggle IsRunning.
 */
using System;
using System.Linq;

namespace CU.ShMem
{
    public class DemoProvider_Error : CU.ShMem.INodeProvider, System.IDisposable, CU.ShMem.INodeSvcLinkManagerListener
    {
        private CU.ShMem.TError err = new TError("Error from Error Provider");

        public static CU.ShMem.INodeProvider Construct()
        {
            return new DemoProvider_Error();
        }

        public void Dispose()
        {
            // Nulling the field after disposing makes a repeated Dispose a no-op.
            if (err != null)
            {
                err.Dispose();
                err = null;
            }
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
            link.SetReply(err.GetHandle());
        }

        public void OnRemoving(CU.ShMem.NodeSvcLink link)
        {
        }

        public void OnRefresh(CU.ShMem.NodeSvcLink link)
        {
        }
    }
}
