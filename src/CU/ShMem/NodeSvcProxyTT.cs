/*
 * Works like the typed proxy, but TThis names the concrete proxy type, so subscribers to the
 * OnChanged and OnInfo events receive it without a cast.
 */
namespace CU.ShMem {
  //! Typed Typed service duplicator; all methods delegate to the inner service.
  public class NodeSvcProxyTT<TThis, TRq, TRqView, TRpView, TInfoView>
    : NodeSvcProxy, INodeSvcT<TRqView, TRpView>
      where TThis : class, INodeSvcT<TRqView, TRpView>
  {
    ////
    public NodeSvcProxyTT(INodeSvcT<TRqView, TRpView> inner) : base() {
      Init(inner, onInnerNodeSvcChanged, onInnerNodeSvcInfo);
    }
    public NodeSvcProxyTT(INodeSvcT<TRqView, TRpView> inner
          , System.Action<TThis> onChanged
          , System.Action<TThis> onInfo = null) : base() {
      // Subscribers given here are attached after Init, so a notification fired during Init for an
      // already resolved inner reaches none of them.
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
    public event System.Action<TThis> OnChanged, OnInfo;
    //
    protected virtual void onInnerNodeSvcChanged(INodeSvc svc) {
      // The expression this as TThis yields null when the object is not a TThis, so a subclass has
      // to name itself as TThis.
      OnChanged?.Invoke(this as TThis);
    }
    protected virtual void onInnerNodeSvcInfo(INodeSvc svc) {
      OnInfo?.Invoke(this as TThis);
    }
    ////
    private INodeSvcT<TRqView, TRpView> InnerT { get { return Inner as INodeSvcT<TRqView, TRpView>; } }
  } // class NodeSvcProxyTT
}
