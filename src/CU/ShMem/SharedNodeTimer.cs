/*
 * Wraps a NodeTimer so that it is created and disposed on the Node's own thread, with Start and
 * Stop going through Node.Invoke when InvokeRequired. Starting first discards the previous
 * NodeTimer, so at most one is held. A tick from any other NodeTimer disposes that timer instead
 * of calling back.
 */
using System;

namespace CU.ShMem {

public class SharedNodeTimer : IDisposable {

    public static SharedNodeTimer Start(Node node, int interval, bool isAutoReset,
            Action<SharedNodeTimer> callback) {
        var that = new SharedNodeTimer();
        that.Node = node; that.Interval = interval;
        that.IsAutoReset = isAutoReset; that.Callback = callback;
        return that.Start() ? that : null;
    }

    public bool Start() {
        // True only means these checks passed and the start was dispatched; IsRunning shows
        // whether NodeTimer.Start actually succeeded.
        if (Node == null || Callback == null || Interval <= 0) { return false; }
        if (Node.InvokeRequired) { Node.Invoke(onNodeStart); }
        else { onNodeStart(); }
        return true;
    }
    public void Stop() {
        if (Node == null || myNodeTimer == null) { return; }
        if (Node.InvokeRequired) { Node.Invoke(onNodeStop); }
        else { onNodeStop(); }
    }
    public void Dispose() { Stop(); }

    public bool IsRunning { get { return myNodeTimer != null; } }
    public Node Node { get; set; }
    public Action<SharedNodeTimer> Callback { get; set; }
    public int Interval { get; set; }
    public bool IsAutoReset { get; set; }

    private void onNodeStart() {
        onNodeStop();
        var timer = new NodeTimer();
        if (timer.Start(onNodeTimer, Interval, IsAutoReset)) { myNodeTimer = timer; }
    }
    private void onNodeStop() {
        if (myNodeTimer != null) { myNodeTimer.Dispose(); myNodeTimer = null; }
    }

    private void onNodeTimer(NodeTimer t) {
        if (t != myNodeTimer) { t.Dispose(); return; }
        if (Callback != null) { Callback(this); }
    }

    private NodeTimer myNodeTimer;
}

} // namespace
