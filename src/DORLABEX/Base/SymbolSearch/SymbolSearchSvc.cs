/*
 * Defines a client service that sends a symbol-search query with a filter and a row window, and
 * receives a TSymbolSearch reply, plus the provider link base for those types.
 */
using System;
using CU.Core;
using CU.ShMem;


namespace DORLABEX.Base.SymbolSearch;

public class SymbolSearchSvc : NodeSvcTT<
    SymbolSearchSvc,
    XLSymbolSearchParams,
    XLSymbolSearchParamsView,
    TSymbolSearchView,
    TFlatNullView
> {

  public static readonly CU.ShMem.TSvcType SvcType = new CU.ShMem.TSvcType((ushort)286);

  /// <summary>
  /// startRow and numRows fill Start and Rows to set the row window. The using block disposes the
  /// request right after the service is built, so the service must take its values during
  /// construction.
  /// </summary>
  public static SymbolSearchSvc Construct(
      string query,
      string filter,
      int startRow,
      int numRows,
      Action<SymbolSearchSvc> onChanged = null,
      Action<SymbolSearchSvc> onInfo = null) {
    using (var rq = new XLSymbolSearchParams()) {
      rq.Query.Value = query;
      rq.Filter.Value = filter;
      rq.Start.Value = startRow;
      rq.Rows.Value = numRows;
      return new SymbolSearchSvc(rq, onChanged, onInfo);
    }
  }

  public SymbolSearchSvc() : base(SvcType) { }
  public SymbolSearchSvc(XLSymbolSearchParams rq, Action<SymbolSearchSvc> onChanged = null, Action<SymbolSearchSvc> onInfo = null) :
    base(SvcType, rq, onChanged, onInfo) { }
}

public class SymbolSearchSvcLinkBase
    : DORLABEX.Base.ProviderKit.TProviderLinkBase<XLSymbolSearchParamsView, TSymbolSearch, TFlatNull> {

  public const string SvcLinkName = "SymbolSearchSvcLink";

  protected SymbolSearchSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
}
