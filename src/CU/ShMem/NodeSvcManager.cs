/*
 * Keeps a per-thread map of NodeSvc objects by SvcID, links them to one IPtpSender at a time and
 * routes incoming link-reply, update and info messages to the service they name. Add and Remove
 * keep the map, each service's connection state and the listeners in step. OnConnected and
 * OnDisconnected walk all services inside one BeginSend/CommitSend pair before telling listeners.
 */
using System.Linq;

namespace CU.ShMem {
  /// <summary>
  /// Held in a HashSet, so a second Add of the same listener returns false. Callbacks must not add
  /// or remove listeners, since the set is enumerated directly while events are delivered.
  /// </summary>
  internal class NodeSvcManagerListeners {
    public bool Add(INodeSvcManagerListener listener) {
      return myListeners.Add(listener);
    }
    public bool Remove(INodeSvcManagerListener listener) {
      return myListeners.Remove(listener);
    }
    ////
    public void OnAdded(NodeSvcManager manager, NodeSvc svc) {
      foreach(var listener in myListeners) {
        listener.OnAdded(manager, svc);
      }
    }
    public void OnRemoving(NodeSvcManager manager, NodeSvc svc) {
      foreach(var listener in myListeners) {
        listener.OnRemoving(manager, svc);
      }
    }
    public void OnConnected(NodeSvcManager manager) {
      foreach(var listener in myListeners) {
        listener.OnConnected(manager);
      }
    }
    public void OnDisconnected(NodeSvcManager manager) {
      foreach(var listener in myListeners) {
        listener.OnDisconnected(manager);
      }
    }
    ////
    private System.Collections.Generic.HashSet<INodeSvcManagerListener> myListeners
    = new System.Collections.Generic.HashSet<INodeSvcManagerListener>();
  }
}

