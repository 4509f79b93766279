/*
 * Defines a parameter record with a single IsSnapshot flag, set to true by the constructor, and a
 * struct view that reads the flag from the record a handle names. The view resolves the value
 * through a static template record shared by every instance.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLConditionsParams : TFlatRecordT<XLConditionsParamsView> {
    public TScalar<bool> IsSnapshot;

    public XLConditionsParams() : base((ushort)EUserType.XLConditionsParams) {
      AutoInit();
      IsSnapshot.Set(true);
    }

    public override XLConditionsParamsView ConstructView(FlatHandle flatHandle) {
      return new XLConditionsParamsView(flatHandle);
    }

    public override XLConditionsParamsView GetView() {
      return new XLConditionsParamsView(GetHandle());
    }
  }

  public struct XLConditionsParamsView {
    private FlatHandle myHandle;
    private static XLConditionsParams ourRecord = new XLConditionsParams();

    public XLConditionsParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TScalarView<bool> IsSnapshot {
      get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
    }
  }
}
