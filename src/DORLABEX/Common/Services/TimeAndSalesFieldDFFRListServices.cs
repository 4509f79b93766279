/*
 * Maps the time and sales field services to numeric service types for the NodeSvcT base. These
 * cover auto-complete, auto-suggest, a field list and the time and sales data itself, plus read,
 * update, create and delete of the default, favorite, frequent and recent field lists. No class
 * keeps state. Each constructor builds a TSvcType from a fixed literal, an enum value or
 * SvcNumbers.CreateDefault, and forwards it to the base, optionally with request params and a
 * change callback. The typed overloads let the compiler pick the service number from the params
 * type, so callers never pass a number there.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services {
  /// <summary>
  /// TimeAndSalesFieldAutoCompleteService
  /// </summary>
  public class TimeAndSalesFieldAutoCompleteService : NodeSvcT<XLTimeAndSalesFieldAutoCompleteParams, XLTimeAndSalesFieldAutoCompleteParamsView, TFieldAutoCompleteView> {
    /// <summary>
    /// TimeAndSalesFieldAutoCompleteService
    /// </summary>
    public TimeAndSalesFieldAutoCompleteService() : base(new TSvcType((ushort)54)) { }
    /// <summary>
    /// The literal 54 appears in both constructors and must match. The result is a
    /// TFieldAutoCompleteView rather than a flat list, unlike the auto-suggest service at 55.
    /// </summary>
    public TimeAndSalesFieldAutoCompleteService(XLTimeAndSalesFieldAutoCompleteParams rqData, Action<INodeSvcT<XLTimeAndSalesFieldAutoCompleteParamsView, TFieldAutoCompleteView>> onChanged) : base(new TSvcType((ushort)54), rqData, onChanged) { }
  }

  /// <summary>
  /// TimeAndSalesFieldAutoSuggestService
  /// </summary>
  public class TimeAndSalesFieldAutoSuggestService : NodeSvcT<XLTimeAndSalesFieldAutoSuggestParams, XLTimeAndSalesFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>> {
    /// <summary>
    /// TimeAndSalesFieldAutoSuggestService
    /// </summary>
    public TimeAndSalesFieldAutoSuggestService() : base(new TSvcType((ushort)55)) { }
    /// <summary>
    /// Service 55 yields TFlatListView&lt;TField, TFieldView&gt;, the same shape as the field list
    /// service 56, so one handler type can serve both.
    /// </summary>
    public TimeAndSalesFieldAutoSuggestService(XLTimeAndSalesFieldAutoSuggestParams rqData, Action<INodeSvcT<XLTimeAndSalesFieldAutoSuggestParamsView, TFlatListView<TField, TFieldView>>> onChanged)
      : base(new TSvcType((ushort)55), rqData, onChanged) { }
  }

  /// <summary>
  /// ReadTimeAndSalesFieldDFFRListService
  /// </summary>
  public class ReadTimeAndSalesFieldDFFRListService : NodeSvcT<XLReadFile, XLReadFileView, TVarRecordView> {
    /// <summary>
    /// These are the same numbers as the tick field read enum (23, 16, 19, 21). The number alone
    /// does not tell the two list families apart; only the params type passed to the typed
    /// overloads differs.
    /// </summary>
    public enum SvcType : byte { ReadDefault = 23,
                                 ReadFavorite = 16,
                                 ReadFrequent = 19,
                                 ReadRecent = 21 }
    
    /// <summary>
    /// ReadTimeAndSalesFieldDFFRListService
    /// </summary>
    public ReadTimeAndSalesFieldDFFRListService(SvcType svcType) : base(new TSvcType((ushort)svcType)) { }
    /// <summary>
    /// Overload resolution picks the service: default params fix 23, favorite 16, frequent 19 and
    /// recent 21. Each result arrives as a TVarRecordView.
    /// </summary>
    public ReadTimeAndSalesFieldDFFRListService(XLReadDefaultTimeAndSalesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadDefault), rqData, onChanged) { }
    public ReadTimeAndSalesFieldDFFRListService(XLReadFavoriteTimeAndSalesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadFavorite), rqData, onChanged) { }
    public ReadTimeAndSalesFieldDFFRListService(XLReadFrequentTimeAndSalesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadFrequent), rqData, onChanged) { }
    public ReadTimeAndSalesFieldDFFRListService(XLReadRecentTimeAndSalesFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadRecent), rqData, onChanged) { }
  }

  /// <summary>
  /// UpdateTimeAndSalesFieldDFFRListService
  /// </summary>
  public class UpdateTimeAndSalesFieldDFFRListService : NodeSvcT<XLUpdateFile, XLUpdateFileView, TScalarView<int>> {

    /// <summary>
    /// There is no Default member, so a default list is created through SvcNumbers.CreateDefault
    /// and deleted through 25, but never updated here.
    /// </summary>
    public enum SvcType : byte { UpdateFavorite = 17,
                                 UpdateFrequent = 20,
                                 UpdateRecent = 22}
    
    /// <summary>
    /// UpdateTimeAndSalesFieldDFFRListService
    /// </summary>
    public UpdateTimeAndSalesFieldDFFRListService(SvcType svcType) : base(new TSvcType((ushort)svcType)) { }
    /// <summary>
    /// Each overload hands rqData and onChanged straight to the base without checking either, so
    /// null handling is left to NodeSvcT.
    /// </summary>
    public UpdateTimeAndSalesFieldDFFRListService(XLUpdateFavoriteTimeAndSalesFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.UpdateFavorite), rqData, onChanged) { }
    public UpdateTimeAndSalesFieldDFFRListService(XLUpdateFrequentTimeAndSalesFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.UpdateFrequent), rqData, onChanged) { }
    public UpdateTimeAndSalesFieldDFFRListService(XLUpdateRecentTimeAndSalesFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.UpdateRecent), rqData, onChanged) { }
  }

  /// <summary>
  /// CreateTimeAndSalesFieldDFFRListService
  /// </summary>
  public class CreateTimeAndSalesFieldDFFRListService : NodeSvcT<XLCreateDefaultTimeAndSalesFieldListParams, XLCreateFileView, TScalarView<int>> {

    /// <summary>
    /// CreateTimeAndSalesFieldDFFRListService
    /// </summary>
    public CreateTimeAndSalesFieldDFFRListService() : base(new TSvcType((ushort)SvcNumbers.CreateDefault)) { }
    /// <summary>
    /// Create has only a default kind, so this class uses the shared SvcNumbers.CreateDefault
    /// constant instead of a nested enum. That keeps it on the same number as the tick and time
    /// series create services.
    /// </summary>
    public CreateTimeAndSalesFieldDFFRListService(XLCreateDefaultTimeAndSalesFieldListParams rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcNumbers.CreateDefault), rqData, onChanged) { }
  }

  /// <summary>
  /// DeleteTimeAndSalesFieldDFFRListService
  /// </summary>
  public class DeleteTimeAndSalesFieldDFFRListService : NodeSvcT<XLDeleteFile, XLDeleteFileView, TScalarView<int>> {

    /// <summary>
    /// Delete covers Default (25) and Favorite (18) only. Casting another byte to SvcType still
    /// compiles and reaches that raw number through the SvcType constructor.
    /// </summary>
    public enum SvcType : byte { DeleteDefault   = 25,
                                 DeleteFavorite  = 18 }

    /// <summary>
    /// DeleteTimeAndSalesFieldDFFRListService
    /// </summary>
    public DeleteTimeAndSalesFieldDFFRListService(SvcType svcType) : base(new TSvcType((ushort)svcType)) { }
    /// <summary>
    /// The params type alone decides between 25 and 18, and the outcome comes back as
    /// TScalarView&lt;int&gt;.
    /// </summary>
    public DeleteTimeAndSalesFieldDFFRListService(XLDeleteDefaultTimeAndSalesFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.DeleteDefault), rqData, onChanged) { }
    public DeleteTimeAndSalesFieldDFFRListService(XLDeleteFavoriteTimeAndSalesFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.DeleteFavorite), rqData, onChanged) { }
  }

  /// <summary>
  /// TimeAndSalesFieldListService
  /// </summary>
  public class TimeAndSalesFieldListService : NodeSvcT<XLTimeAndSalesFieldListParams, XLTimeAndSalesFieldListParamsView, TFlatListView<TField, TFieldView>> {

    /// <summary>
    /// TimeAndSalesFieldListService
    /// </summary>
    public TimeAndSalesFieldListService() : base(new TSvcType((ushort)56)) { }
    /// <summary>
    /// The literal 56 must stay the same in both constructors. The result is a flat TField list
    /// like the auto-suggest result at 55.
    /// </summary>
    public TimeAndSalesFieldListService(XLTimeAndSalesFieldListParams rqData, Action<INodeSvcT<XLTimeAndSalesFieldListParamsView, TFlatListView<TField, TFieldView>>> onChanged) : base(new TSvcType((ushort)56), rqData, onChanged) { }
  }

  /// <summary>
  /// TimeAndSalesService
  /// </summary>
  public class TimeAndSalesService : NodeSvcT<XLTimeAndSalesParams, XLTimeAndSalesParamsView, TTimeAndSalesView> {

    /// <summary>
    /// TimeAndSalesService
    /// </summary>
    public TimeAndSalesService() : base(new TSvcType((ushort)67)) { }
    /// <summary>
    /// Service 67 returns a TTimeAndSalesView, a result type no other service in the document uses.
    /// Both constructors must keep 67.
    /// </summary>
    public TimeAndSalesService(XLTimeAndSalesParams rqData, Action<INodeSvcT<XLTimeAndSalesParamsView, TTimeAndSalesView>> onChanged) : base(new TSvcType((ushort)67), rqData, onChanged) { }
  }
}
