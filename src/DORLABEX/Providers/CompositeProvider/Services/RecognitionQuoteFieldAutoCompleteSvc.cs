/*
 * Fills a TFieldAutoComplete reply for a Vallaria quote field request by chaining three lookups.
 * The chain runs from auto-suggest to the frequent list to the recent list, and each callback
 * starts the next. All callbacks append to the same record stored as Value, each into its own
 * list. The reply goes out only after the recent-list callback. An error at any step replies with
 * that error and abandons the remaining lookups. Disposing midway cancels whichever lookup is
 * outstanding.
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

internal class RecognitionQuoteFieldAutoCompleteSvc : ProxyService
{
  /// <summary>
  /// Request view whose Keyword and MaxNumberOfSuggestions drive all three lookups.
  /// </summary>
  private          XLVallariaQuoteFieldAutoCompleteParamsView   _request              ;
  /// <summary>
  /// Set when a lookup is started and nulled when its callback runs, so at most one of the three
  /// fields is non-null at a time.
  /// </summary>
  private volatile VallariaQuoteFieldAutoSuggestService         _autoSuggestService   ;
  private volatile ReadVallariaQuoteFieldDFFRListService        _frequentListService  ;
  private volatile ReadVallariaQuoteFieldDFFRListService        _recentListService    ;

  public RecognitionQuoteFieldAutoCompleteSvc(NodeSvcLink svc) : base (svc)
  {
    _request = new(svc.RqData);
    // Created up front so the callbacks can cast Value and append without checking for null.
    SetValue(SMValueFactory.Instance.ConstructRecord<TFieldAutoComplete>());
    using XLVallariaQuoteFieldAutoSuggestParams p = new();
    p.Keyword             .Set(_request.Keyword );
    p.MaxNumberOfSuggestions.Set(_request.MaxNumberOfSuggestions.Value);
    // p is disposed on leaving the constructor, after the child service has been constructed from
    // it.
    _autoSuggestService = new(p, FieldListAutoSuggestSvc_RpChanged);
  }

  private void FieldListAutoSuggestSvc_RpChanged(INodeSvcT<XLVallariaQuoteFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> service)
  {
    if(IsDisposed)
    {
      return;
    }
    // Cleared before the child is disposed by the using block, so Dispose never disposes it twice.
    _autoSuggestService = null;
    using (service)
    {
      if(service.IsError)
      {
        // After an error no further lookup starts and SetReply is never reached.
        SetError(service.ErrorView.GetString());
        return;
      }
      TFlatListView<TField, TFieldView> list = service.RpView;
      // A null result leaves CompleteList empty but the frequent lookup still runs.
      if(list.NotNull)
      {
        TFieldAutoComplete completeList = (TFieldAutoComplete)Value;
        foreach (TFieldView itemView in list.AsEnumerable())
        {
          completeList.CompleteList.Append(itemView.Name);
        }
      }
    }

    using var p = new XLReadFrequentVallariaQuoteFieldListParams();
    // The frequent and recent lookups reuse the keyword as a StartsWith filter and the maximum as
    // Count.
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
      // A null Names leaves FrequentList empty without breaking the chain.
      if(list.Names.NotNull)
      {
        TFieldAutoComplete completeList = (TFieldAutoComplete)Value;
        foreach (var value in list.Names.GetStringArray())
        {
          completeList.FrequentList.Append(value);
        }
      }
    }

    using XLReadRecentVallariaQuoteFieldListParams p = new();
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

    // Replies with the record only after CompleteList, FrequentList and RecentList have each been
    // filled.
    SetReply();
  }

  protected override void Dispose(bool disposing)
  {
    // Disposes the pending lookup, if any, when the chain is cut short.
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
