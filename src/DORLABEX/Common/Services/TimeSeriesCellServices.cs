/*
 * Maps time series services to numeric service types for the NodeSvcT base. These cover
 * single-cell and column data requests, field auto-complete and auto-suggest, and read, update and
 * create of the field lists. No class stores anything. Each constructor turns a literal, an enum
 * value or SvcNumbers.CreateDefault into a TSvcType and passes it to the base, alone or with
 * request params and a change callback. The cell and column services share the result type
 * TFlatListView<TVarRecord, TVarRecordView>, so a single handler shape fits both.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services {
  /// <summary>
  /// TimeSeriesCellService
  /// </summary>
  public class TimeSeriesCellService : NodeSvcT<XLDataPointParams, XLDataPointParamsView, TFlatListView<TVarRecord, TVarRecordView>> {

    /// <summary>
    /// TimeSeriesCellService
    /// </summary>
    public TimeSeriesCellService() : base(new TSvcType((ushort)65)) { }
    /// <summary>
    /// Services 65 and 64 differ only in their request: XLDataPointParams here versus
    /// XLTimeSeriesColumnParams for the column service. Both are answered as a flat list of
    /// TVarRecord.
    /// </summary>
    public TimeSeriesCellService(XLDataPointParams rqData, Action<INodeSvcT<XLDataPointParamsView, TFlatListView<TVarRecord, TVarRecordView>>> onChanged) : base(new TSvcType((ushort)65), rqData, onChanged) { }
  }

  /// <summary>
  /// TimeSeriesColumnService
  /// </summary>
  public class TimeSeriesColumnService : NodeSvcT<XLTimeSeriesColumnParams, XLTimeSeriesColumnParamsView, TFlatListView<TVarRecord, TVarRecordView>> {

    /// <summary>
    /// TimeSeriesColumnService
    /// </summary>
    public TimeSeriesColumnService() : base(new TSvcType((ushort)64)) { }
    /// <summary>
    /// Service 64 is written twice, and the parameterless and typed forms must keep the same
    /// literal.
    /// </summary>
    public TimeSeriesColumnService(XLTimeSeriesColumnParams rqData, Action<INodeSvcT<XLTimeSeriesColumnParamsView, TFlatListView<TVarRecord, TVarRecordView>>> onChanged) : base(new TSvcType((ushort)64), rqData, onChanged) { }
  }

  /// <summary>
  /// TimeSeriesFieldAutoCompleteService
  /// </summary>
  public class TimeSeriesFieldAutoCompleteService : NodeSvcT<XLTimeSeriesFieldAutoCompleteParams, XLTimeSeriesFieldAutoCompleteParamsView, TFieldAutoCompleteView> {
    /// <summary>
    /// TimeSeriesFieldAutoCompleteService
    /// </summary>
    public TimeSeriesFieldAutoCompleteService() : base(new TSvcType((ushort)46)) { }
    /// <summary>
    /// Service 46 returns a TFieldAutoCompleteView, the same result type as the time and sales
    /// auto-complete service at 54.
    /// </summary>
    public TimeSeriesFieldAutoCompleteService(XLTimeSeriesFieldAutoCompleteParams rqData, Action<INodeSvcT<XLTimeSeriesFieldAutoCompleteParamsView, TFieldAutoCompleteView>> onChanged) : base(new TSvcType((ushort)46), rqData, onChanged) { }
  }

  /// <summary>
  /// TimeSeriesFieldAutoSuggestService
  /// </summary>
  public class TimeSeriesFieldAutoSuggestService : NodeSvcT<XLTimeSeriesFieldAutoSuggestParams, XLTimeSeriesFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> {
    /// <summary>
    /// TimeSeriesFieldAutoSuggestService
    /// </summary>
    public TimeSeriesFieldAutoSuggestService() : base(new TSvcType((ushort)45)) { }
    /// <summary>
    /// Service 45 returns a flat TField list. Here auto-suggest sits one below auto-complete (45
    /// then 46), while time and sales uses 55 after 54, so the order cannot be assumed.
    /// </summary>
    public TimeSeriesFieldAutoSuggestService(XLTimeSeriesFieldAutoSuggestParams rqData, Action<INodeSvcT<XLTimeSeriesFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>> onChanged)
      : base(new TSvcType((ushort)45), rqData, onChanged) { }
  }

  /// <summary>
  /// ReadTimeSeriesFieldDFFRListService
  /// </summary>
  public class ReadTimeSeriesFieldDFFRListService : NodeSvcT<XLReadFile, XLReadFileView, TVarRecordView> {

    /// <summary>
    /// These values are shared with the tick and time and sales read enums, so one number serves
    /// all three list families and only the params type passed differs.
    /// </summary>
    public enum SvcType : byte { ReadDefault = 23,
                                 ReadFavorite = 16,
                                 ReadFrequent = 19,
                                 ReadRecent = 21 }
    
    /// <summary>
    /// ReadTimeSeriesFieldDFFRListService
    /// </summary>
    public ReadTimeSeriesFieldDFFRListService(SvcType svcType) : base(new TSvcType((ushort)svcType)) { }
    /// <summary>
    /// The params type fixes the number: default 23, favorite 16, frequent 19, recent 21. The
    /// callback is typed to XLReadFileView and TVarRecordView.
    /// </summary>
    public ReadTimeSeriesFieldDFFRListService(XLReadDefaultTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadDefault), rqData, onChanged) { }
    public ReadTimeSeriesFieldDFFRListService(XLReadFavoriteTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadFavorite), rqData, onChanged) { }
    public ReadTimeSeriesFieldDFFRListService(XLReadFrequentTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadFrequent), rqData, onChanged) { }
    public ReadTimeSeriesFieldDFFRListService(XLReadRecentTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadRecent), rqData, onChanged) { }
  }

  /// <summary>
  /// UpdateTimeSeriesFieldDFFRListService
  /// </summary>
  public class UpdateTimeSeriesFieldDFFRListService : NodeSvcT<XLUpdateFile, XLUpdateFileView, TScalarView<int>> {

    /// <summary>
    /// As in the other update enums there is no Default member. The numbers 17, 20 and 22 each sit
    /// one above the matching read number.
    /// </summary>
    public enum SvcType : byte { UpdateFavorite = 17,
                                 UpdateFrequent = 20,
                                 UpdateRecent = 22}
    
    /// <summary>
    /// UpdateTimeSeriesFieldDFFRListService
    /// </summary>
    public UpdateTimeSeriesFieldDFFRListService(SvcType svcType) : base(new TSvcType((ushort)svcType)) { }
    /// <summary>
    /// Each typed overload sends a fixed enum value, so a favorite params object can only reach 17.
    /// The outcome comes back as TScalarView&lt;int&gt;.
    /// </summary>
    public UpdateTimeSeriesFieldDFFRListService(XLUpdateFavoriteTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.UpdateFavorite), rqData, onChanged) { }
    public UpdateTimeSeriesFieldDFFRListService(XLUpdateFrequentTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.UpdateFrequent), rqData, onChanged) { }
    public UpdateTimeSeriesFieldDFFRListService(XLUpdateRecentTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.UpdateRecent), rqData, onChanged) { }
  }

  /// <summary>
  /// CreateTimeSeriesFieldDFFRListService
  /// </summary>
  public class CreateTimeSeriesFieldDFFRListService : NodeSvcT<XLCreateDefaultTimeSeriesFieldListParams, XLCreateFileView, TScalarView<int>> {

    /// <summary>
    /// CreateTimeSeriesFieldDFFRListService
    /// </summary>
    public CreateTimeSeriesFieldDFFRListService() : base(new TSvcType((ushort)SvcNumbers.CreateDefault)) { }
    /// <summary>
    /// Both constructors use SvcNumbers.CreateDefault. As with update, the result is
    /// TScalarView&lt;int&gt;, delivered through the callback typed to XLCreateFileView.
    /// </summary>
    public CreateTimeSeriesFieldDFFRListService(XLCreateDefaultTimeSeriesFieldListParams rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcNumbers.CreateDefault), rqData, onChanged) { }
  }
}
