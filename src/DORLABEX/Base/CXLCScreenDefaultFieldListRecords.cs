/*
 * Defines a parameter record whose only field, IsSnapshot, starts as true, plus a struct view that
 * reads the flag from the record a handle names. The view keeps just the handle and reaches the
 * value through a static template record shared by all its instances.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLCScreenDefaultFieldListParams : TFlatRecordT<XLCScreenDefaultFieldListParamsView> {
    public TScalar<bool> IsSnapshot;

    public XLCScreenDefaultFieldListParams() : base((ushort)EUserType.XLCScreenDefaultFieldListParams) {
      AutoInit();
      // Snapshot stays on unless a caller clears it.
      IsSnapshot.Set(true);
    }

    public override XLCScreenDefaultFieldListParamsView ConstructView(FlatHandle flatHandle) {
      return new XLCScreenDefaultFieldListParamsView(flatHandle);
    }

    public override XLCScreenDefaultFieldListParamsView GetView() {
      return new XLCScreenDefaultFieldListParamsView(GetHandle());
    }
  }

  public struct XLCScreenDefaultFieldListParamsView {
    private FlatHandle myHandle;
    private static XLCScreenDefaultFieldListParams ourRecord = new XLCScreenDefaultFieldListParams();

    public XLCScreenDefaultFieldListParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TScalarView<bool> IsSnapshot {
      get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
    }
  }

}
