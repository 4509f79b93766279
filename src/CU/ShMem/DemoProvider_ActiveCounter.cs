/*
 * Demo provider that, once a second, increments an integer counter, writes its decimal text into a
 * string value, puts both into a two-slot array and sends that array as the reply on every link
 * the link manager holds. A newly added link is logged and gets the bare counter as its first
 * reply, plus a fixed info string. The timer starts in the constructor and OnTimer does not read
 * IsRunning, so ticks run whether or not Start has been called.
 */
using CU.Logger;
using System;

namespace CU.ShMem
{
    public class DemoProvider_ActiveCounter : CU.ShMem.INodeProvider, System.IDisposable, CU.ShMem.INodeSvcLinkManagerListener
    {
        NodeTimer myTimer = null;
        CU.ShMem.TScalar<int> myCounter = null;
        CU.ShMem.TString myCounterAsString = null;
        CU.ShMem.TString myInfoString = null;
        /// <summary>
        /// Reply sent on each tick: slot 0 holds the counter and slot 1 its text.
        /// </summary>
        CU.ShMem.TVarArray myReply = null;

        public static CU.ShMem.INodeProvider Construct()
        {
            return new DemoProvider_ActiveCounter();
        }

        private DemoProvider_ActiveCounter()
        {
            // Auto-reset timer that fires OnTimer every 1000 ms.
            myTimer = CU.ShMem.NodeTimer.StartAutoReset(OnTimer, 1000, false);
            myCounter = new CU.ShMem.TScalar<int>();
            myCounterAsString = new CU.ShMem.TString();
            myInfoString = new CU.ShMem.TString("Dummy Info String");
            myReply = new CU.ShMem.TVarArray();
        }

        public void Dispose()
        {
            myTimer.Dispose();
            myCounter.Dispose();
            myCounterAsString.Dispose();
            myInfoString.Dispose();
            myReply.Dispose();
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
            Log.Write(string.Format("NodeSvcLink[{0}] added",link.ID));
            link.SetReply(myCounter.GetHandle());
            link.SetInfo(myInfoString.GetHandle());
        }

        public void OnRemoving(CU.ShMem.NodeSvcLink link)
        {
            Log.Write(string.Format("NodeSvcLink[{0}] removing", link.ID));
        }

        public void OnRefresh(CU.ShMem.NodeSvcLink link)
        {
            Log.Write(string.Format("NodeSvcLink[{0}] refresh", link.ID));
        }

        private void OnTimer(CU.ShMem.NodeTimer srcTimer)
        {
            // Send current timer value
            myCounter.Set(myCounter.Get() + 1);
            // Example: a counter at 4 becomes 5, and the string becomes "5".
            myCounterAsString.Value = myCounter.Value.ToString();
            
            foreach (var svcLink in CU.ShMem.NodeSvcLinkManager.Instance)
            {
                FlatHandle h0 = myCounter.GetHandle();
                FlatHandle h1 = myCounterAsString.GetHandle();
                // The array is refilled for each link with the same two handles, so every link
                // gets the same two values on a tick.
                myReply.Replace(0, h0);
                myReply.Replace(1, h1);
                FlatHandle h =  myReply.GetHandle();
                svcLink.SetReply(h);
                TVarView view = TVarView.FromHandle(h);
                Log.Write(string.Format("NodeSvcLink[{0}].SetReply({1})", svcLink.ID, view.ToString()));
            }
        }
    }
}
