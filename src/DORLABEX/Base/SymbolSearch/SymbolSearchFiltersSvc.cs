/*
 * Defines a client service whose request is a list of facet names and whose reply is a flat list
 * of symbol-search filters, plus a provider link base with the matching types.
 */
using System;
using CU.ShMem;


namespace DORLABEX.Base.SymbolSearch;

public class SymbolSearchFiltersSvc : NodeSvcTT<
    SymbolSearchFiltersSvc,
    TStringArray,
    TStringArrayView,
    TFlatListView<TSymbolSearch.TFilter, TSymbolSearchView.TFilterView>,
    TFlatNullView
> {

  public static readonly CU.ShMem.TSvcType SvcType = new CU.ShMem.TSvcType((ushort)288);

  public static SymbolSearchFiltersSvc Construct(
      System.Collections.Generic.IEnumerable<string> facets,
      Action<SymbolSearchFiltersSvc> onChanged = null,
      Action<SymbolSearchFiltersSvc> onInfo = null) {
    // Facets are appended in enumeration order, and the request is disposed when the using block
    // ends, right after the service is constructed.
    using (var rq = new TStringArray()) {
      rq.AppendRange(facets);
      return new SymbolSearchFiltersSvc(rq, onChanged, onInfo);
    }
  }

  public SymbolSearchFiltersSvc() : base(SvcType) { }
  public SymbolSearchFiltersSvc(TStringArray rq, Action<SymbolSearchFiltersSvc> onChanged = null, Action<SymbolSearchFiltersSvc> onInfo = null) :
    base(SvcType, rq, onChanged, onInfo) { }
}

public class SymbolSearchFiltersSvcLinkBase
    : DORLABEX.Base.ProviderKit.TProviderLinkBase<TStringArrayView, TFlatList<TSymbolSearch.TFilter, TSymbolSearchView.TFilterView>, TFlatNull> {

  public const string SvcLinkName = "SymbolSearchFiltersSvcLink";

  protected SymbolSearchFiltersSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
}
