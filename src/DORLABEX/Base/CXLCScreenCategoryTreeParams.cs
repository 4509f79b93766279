/*
 * Defines a parameter record with a single IsSnapshot flag, which the constructor sets to true,
 * and a struct view that reads that flag from any record given by a handle. The view goes through
 * the field of a static template record, so all views of this type share one template.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLCScreenCategoryTreeParams : TFlatRecordT<XLCScreenCategoryTreeParamsView> {
    public TScalar<bool> IsSnapshot;

    public XLCScreenCategoryTreeParams() : base((ushort)EUserType.XLCScreenCategoryTreeParams) {
      AutoInit();
      IsSnapshot.Set(true);
    }

    public override XLCScreenCategoryTreeParamsView ConstructView(FlatHandle flatHandle) {
      return new XLCScreenCategoryTreeParamsView(flatHandle);
    }

    public override XLCScreenCategoryTreeParamsView GetView() {
      return new XLCScreenCategoryTreeParamsView(GetHandle());
    }
  }

  public struct XLCScreenCategoryTreeParamsView {
    private FlatHandle myHandle;
    private static XLCScreenCategoryTreeParams ourRecord = new XLCScreenCategoryTreeParams();

    public XLCScreenCategoryTreeParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TScalarView<bool> IsSnapshot {
      get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
    }
  }
}
