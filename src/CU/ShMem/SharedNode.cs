using System;

namespace CU.ShMem {

/// <summary>
/// A well-known node slot (the provider node, the GUI node) that code can use before and after
/// the node behind it comes or goes: work is queued onto the node's thread, and timers follow the
/// node when it changes.
/// </summary>
public class SharedNode {

    public static readonly SharedNode Provider = new SharedNode();
    public static readonly SharedNode GUI = new SharedNode();

    public event Action<SharedNode> NodeChanged;

    public Node Node { get; private set; }

    public bool IsNull => Node == null;

    public void Set(Node node) {
        if (Node == node) { return; }
        Node = node;
        NodeChanged?.Invoke(this);
    }

    public bool IsNodeThread => Node != null && !Node.InvokeRequired;

    /// <summary>
    /// Queued onto the node's thread; dropped when there is no node.
    /// </summary>
    public void Enqueue(TCallback0.DCallback cb) { Node?.Invoke(cb); }
    public void Enqueue<T>(TCallback1<T>.DCallback cb, T arg) { Node?.Invoke(cb, arg); }
    public void Enqueue<T1, T2>(TCallback2<T1, T2>.DCallback cb, T1 arg1, T2 arg2) { Node?.Invoke(cb, arg1, arg2); }
    public void Enqueue(Delegate cb, params object[] args) { Node?.Invoke(cb, args); }

    public SharedNodeTicker StartTicker(Action<SharedNodeTicker> callback, int interval) {
        return new SharedNodeTicker(this, interval, callback);
    }

    /// <summary>
    /// Null when there is no node yet.
    /// </summary>
    public SharedNodeTimer StartAutoResetTimer(Action<SharedNodeTimer> callback, int interval) {
        return SharedNodeTimer.Start(Node, interval, true, callback);
    }
}

} // namespace
