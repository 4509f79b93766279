/*
 * Builds the reply to a quote field auto-complete request from three chained lookups that all
 * write into one TFieldAutoComplete record held as this service's Value. The constructor launches
 * the auto-suggest lookup. Its callback fills CompleteList and launches the frequent-list lookup,
 * whose callback fills FrequentList and launches the recent-list lookup. The last callback fills
 * RecentList and replies. If any step reports an error, an error reply is sent and no later lookup
 * is started.
 */
namespace DORLABEX.Providers.CompositeProvider.Services
{
using CU.Core;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Services;

internal class QuoteFieldAutoCompleteSvc : ProxyService
{
  /// <summary>
  /// Parsed request; its Keyword and MaxNumberOfSuggestions are copied into the parameters of every
  /// lookup.
  /// </summary>
  private          XLQuoteFieldAutoCompleteParamsView   _request              ;
  /// <summary>
  /// Holds only the lookup that has not reported yet; callbacks null their own field so Dispose
  /// skips finished lookups.
  /// </summary>
  private volatile QuoteFieldAutoSuggestService         _autoSuggestService   ;
  private volatile ReadQuoteFieldDFFRListService        _frequentListService  ;
  private volatile ReadQuoteFieldDFFRListService        _recentListService    ;

  public QuoteFieldAutoCompleteSvc(NodeSvcLink svc) : base (svc)
  {
    _request = new(svc.RqData);
    // Value must exist before the first callback, which casts it to TFieldAutoComplete.
    SetValue(SMValueFactory.Instance.ConstructRecord<TFieldAutoComplete>());
    using XLQuoteFieldAutoSuggestParams p = new();
    p.Keyword             .Set(_request.Keyword );
    p.MaxNumberOfSuggestions.Set(_request.MaxNumberOfSuggestions.Value);
    // The parameter object is disposed at the end of the constructor, once the child service has
    // been created from it.
    _autoSuggestService = new(p, FieldListAutoSuggestSvc_RpChanged);
  }

  private void FieldListAutoSuggestSvc_RpChanged(INodeSvcT<XLQuoteFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> service)
  {
    if(IsDisposed)
    {
      return;
    }
    // Nulling first keeps Dispose from touching a child that the using block below is about to
    // dispose.
    _autoSuggestService = null;
    using (service)
    {
      if(service.IsError)
      {
        // The chain stops here, so FrequentList and RecentList stay empty and SetReply is never
        // called.
        SetError(service.ErrorView.GetString());
        return;
      }
      TFlatListView<TField, TFieldView> list = service.RpView;
      // A null list is treated as no suggestions; the chain continues.
      if(list.NotNull)
      {
        TFieldAutoComplete completeList = (TFieldAutoComplete)Value;
        foreach (TFieldView itemView in list.AsEnumerable())
        {
          completeList.CompleteList.Append(itemView.Name);
        }
      }
    }

    using var p = new XLReadFrequentQuoteFieldListParams();
    // StartsWith takes the same keyword and Count the same maximum used for the suggestion lookup.
    p.StartsWith.Set(_request.Keyword);
    p.Count     .Set(_request.MaxNumberOfSuggestions.Value);
    _frequentListService = new(p, FrequentFieldListSvc_RpChanged);
  }

  private void FrequentFieldListSvc_RpChanged(INodeSvcT<XLReadFileView, TVarRecordView> service)
  {
    if(IsDisposed)
    {
      return;
    }
    _frequentListService = null;
    using (service)
    {
      if(service.IsError)
      {
        SetError(service.ErrorView.GetString());
        return;
      }
      var list = service.RpView;
      // When Names is null, FrequentList stays empty and the recent lookup still runs.
      if(list.Names.NotNull)
      {
        TFieldAutoComplete completeList = (TFieldAutoComplete)Value;
        foreach (var value in list.Names.GetStringArray())
        {
          completeList.FrequentList.Append(value);
        }
      }
    }

    using XLReadRecentQuoteFieldListParams p = new();
    p.StartsWith.Set(_request.Keyword);
    p.Count     .Set(_request.MaxNumberOfSuggestions.Value);
    _recentListService = new(p, RecentFieldListSvc_RpChanged);
  }

  private void RecentFieldListSvc_RpChanged(INodeSvcT<XLReadFileView, TVarRecordView> service)
  {
    if(IsDisposed)
    {
      return;
    }
    _recentListService = null;
    using (service)
    {
      if(service.IsError)
      {
        SetError(service.ErrorView.GetString());
        return;
      }
      TVarRecordView list = service.RpView;
      if(list.Names.NotNull)
      {
        TFieldAutoComplete completeList = (TFieldAutoComplete)Value;
        foreach (var value in list.Names.GetStringArray())
        {
          completeList.RecentList.Append(value);
        }
      }
    }

    // The only successful reply, sent after CompleteList, FrequentList and RecentList have been
    // filled in that order.
    SetReply();
  }

  protected override void Dispose(bool disposing)
  {
    // Cancels a lookup still in flight when this service goes away before the chain completes.
    if(! IsDisposed)
    {
      _autoSuggestService ?.Dispose();
      _frequentListService?.Dispose();
      _recentListService  ?.Dispose();
    }
      
    base.Dispose(disposing);
  }
}
}