namespace CU.ShMem {
  //! Core object of Shmem-NodeSvc graph.
  public class NodeSvcManager : System.Collections.Generic.IEnumerable<NodeSvc>
  {
    //! Destroy all remaining services
    public void OnDeinit() {
      // Iterates a copied array so the loop still holds if a service's Deinit changes the map.
      foreach(var svc in myByID.Values.ToArray()) {
        svc.Deinit();
      }
    }
    ////
    public int Count { get { return myByID.Count; } }
    public NodeSvc Find(uint svcID) {
      NodeSvc svc;
      myByID.TryGetValue(svcID, out svc);
      return svc;
    }
    public bool Contains(uint svcID) { return myByID.ContainsKey(svcID); }
    public bool Contains(NodeSvc svc) { return myByID.ContainsKey(svc.SvcID); }
    /// <summary>
    /// A duplicate ID is refused with false and no callbacks. A new service is connected at once
    /// when a sender is already set, before listeners hear OnAdded.
    /// </summary>
    public bool Add(NodeSvc svc) {
      if(myByID.ContainsKey(svc.SvcID)) {
        return false;
      }
      myByID.Add(svc.SvcID, svc);
      if(myMsgSender != null)svc.OnConnected(myMsgSender);
      myListeners.OnAdded(this, svc);
      return true;
    }
    public bool Remove(NodeSvc svc) {
      if(!Contains(svc)) {
        return false;
      }
      // Listeners run before the service is disconnected and dropped, so during OnRemoving Find
      // still returns it.
      myListeners.OnRemoving(this, svc);
      svc.OnDisconnected();
      return myByID.Remove(svc.SvcID);
    }
    ////
    public bool AddListener(INodeSvcManagerListener listener) { return myListeners.Add(listener); }
    public bool RemoveListener(INodeSvcManagerListener listener) { return myListeners.Remove(listener); }
    ////
    public void OnDisconnected() {
      if(myMsgSender == null)return;
      // Services hear of the disconnect only when BeginSend succeeds, but the sender is cleared
      // and listeners are notified either way.
      if(myMsgSender.BeginSend()) {
        foreach(var svc in myByID.Values) {
          svc.OnDisconnected();
        }
        myMsgSender.CommitSend();
      }
      myMsgSender = null;
      myListeners.OnDisconnected(this);
    } // OnDisconnected()
    /// <summary>
    /// An equal sender changes nothing, and a new one first disconnects the old. Null stops after
    /// that step, so it acts as a plain disconnect.
    /// </summary>
    public void OnConnected(IPtpSender msgSender) {
      if(myMsgSender == msgSender)return;
      if(myMsgSender != null)OnDisconnected();
      myMsgSender = msgSender;
      if(myMsgSender == null)return;
      myMsgSender.BeginSend();
      foreach(var svc in myByID.Values) {
        svc.OnConnected(myMsgSender);
      }
      myMsgSender.CommitSend();
      myListeners.OnConnected(this);
    } // OnConnected()
    ////
    public bool IsConnected { get { return myMsgSender != null; } }
    ////
    public void OnMsgLinkRp(NodeMsg msg) {
      // A message naming an unknown service ID is dropped silently.
      var (_, svcID, linkID) = NodeMsgExt.ReadLinkRp(msg);
      var svc = Find(svcID);
      if(svc == null)return;
      svc.OnLinkRp(linkID);
    }
    public void OnMsgUpdate(NodeMsg msg) {
      var (_, svcID, dataHandle) = NodeMsgExt.ReadUpdate(msg);
      var svc = Find(svcID);
      if(svc == null)return;
      svc.OnLinkUpdate(dataHandle);
    }
    public void OnMsgUpdateSimpleValue(NodeMsg msg) {
      OnMsgUpdate(msg);
    }
    public void OnMsgInfo(NodeMsg msg) {
      var (_, svcID, dataHandle) = NodeMsgExt.ReadInfo(msg);
      var svc = Find(svcID);
      if(svc == null)return;
      svc.OnLinkInfo(dataHandle);
    }
    ////
    internal uint GetNextID() {
      // Counts up without lookups until the counter first wraps. The flag then stays set, and each
      // value is probed upward past IDs still in the map, skipping 0 when the probe wraps.
      // Example: after the wrap, with myNextID 0 and IDs 1 and 2 in use, the probe tries 1, 2, 3
      // and returns 3.
      uint id = ++myNextID;
      if(id != 0 && !myIsNextIDWrapped)return id;
      myIsNextIDWrapped = true;
      while(myByID.ContainsKey(id)) {
        if(++id == 0)++id;
      }
      myNextID = id;
      return id;
    }
    public NodeSvc[] GetActiveServices() { return myByID.Values.ToArray(); }
    ////
    public System.Collections.Generic.IEnumerator<NodeSvc> GetEnumerator() { return myByID.Values.GetEnumerator(); }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
    ////
    internal void OnCommonNodeTimer() {
      foreach(var svc in myByID.Values) {
        svc.OnCommonNodeTimer();
      }
    }
    ////
    private System.Collections.Generic.Dictionary<uint, NodeSvc> myByID = new System.Collections.Generic.Dictionary<uint, NodeSvc>();
    //
    private NodeSvcManagerListeners myListeners = new NodeSvcManagerListeners();
    //
    private IPtpSender myMsgSender;
    ////
    private uint myNextID;
    private bool myIsNextIDWrapped;
    ///////
    public static NodeSvcManager Instance { get { return getInstance(); } }
    internal static NodeSvcManager WeakInstance { get { return ourInstance; } }
    ////
    private static NodeSvcManager getInstance() {
      // The instance field is ThreadStatic, so each thread lazily gets its own manager with its
      // own services and IDs.
      if(ourInstance == null) {
        ourInstance = new NodeSvcManager();
      }
      return ourInstance;
    }
    ////
    [System.ThreadStatic]
    private static NodeSvcManager ourInstance;
  } // class NodeSvcManager
}
