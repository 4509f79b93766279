/*
 * Defines a parameter record with a single IsSnapshot flag and a struct view that reads it from
 * any record given by a handle. Unlike the other IsSnapshot records here, the constructor sets no
 * default, so the flag keeps what AutoInit() leaves.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLConnectionDetailsParams : TFlatRecordT<XLConnectionDetailsParamsView> {
    public TScalar<bool> IsSnapshot;

    public XLConnectionDetailsParams() : base((ushort)EUserType.XLConnectionDetailsParams) {
      AutoInit();
    }

    public override XLConnectionDetailsParamsView ConstructView(FlatHandle flatHandle) {
      return new XLConnectionDetailsParamsView(flatHandle);
    }

    public override XLConnectionDetailsParamsView GetView() {
      return new XLConnectionDetailsParamsView(GetHandle());
    }
  }

  public struct XLConnectionDetailsParamsView {
    private FlatHandle myHandle;
    private static XLConnectionDetailsParams ourRecord = new XLConnectionDetailsParams();

    public XLConnectionDetailsParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TScalarView<bool> IsSnapshot {
      get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
    }
  }
}
