/*
 * Defines a connection status request holding one IsSnapshot flag, plus a view struct that reads
 * that flag from any shared-memory handle. The view takes the field's position from a static
 * template record and applies it to its own handle.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  /// <summary>
  /// Connection status request. IsSnapshot keeps its AutoInit value.
  /// </summary>
  public class XLConnectionStatusParams : TFlatRecordT<XLConnectionStatusParamsView> {
    public TScalar<bool> IsSnapshot;

    public XLConnectionStatusParams() : base((ushort)EUserType.XLConnectionStatusParams) {
      AutoInit();
    }

    public override XLConnectionStatusParamsView ConstructView(FlatHandle flatHandle) {
      return new XLConnectionStatusParamsView(flatHandle);
    }

    public override XLConnectionStatusParamsView GetView() {
      return new XLConnectionStatusParamsView(GetHandle());
    }
  }

  public struct XLConnectionStatusParamsView {
    private FlatHandle myHandle;
    /// <summary>
    /// The template is built once per process, when the view type is first used.
    /// </summary>
    private static XLConnectionStatusParams ourRecord = new XLConnectionStatusParams();

    public XLConnectionStatusParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TScalarView<bool> IsSnapshot {
      get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
    }
  }


}
