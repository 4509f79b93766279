/*
 * Per-thread registry of NodeSvcProxy objects keyed by ID, filled by NodeSvcProxy.Init and emptied
 * by Deinit. A duplicate ID is refused with false.
 */
namespace CU.ShMem {
  //! Core object of Shmem-NodeSvcProxy relationship.
  public class NodeSvcProxyManager {
    ////
    public int Count { get { return myByID.Count; } }
    public NodeSvcProxy Find(uint id) {
      NodeSvcProxy svc;
      myByID.TryGetValue(id, out svc);
      return svc;
    }
    public bool Contains(uint id) { return myByID.ContainsKey(id); }
    public bool Contains(NodeSvcProxy svc) { return myByID.ContainsKey(svc.ID); }
    public bool Add(NodeSvcProxy svc) {
      if(myByID.ContainsKey(svc.ID)) {
        return false;
      }
      myByID.Add(svc.ID, svc);
      return true;
    }
    public bool Remove(NodeSvcProxy svc) {
      if(!Contains(svc)) {
        return false;
      }
      return myByID.Remove(svc.ID);
    }
    ////
    internal uint GetNextID() {
      // Uses the same scheme as the service manager: plain increments until the counter wraps,
      // then probing past IDs in use. Example: after the wrap, with myNextID 4 and ID 5 taken, the
      // next call returns 6.
      uint id = ++myNextID;
      if(id != 0 && !myIsNextIDWrapped)return id;
      myIsNextIDWrapped = true;
      while(myByID.ContainsKey(id)) {
        if(++id == 0)++id;
      }
      myNextID = id;
      return id;
    }
    ////
    private System.Collections.Generic.Dictionary<uint, NodeSvcProxy> myByID
    = new System.Collections.Generic.Dictionary<uint, NodeSvcProxy>();
    ////
    private uint myNextID;
    private bool myIsNextIDWrapped;
    ///////
    public static NodeSvcProxyManager Instance { get { return getInstance(); } }
    ////
    private static NodeSvcProxyManager getInstance() {
      // The field is ThreadStatic, so proxies made on different threads never share a registry or
      // an ID sequence.
      if(ourInstance == null) {
        ourInstance = new NodeSvcProxyManager();
      }
      return ourInstance;
    }
    ////
    [System.ThreadStatic]
    private static NodeSvcProxyManager ourInstance;
  } // class NodeSvcProxyManager
}
