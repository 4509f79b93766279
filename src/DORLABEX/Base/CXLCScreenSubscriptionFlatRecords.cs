/*
 * Defines a parameter record with workbook, worksheet and cell address strings, four string lists
 * for underlying and strategy filters, fields and sort order, and an integer Precision, plus a
 * view struct over it. No defaults are set, so every field keeps whatever AutoInit() leaves. The
 * view stores only a FlatHandle and maps each property to a static template's field view for that
 * handle.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLCScreenSubscriptionParams : TFlatRecordT<XLCScreenSubscriptionParamsView> {
    public TString WorkbookName;
    public TString Worksheet;
    public TString CellAddress;
    public TStringArray UnderlyingFilterList;
    public TStringArray StrategyFilterList;
    public TStringArray FieldList;
    public TStringArray SortOrderList;
    /// <summary>
    /// This is the record's own Precision field, separate from the Base block that WaterfallParams
    /// embeds.
    /// </summary>
    public TScalar<int> Precision;

    public XLCScreenSubscriptionParams() : base((ushort)EUserType.XLCScreenSubscriptionParams) {
      AutoInit();
    }

    public override XLCScreenSubscriptionParamsView ConstructView(FlatHandle flatHandle) {
      return new XLCScreenSubscriptionParamsView(flatHandle);
    }

    public override XLCScreenSubscriptionParamsView GetView() {
      return new XLCScreenSubscriptionParamsView(GetHandle());
    }
  }

  public struct XLCScreenSubscriptionParamsView {
    private FlatHandle myHandle;
    /// <summary>
    /// There is one template per type, shared by all views; its field objects locate each value in
    /// the record given by myHandle.
    /// </summary>
    private static XLCScreenSubscriptionParams ourRecord = new XLCScreenSubscriptionParams();

    public XLCScreenSubscriptionParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TStringView WorkbookName {
      get { return ourRecord.WorkbookName.GetRecordItemView(myHandle); }
    }

    public TStringView Worksheet {
      get { return ourRecord.Worksheet.GetRecordItemView(myHandle); }
    }

    public TStringView CellAddress {
      get { return ourRecord.CellAddress.GetRecordItemView(myHandle); }
    }

    public TStringArrayView UnderlyingFilterList {
      get { return ourRecord.UnderlyingFilterList.GetRecordItemView(myHandle); }
    }

    public TStringArrayView StrategyFilterList {
      get { return ourRecord.StrategyFilterList.GetRecordItemView(myHandle); }
    }

    public TStringArrayView FieldList {
      get { return ourRecord.FieldList.GetRecordItemView(myHandle); }
    }

    public TStringArrayView SortOrderList {
      get { return ourRecord.SortOrderList.GetRecordItemView(myHandle); }
    }

    public TScalarView<int> Precision {
      get { return ourRecord.Precision.GetRecordItemView(myHandle); }
    }

  }
}
