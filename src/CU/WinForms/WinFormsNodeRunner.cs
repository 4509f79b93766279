using System;
using CU.ShMem;

namespace CU.WinForms
{
    /// <summary>
    /// Hosts a shared-memory Node on the WinForms UI thread, stepping it from a forms timer
    /// instead of a wait handle. Steps run once the thread's message loop is running.
    /// </summary>
    public class WinFormsNodeRunner : INodeRunner
    {
        private const int StepInterval = 20;

        private Node myNode;
        private ENodeRunState myRunState = ENodeRunState.Idle;
        private System.Windows.Forms.Timer myTimer;

        public bool Start(INodeSettings settings, bool waitToStart = false)
        {
            myRunState = ENodeRunState.Starting;
            myNode = new Node();
            if (!myNode.Init(settings, this))
            {
                myNode = null;
                myRunState = ENodeRunState.Error;
                return false;
            }
            myTimer = new System.Windows.Forms.Timer();
            myTimer.Interval = StepInterval;
            myTimer.Tick += OnTimer;
            myTimer.Start();
            myRunState = ENodeRunState.Running;
            return true;
        }

        public bool Start(bool waitToStart = false)
        {
            return Start(NodeSettings.GetGUI(), waitToStart);
        }

        public void Stop(int toutMs)
        {
            myRunState = ENodeRunState.Stopping;
            if (myTimer != null)
            {
                myTimer.Stop();
                myTimer.Tick -= OnTimer;
                myTimer.Dispose();
                myTimer = null;
            }
            if (myNode != null)
            {
                myNode.Deinit();
                myNode = null;
            }
            myRunState = ENodeRunState.Idle;
        }

        public void Stop()
        {
            Stop(0);
        }

        public void DoEvents()
        {
            myNode?.ExecuteStep();
        }

        public bool UsesWaitHandle { get { return false; } }

        public TNodeRunState RunState { get { return (TNodeRunState)myRunState; } }

        public Node Node { get { return myNode; } }

        private void OnTimer(object sender, EventArgs e)
        {
            myNode?.ExecuteStep();
        }
    }
}
