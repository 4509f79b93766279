/*
 * Maps each tick field list request kind to a numeric service type for the NodeSvcT base. The
 * kinds are reading, updating, creating and deleting default, favorite, frequent and recent lists,
 * plus a per-symbols lookup and a plain field list. None of the classes holds state of its own.
 * Each constructor only builds a TSvcType from a service number and forwards it to the base,
 * either alone or with the request params and a change callback. For read, update and delete, the
 * number comes from a nested byte enum, given directly or fixed by which params overload is
 * called.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;

namespace DORLABEX.Common.Services {
  /// <summary>
  /// ReadTickFieldDFFRListService
  /// </summary>
  public class ReadTickFieldDFFRListService : NodeSvcT<XLReadFile, XLReadFileView, TVarRecordView> {

    /// <summary>
    /// These values are service numbers, not ordinals, so the declaration order (23, 16, 19, 21)
    /// carries no meaning. The constructor widens the byte unchanged to ushort, so ReadFavorite
    /// reaches service 16, and any other byte cast to SvcType reaches that raw number.
    /// </summary>
    public enum SvcType : byte { ReadDefault = 23,
                                 ReadFavorite = 16,
                                 ReadFrequent = 19,
                                 ReadRecent = 21 }

    /// <summary>
    /// ReadTickFieldDFFRListService
    /// </summary>
    public ReadTickFieldDFFRListService(SvcType svcType) : base(new TSvcType((ushort)svcType)) { }
    /// <summary>
    /// The typed overloads choose the service by the params type alone. For example, passing
    /// XLReadRecentTickFieldListParams always sends 21, and every result arrives as a
    /// TVarRecordView.
    /// </summary>
    public ReadTickFieldDFFRListService(XLReadDefaultTickFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadDefault), rqData, onChanged) { }
    public ReadTickFieldDFFRListService(XLReadFavoriteTickFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadFavorite), rqData, onChanged) { }
    public ReadTickFieldDFFRListService(XLReadFrequentTickFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadFrequent), rqData, onChanged) { }
    public ReadTickFieldDFFRListService(XLReadRecentTickFieldListParams rqData, Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged) : base(new TSvcType((ushort)SvcType.ReadRecent), rqData, onChanged) { }
  }

  /// <summary>
  /// UpdateTickFieldDFFRListService
  /// </summary>
  public class UpdateTickFieldDFFRListService : NodeSvcT<XLUpdateFile, XLUpdateFileView, TScalarView<int>> {

    /// <summary>
    /// Update has no Default member. The numbers interleave with the read and delete enums:
    /// favorite runs 16 for read, 17 for update and 18 for delete, and frequent runs 19 then 20.
    /// </summary>
    public enum SvcType : byte { UpdateFavorite = 17,
                                 UpdateFrequent = 20,
                                 UpdateRecent = 22}

    /// <summary>
    /// UpdateTickFieldDFFRListService
    /// </summary>
    public UpdateTickFieldDFFRListService(SvcType svcType) : base(new TSvcType((ushort)svcType)) { }
    /// <summary>
    /// Each update overload reports its outcome as TScalarView&lt;int&gt;. The callback is typed to
    /// the update view and that scalar, so a handler written for the read services does not bind
    /// here.
    /// </summary>
    public UpdateTickFieldDFFRListService(XLUpdateFavoriteTickFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.UpdateFavorite), rqData, onChanged) { }
    public UpdateTickFieldDFFRListService(XLUpdateFrequentTickFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.UpdateFrequent), rqData, onChanged) { }
    public UpdateTickFieldDFFRListService(XLUpdateRecentTickFieldListParams rqData, Action<INodeSvcT<XLUpdateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.UpdateRecent), rqData, onChanged) { }
  }

  /// <summary>
  /// CreateTickFieldDFFRListService
  /// </summary>
  public class CreateTickFieldDFFRListService : NodeSvcT<XLCreateDefaultTickFieldListParams, XLCreateFileView, TScalarView<int>> {

    /// <summary>
    /// CreateTickFieldDFFRListService
    /// </summary>
    public CreateTickFieldDFFRListService() : base(new TSvcType((ushort)SvcNumbers.CreateDefault)) { }
    /// <summary>
    /// Both constructors take SvcNumbers.CreateDefault (24), so the parameterless and the typed form
    /// reach the same service.
    /// </summary>
    public CreateTickFieldDFFRListService(XLCreateDefaultTickFieldListParams rqData, Action<INodeSvcT<XLCreateFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcNumbers.CreateDefault), rqData, onChanged) { }
  }

  /// <summary>
  /// DeleteTickFieldDFFRListService
  /// </summary>
  public class DeleteTickFieldDFFRListService : NodeSvcT<XLDeleteFile, XLDeleteFileView, TScalarView<int>> {

    /// <summary>
    /// Only Default (25) and Favorite (18) exist, so frequent and recent lists have no delete
    /// service in this class.
    /// </summary>
    public enum SvcType : byte { DeleteDefault   = 25,
                                 DeleteFavorite  = 18 }

    /// <summary>
    /// DeleteTickFieldDFFRListService
    /// </summary>
    public DeleteTickFieldDFFRListService(SvcType svcType) : base(new TSvcType((ushort)svcType)) { }
    /// <summary>
    /// The params type decides between 25 and 18, the same way the read and update overloads choose
    /// their numbers.
    /// </summary>
    public DeleteTickFieldDFFRListService(XLDeleteDefaultTickFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.DeleteDefault), rqData, onChanged) { }
    public DeleteTickFieldDFFRListService(XLDeleteFavoriteTickFieldListParams rqData, Action<INodeSvcT<XLDeleteFileView, TScalarView<int>>> onChanged) : base(new TSvcType((ushort)SvcType.DeleteFavorite), rqData, onChanged) { }
  }

  /// <summary>
  /// TickFieldListPerSymbolsService
  /// </summary>
  public class TickFieldListPerSymbolsService : NodeSvcT<XLTickFieldListPerSymbolsParams, XLTickFieldListPerSymbolsParamsView, TFlatListView<TTickFieldListPerSymbols, TTickFieldListPerSymbolsView>> {

    /// <summary>
    /// TickFieldListPerSymbolsService
    /// </summary>
    public TickFieldListPerSymbolsService() : base(new TSvcType((ushort)53)) { }
    /// <summary>
    /// The literal 53 is repeated in both constructors. Changing the service number means editing
    /// both, or the parameterless form and the typed form will reach different services.
    /// </summary>
    public TickFieldListPerSymbolsService(XLTickFieldListPerSymbolsParams rqData, Action<INodeSvcT<XLTickFieldListPerSymbolsParamsView, TFlatListView<TTickFieldListPerSymbols, TTickFieldListPerSymbolsView>>> onChanged) : base(new TSvcType((ushort)53), rqData, onChanged) { }
  }

  /// <summary>
  /// TickFieldListService
  /// </summary>
  public class TickFieldListService : NodeSvcT<XLTickFieldListParams, XLTickFieldListParamsView, TFlatListView<TField, TFieldView>> {

    /// <summary>
    /// TickFieldListService
    /// </summary>
    public TickFieldListService() : base(new TSvcType((ushort)52)) { }
    /// <summary>
    /// Service 52 returns a flat list of TField entries seen through TFieldView, the same result
    /// shape as the auto-suggest and time and sales field list services.
    /// </summary>
    public TickFieldListService(XLTickFieldListParams rqData, Action<INodeSvcT<XLTickFieldListParamsView, TFlatListView<TField, TFieldView>>> onChanged) : base(new TSvcType((ushort)52), rqData, onChanged) { }
  }
}
