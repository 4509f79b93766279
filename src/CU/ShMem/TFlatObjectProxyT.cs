namespace CU.ShMem
{
  /// <summary>
  /// TFlatObjectProxy with a typed view of the inner data.
  /// </summary>
  public class TFlatObjectProxyT<TView> : TFlatObjectProxy, IFlatObjectT<TView>
  {
    public TFlatObjectProxyT(IFlatObject inner = null, bool ownsInner = false)
      : base(inner, ownsInner)
    {
    }

    public TView ConstructView(FlatHandle flatHandle) => TConstructor<TView, FlatHandle>.Construct(flatHandle);
    public TView GetView() => TConstructor<TView, FlatPtr>.Construct(PeekPtr());
    public TView GetRecordItemView(FlatHandle rootHandle) => ConstructView(ResolveHandle(rootHandle));
  }
}
