/*
 * Produces a TFieldAutoComplete reply for a Vallaria time-series field request from three lookups
 * run strictly in sequence. The constructor starts auto-suggest. Its callback records the
 * suggested names and starts the frequent-list read. That callback records frequent names and
 * starts the recent-list read, whose callback records recent names and replies. State shared
 * across the steps is the request view and the record held in Value. A failure in any step sends
 * an error reply and ends the sequence.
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

internal class RecognitionTimeSeriesFieldAutoCompleteSvc : ProxyService
{
  /// <summary>
  /// Parsed request; the same Keyword and MaxNumberOfSuggestions values are passed to every lookup.
  /// </summary>
  private          XLVallariaTimeSeriesFieldAutoCompleteParamsView   _request              ;
  /// <summary>
  /// Each child field refers to the lookup still awaiting its callback and is nulled once that
  /// callback runs, which tells Dispose what remains to cancel.
  /// </summary>
  private volatile VallariaTimeSeriesFieldAutoSuggestService         _autoSuggestService   ;
  private volatile ReadVallariaTimeSeriesFieldDFFRListService        _frequentListService  ;
  private volatile ReadVallariaTimeSeriesFieldDFFRListService        _recentListService    ;

  public RecognitionTimeSeriesFieldAutoCompleteSvc(NodeSvcLink svc) : base (svc)
  {
    _request = new(svc.RqData);
    // The record must exist before the first callback casts Value to TFieldAutoComplete.
    SetValue(SMValueFactory.Instance.ConstructRecord<TFieldAutoComplete>());
    using XLVallariaTimeSeriesFieldAutoSuggestParams p = new();
    p.Keyword             .Set(_request.Keyword );
    p.MaxNumberOfSuggestions.Set(_request.MaxNumberOfSuggestions.Value);
    // The using declaration disposes p when the constructor ends, after the child has been created
    // from it.
    _autoSuggestService = new(p, FieldListAutoSuggestSvc_RpChanged);
  }

  private void FieldListAutoSuggestSvc_RpChanged(INodeSvcT<XLVallariaTimeSeriesFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> service)
  {
    if(IsDisposed)
    {
      return;
    }
    // Nulled ahead of the using block's disposal so Dispose cannot dispose the same child again.
    _autoSuggestService = null;
    using (service)
    {
      if(service.IsError)
      {
        // Ends the sequence: neither list read is started and no normal reply is sent.
        SetError(service.ErrorView.GetString());
        return;
      }
      TFlatListView<TField, TFieldView> list = service.RpView;
      // A null suggestion list simply contributes nothing; the frequent read still starts.
      if(list.NotNull)
      {
        TFieldAutoComplete completeList = (TFieldAutoComplete)Value;
        foreach (TFieldView itemView in list.AsEnumerable())
        {
          completeList.CompleteList.Append(itemView.Name);
        }
      }
    }

    using var p = new XLReadFrequentVallariaTimeSeriesFieldListParams();
    // StartsWith uses the keyword and Count uses the maximum, matching the bounds given to
    // auto-suggest.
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
      // When Names is null, FrequentList stays empty and the recent read still follows.
      if(list.Names.NotNull)
      {
        TFieldAutoComplete completeList = (TFieldAutoComplete)Value;
        foreach (var value in list.Names.GetStringArray())
        {
          completeList.FrequentList.Append(value);
        }
      }
    }

    using XLReadRecentVallariaTimeSeriesFieldListParams p = new();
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

    // The only normal reply, sent after all three lists have been appended in order.
    SetReply();
  }

  protected override void Dispose(bool disposing)
  {
    // Cancels the lookup still in flight if this service is disposed before the sequence
    // completes.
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
