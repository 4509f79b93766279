/*
 * Defines a parameter record with one IsSnapshot flag that the constructor turns on, and a struct
 * view that reads it from any record given by a FlatHandle. The view holds only the handle and
 * resolves the flag through a static template record shared by all views.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLCScreenStrategyListParams : TFlatRecordT<XLCScreenStrategyListParamsView> {
    public TScalar<bool> IsSnapshot;

    public XLCScreenStrategyListParams() : base((ushort)EUserType.XLCScreenStrategyListParams) {
      AutoInit();
      IsSnapshot.Set(true);
    }

    public override XLCScreenStrategyListParamsView ConstructView(FlatHandle flatHandle) {
      return new XLCScreenStrategyListParamsView(flatHandle);
    }

    public override XLCScreenStrategyListParamsView GetView() {
      return new XLCScreenStrategyListParamsView(GetHandle());
    }
  }

  public struct XLCScreenStrategyListParamsView {
    private FlatHandle myHandle;
    private static XLCScreenStrategyListParams ourRecord = new XLCScreenStrategyListParams();

    public XLCScreenStrategyListParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TScalarView<bool> IsSnapshot {
      get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
    }
  }
}
