/*
 * Fires a callback at an interval by keeping one auto-reset timer on a SharedNode and replacing it
 * whenever that node raises NodeChanged. The timer is also replaced when the interval changes
 * while a timer exists. The constructor subscribes and then calls the change handler itself, so
 * the first timer starts at once. Start and Stop only set a flag that gates the callback; the
 * timer keeps ticking until Dispose stops it and unsubscribes.
 */
using System;

namespace CU.ShMem {

public class SharedNodeTicker : IDisposable {

    public SharedNodeTicker(SharedNode sharedNode, int interval, Action<SharedNodeTicker> callback) {
        mySharedNode = sharedNode; myInterval = interval; myCallback = callback;
        CreationTickCount = System.Environment.TickCount;
        CreationDateTime = System.DateTime.Now;
        myIsRunning = true; mySharedNodeTimer = null;
        mySharedNode.NodeChanged += onNodeChanged; onNodeChanged(sharedNode);
    }
    public void Dispose() {
        stop();
        if (mySharedNode != null) {
            mySharedNode.NodeChanged -= onNodeChanged;
            mySharedNode = null;
        }
    }

    public void Start() { IsRunning = true; }
    public void Stop() { IsRunning = false; }

    public bool IsRunning { get { return myIsRunning; } set { myIsRunning = value; } }

    public int Interval { get { return myInterval; } set { setInterval(value); } }
    private void setInterval(int interval) {
        if (myInterval == interval) { return; }
        myInterval = interval;
        // Restarts the live timer so the new interval takes effect.
        if (mySharedNodeTimer != null) {
            stop(); start();
        }
    }
    public int CreationTickCount { get; private set; }
    public DateTime CreationDateTime { get; private set; }

    private void onNodeChanged(SharedNode obj) {
        // Events for another node are ignored; for this node the current timer is discarded and a
        // fresh one started.
        if (obj != mySharedNode) { return; }
        stop(); start();
    }
    private void onSharedNodeTick(SharedNodeTimer src) {
        // Comparing src with the current timer drops late ticks from a timer that stop/start has
        // already replaced.
        if (mySharedNodeTimer == src && myIsRunning && myCallback != null) {
            myCallback.Invoke(this);
        }
    }

    private void start() {
        mySharedNodeTimer = mySharedNode.StartAutoResetTimer(onSharedNodeTick, myInterval);
    }
    private void stop() {
        if (mySharedNodeTimer != null) {
            mySharedNodeTimer.Dispose(); mySharedNodeTimer = null;
        }
    }

    private SharedNode mySharedNode;
    private int myInterval;
    /// <summary>
    /// Volatile so each tick reads the latest value written by Start or Stop.
    /// </summary>
    private volatile bool myIsRunning;
    private Action<SharedNodeTicker> myCallback;
    private SharedNodeTimer mySharedNodeTimer;

}

} // namespace
