/*
 * Defines a parameter record whose single IsSnapshot flag is set to true on construction, and a
 * struct view that reads the flag from the record a handle names. All views of this type resolve
 * the value through one static template record.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLCScreenFieldListParams : TFlatRecordT<XLCScreenFieldListParamsView> {
    public TScalar<bool> IsSnapshot;

    public XLCScreenFieldListParams() : base((ushort)EUserType.XLCScreenFieldListParams) {
      AutoInit();
      IsSnapshot.Set(true);
    }

    public override XLCScreenFieldListParamsView ConstructView(FlatHandle flatHandle) {
      return new XLCScreenFieldListParamsView(flatHandle);
    }

    public override XLCScreenFieldListParamsView GetView() {
      return new XLCScreenFieldListParamsView(GetHandle());
    }
  }

  public struct XLCScreenFieldListParamsView {
    private FlatHandle myHandle;
    private static XLCScreenFieldListParams ourRecord = new XLCScreenFieldListParams();

    public XLCScreenFieldListParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TScalarView<bool> IsSnapshot {
      get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
    }
  }
}
