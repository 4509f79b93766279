namespace CU.ShMem {
  //! Listen for new response and info messages
  public class NodeSvcListener<TNodeSvc> : INodeSvcListener, System.IDisposable
    where TNodeSvc : INodeSvc
  {
    ////
    public NodeSvcListener(TNodeSvc svc
        , System.Action<TNodeSvc> onChanged = null, System.Action<TNodeSvc> onInfo = null) {
      // ourLastID is thread-static, so IDs are unique only among listeners created on the same
      // thread.
      myID = ++ourLastID;
      mySvc = svc; Init(onChanged, onInfo);
    }
    public void Dispose() { Deinit(); mySvc = default(TNodeSvc); }
    public void Init(System.Action<TNodeSvc> onChanged = null, System.Action<TNodeSvc> onInfo = null) {
      // Detaches any earlier registration first, so calling Init again never adds this listener to
      // the service twice.
      Deinit();
      myOnChanged = onChanged;
      myOnInfo = onInfo;
      // A listener with no callbacks is never registered with the service.
      if(IsListening)  {
        // An already resolved service is reported at once, because no further change may come to
        // trigger the callback.
        if(mySvc.Status.IsResolved)fireOnChanged();
        mySvc.Listeners.Add(this);
      }
    }
    public void Deinit() {
      // Removal must come before the callbacks are cleared, because IsListening is computed from
      // them.
      if(IsListening)mySvc.Listeners.Remove(this);
      myOnChanged = null;
      myOnInfo = null;
    }
    ////
    public TNodeSvc Svc { get { return mySvc; } }
    /*
    //* Wait for message reply. This method blocks the current thread up to specified timeout.
    //* <br>This method can only be used in the user thread.
    //* <br><b>WARNING</b>: if toutMs is not 0, the node message loop MUST work in parallel to this function.
    //* @param toutMs Timeout (in milliseconds); if 0 - the method will not block and return immediately.
    */
    public bool WaitForReply(int toutMs) {
      return NodeSvcUtil.WaitForReply(mySvc, toutMs);
    }
    ////
    private bool IsListening { get { return myOnChanged != null || myOnInfo != null; } }
    ////
    uint INodeSvcListener.ID { get { return myID; } }
    void INodeSvcListener.OnChanged(INodeSvc svc) { fireOnChanged(); }
    void INodeSvcListener.OnInfo(INodeSvc svc) { fireOnInfo(); }
    ////
    private void fireOnChanged() {
      if(myOnChanged != null)myOnChanged(mySvc);
    }
    private void fireOnInfo() {
      if(myOnInfo != null)myOnInfo(mySvc);
    }
    ////
    private TNodeSvc mySvc;
    private uint myID;
    [System.ThreadStatic]
    private static uint ourLastID;
    private System.Action<TNodeSvc> myOnChanged;
    private System.Action<TNodeSvc> myOnInfo;
  }
}
