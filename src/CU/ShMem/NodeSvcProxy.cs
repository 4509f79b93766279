/*
 * Wraps another INodeSvc, holding a reference on it and listening to it, and re-announces its
 * change and info events as coming from the proxy. Each Init takes a fresh ID from the per-thread
 * NodeSvcProxyManager and registers there. Deinit undoes the subscription, the reference and the
 * registration. Reads forward to the inner service only while initialised and return defaults
 * otherwise.
 */
using CU.Core;

namespace CU.ShMem {
  //! Service duplicator; all methods delegate to the inner service, ref-counted.
  public class NodeSvcProxy : CoreRefCountedBaseST, INodeSvc, INodeSvcListener
  {
    ////
    public NodeSvcProxy(INodeSvc inner = null
        , System.Action<INodeSvc> onChanged = null, System.Action<INodeSvc> onInfo = null
      ) : base() {
      Init(inner, onChanged, onInfo);
    }
    ////
    protected override void OnReleased() { Deinit(); }
    ////
    public bool Init(INodeSvc inner
        , System.Action<INodeSvc> onChanged = null, System.Action<INodeSvc> onInfo = null
      ) {
      // The new inner is referenced before Deinit releases the old one, so re-initialising with
      // the same service never drops its count to zero in between.
      if(inner != null)inner.AddRef();
      Deinit();
      myID = NodeSvcProxyManager.Instance.GetNextID();
      NodeSvcProxyManager.Instance.Add(this);
      myInner = inner; myOnChanged = onChanged; myOnInfo = onInfo;
      // A fresh listener set means subscribers from before a re-Init are not carried over.
      myListeners = new NodeSvcListenerSet();
      myInner?.Listeners.Add(this);
      // An already resolved inner fires only the proxy's own changed callback here, not the parent
      // or the listeners.
      if(Status.IsResolved)myOnChanged?.Invoke(this);
      return myInner != null;
    }
    ////
    public void Deinit() {
      // Callbacks are cleared first so none of them fires during teardown.
      myOnChanged = null; myOnInfo = null;
      myInner?.Listeners.Remove(this);
      myInner?.Release(); myInner = null;
      NodeSvcProxyManager.Instance.Remove(this);
      myListeners.Clear();
    }
    ////
    public uint ID { get { return myID; } }
    public string SvcName { get { return IsInitialized ? myInner.SvcName : null; } }
    public bool IsInitialized { get { return myID != 0 && myInner != null; } }
    public TSvcStatus Status { get { return IsInitialized ? myInner.Status : default; } }
    //
    public FlatHandle RqHandle { get { return IsInitialized ? myInner.RqHandle : default; } }
    public FlatHandle RpHandle { get { return IsInitialized ? myInner.RpHandle : default; } }
    public FlatHandle InfoHandle { get { return IsInitialized ? myInner.InfoHandle : default; } }
    //
    public TVarView RqVarView { get { return IsInitialized ? myInner.RqVarView : default; } }
    public TVarView RpVarView { get { return IsInitialized ? myInner.RpVarView : default; } }
    public TVarView InfoVarView { get { return IsInitialized ? myInner.InfoVarView : default; } }
    //
    public INodeSvcParent Parent { get { return myParent; } set { myParent = value; } }
    public int ParentIndex { get { return myParentIndex; } set { myParentIndex = value; } }
    //
    public INodeSvcListenerSet Listeners { get { return myListeners; } }
    //
    public bool IsError { get { return IsInitialized && myInner.IsError; } }
    public TErrorView ErrorView { get { return IsError ? myInner.ErrorView : default; } }
    //
    public System.DateTime LastActivityTime { get { return IsInitialized ? myInner.LastActivityTime : System.DateTime.MinValue; } }
    ////
    protected INodeSvc Inner { get { return myInner; } }
    /// <summary>
    /// The sender argument is ignored. The callback, the parent and the listeners all receive the
    /// proxy itself, in that order.
    /// </summary>
    void INodeSvcListener.OnChanged(INodeSvc svc) {
      myOnChanged?.Invoke(this);
      myParent?.OnChanged(this);
      myListeners.FireOnChanged(this);
    }
    void INodeSvcListener.OnInfo(INodeSvc svc) {
      myOnInfo?.Invoke(this);
      myParent?.OnInfo(this);
      myListeners.FireOnInfo(this);
    }
    ////
    private INodeSvc myInner;
    private System.Action<INodeSvc> myOnChanged, myOnInfo;
    private INodeSvcParent myParent;
    private int myParentIndex;
    private uint myID;
    private NodeSvcListenerSet myListeners = new NodeSvcListenerSet();
  } // class NodeSvcProxy
}
