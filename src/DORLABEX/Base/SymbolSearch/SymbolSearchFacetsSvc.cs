/*
 * Defines a client service that sends an empty TFlatNull request and receives the facets as a
 * string array, plus a provider link base for the same request and reply types.
 */
using System;
using CU.ShMem;


namespace DORLABEX.Base.SymbolSearch;

public class SymbolSearchFacetsSvc : NodeSvcTT<
    SymbolSearchFacetsSvc,
    TFlatNull,
    TFlatNullView,
    TStringArrayView,
    TFlatNullView
> {

  public static readonly CU.ShMem.TSvcType SvcType = new CU.ShMem.TSvcType((ushort)287);

  public static SymbolSearchFacetsSvc Construct(
      Action<SymbolSearchFacetsSvc> onChanged = null,
      Action<SymbolSearchFacetsSvc> onInfo = null) {
    // The empty request is disposed once the service has been built from it.
    using (var rq = new TFlatNull()) {
      return new SymbolSearchFacetsSvc(rq, onChanged, onInfo);
    }
  }

  public SymbolSearchFacetsSvc() : base(SvcType) { }
  public SymbolSearchFacetsSvc(TFlatNull rq, Action<SymbolSearchFacetsSvc> onChanged = null, Action<SymbolSearchFacetsSvc> onInfo = null) :
    base(SvcType, rq, onChanged, onInfo) { }
}

public class SymbolSearchFacetsSvcLinkBase
    : DORLABEX.Base.ProviderKit.TProviderLinkBase<TFlatNullView, TStringArray, TFlatNull> {

  public const string SvcLinkName = "SymbolSearchFacetsSvcLink";

  protected SymbolSearchFacetsSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
}
