/*
 * Answers an IPA field auto-complete request by running three lookups one after another and
 * merging their results into one shared TFieldAutoComplete record. The constructor starts the
 * auto-suggest lookup. Each completion callback copies its names into one list of the record and
 * then starts the next lookup: frequent after suggest, recent after frequent. The reply is sent
 * only when the recent lookup finishes, so at most one child lookup is pending at a time. A child
 * error sends an error reply and ends the chain.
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

internal class IPAFieldAutoCompleteSvc : ProxyService
{
  /// <summary>
  /// Request view read from the incoming link; it supplies the keyword and maximum used by all
  /// three lookups.
  /// </summary>
  private          XLIPAFieldAutoCompleteParamsView   _request              ;
  /// <summary>
  /// Each child field holds the lookup currently in flight and is nulled when that lookup's
  /// callback runs, so Dispose only cancels a lookup that has not yet reported.
  /// </summary>
  private volatile IPAFieldAutoSuggestService         _autoSuggestService   ;
  private volatile ReadIPAFieldDFFRListService        _frequentListService  ;
  private volatile ReadIPAFieldDFFRListService        _recentListService    ;

  public IPAFieldAutoCompleteSvc(NodeSvcLink svc) : base (svc)
  {
    _request = new(svc.RqData);
    // The empty record is installed before any lookup starts, so every callback can cast Value and
    // append to it.
    SetValue(SMValueFactory.Instance.ConstructRecord<TFieldAutoComplete>());
    using XLIPAFieldAutoSuggestParams p = new();
    p.Keyword             .Set(_request.Keyword );
    p.MaxNumberOfSuggestions.Set(_request.MaxNumberOfSuggestions.Value);
    // p is disposed when the constructor returns, after the child service has been built from it.
    _autoSuggestService = new(p, FieldListAutoSuggestSvc_RpChanged);
  }

  private void FieldListAutoSuggestSvc_RpChanged(INodeSvcT<XLIPAFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> service)
  {
    if(IsDisposed)
    {
      return;
    }
    // Cleared before the using block disposes the child, so a later Dispose of this service does
    // not dispose it a second time.
    _autoSuggestService = null;
    using (service)
    {
      if(service.IsError)
      {
        // Returning here means the frequent and recent lookups are never started.
        SetError(service.ErrorView.GetString());
        return;
      }
      TFlatListView<TField, TFieldView> list = service.RpView;
      // An empty suggestion reply leaves CompleteList empty but still moves on to the frequent
      // lookup.
      if(list.NotNull)
      {
        TFieldAutoComplete completeList = (TFieldAutoComplete)Value;
        foreach (TFieldView itemView in list.AsEnumerable())
        {
          completeList.CompleteList.Append(itemView.Name);
        }
      }
    }

    using var p = new XLReadFrequentIPAFieldListParams();
    // The keyword becomes a prefix filter and the request maximum becomes the count, so all three
    // lookups are bounded by the same request values.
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
      if(list.Names.NotNull)
      {
        TFieldAutoComplete completeList = (TFieldAutoComplete)Value;
        foreach (var value in list.Names.GetStringArray())
        {
          completeList.FrequentList.Append(value);
        }
      }
    }

    using XLReadRecentIPAFieldListParams p = new();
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

    // Reached only after all three lookups have succeeded; this is the one place the filled record
    // is replied.
    SetReply();
  }

  protected override void Dispose(bool disposing)
  {
    // Disposes whichever lookup is still pending; finished ones were already nulled by their
    // callbacks.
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
