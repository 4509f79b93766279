/*
 * Typed proxy that hands its own virtual handlers to the base Init, so each inner change or info
 * event is passed on to the public OnChanged or OnInfo field. The inner service's typed request
 * and reply views are read through its cast.
 */
using CU.Core;

namespace CU.ShMem {
  //! Typed service duplicator; all methods delegate to the inner service.
  public class NodeSvcProxyT<TRq, TRqView, TRpView>
    : NodeSvcProxy, INodeSvcT<TRqView, TRpView>
  {
    ////
    public NodeSvcProxyT(INodeSvcT<TRqView, TRpView> inner) : base() {
      // The base constructor has already run Init with no inner. This call replaces that
      // registration with a fresh ID.
      Init(inner, onInnerNodeSvcChanged, onInnerNodeSvcInfo);
    }
    public NodeSvcProxyT(INodeSvcT<TRqView, TRpView> inner
          , System.Action<INodeSvcT<TRqView, TRpView>> onChanged
          , System.Action<INodeSvcT<TRqView, TRpView>> onInfo = null) : base() {
      // Init runs before OnChanged is assigned, so an immediate notification from Init for an
      // already resolved inner is handled before the caller's callback is in place.
      Init(inner, onInnerNodeSvcChanged, onInnerNodeSvcInfo);
      OnChanged = onChanged;
      OnInfo = onInfo;
    }
    public NodeSvcProxyT(INodeSvcT<TRqView, TRpView> inner
          , System.Action onChanged
          , System.Action onInfo = null) : base() {
      Init(inner, onInnerNodeSvcChanged, onInnerNodeSvcInfo);
      OnChanged = onChanged;
      OnInfo = onInfo;
    }
    ////
    public TRqView RqView { get { return InnerT.RqView; } }
    public TRpView RpView { get { return InnerT.RpView; } }
    ////
    public string SvcName { get { return ((INodeSvc)InnerT).SvcName; } }
    //
    public DOptionalParamAction<INodeSvcT<TRqView, TRpView>> OnChanged, OnInfo;
    //
    protected virtual void onInnerNodeSvcChanged(INodeSvc svc) {
      OnChanged.Invoke(this);
    }
    protected virtual void onInnerNodeSvcInfo(INodeSvc svc) {
      OnInfo.Invoke(this);
    }
    ////
    private INodeSvcT<TRqView, TRpView> InnerT { get { return Inner as INodeSvcT<TRqView, TRpView>; } }
  } // class NodeSvcProxyT
}
