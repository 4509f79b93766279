/*
 * Holds a parameter set with a title, symbol and field lists, several string filters, a row count
 * and a conditions logic value, plus an embedded base parameter block reached through Base. The
 * struct view holds only a handle and resolves each property through the field of one static
 * template record, so a view reads whatever record its handle names. A record built with new
 * starts with title "Waterfall", precision 3 and 10 rows.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class WaterfallParams : TFlatRecordT<WaterfallParamsView>, IXLBaseParams {
    private XLBaseParams myBase;

    public TString Title;
    public TStringArray SymbolList;
    public TStringArray FieldList;
    public TString TypeFilter;
    public TScalar<int> RowCount;
    public TString PriceFilter;
    public TString ValueFilter;
    public TString SizeFilter;
    public TString BrokerID;
    public TString ConditionsFilter;
    public TScalar<int> ConditionsLogic;

    public WaterfallParams() : base((ushort)EUserType.WaterfallParams) {
      // The defaults below are written after AutoInit() and are the values a freshly constructed
      // record carries until a caller overwrites them.
      AutoInit();

      Title.Value = "Waterfall";
      Base.Precision.Value = 3;
      RowCount.Value = 10;
    }

    public override WaterfallParamsView ConstructView(FlatHandle flatHandle) {
      return new WaterfallParamsView(flatHandle);
    }

    public override WaterfallParamsView GetView() {
      return new WaterfallParamsView(GetHandle());
    }

    /// <summary>
    /// Exposes the embedded base block. The constructor uses it to set Precision, and the view
    /// reaches the same block through its own Base property.
    /// </summary>
    public XLBaseParams Base {
      get { return myBase; }
    }
  }

  public struct WaterfallParamsView : IXLBaseParamsView {
    private FlatHandle myHandle;
    /// <summary>
    /// This is a shared template; its fields locate each value inside the record named by myHandle,
    /// so creating many views never builds more records.
    /// </summary>
    private static WaterfallParams ourRecord = new WaterfallParams();

    public WaterfallParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public XLBaseParamsView Base {
      get { return ourRecord.Base.GetRecordItemView(myHandle); }
    }

    public TStringView Title {
      get { return ourRecord.Title.GetRecordItemView(myHandle); }
    }

    public TStringArrayView SymbolList {
      get { return ourRecord.SymbolList.GetRecordItemView(myHandle); }
    }

    public TStringArrayView FieldList {
      get { return ourRecord.FieldList.GetRecordItemView(myHandle); }
    }

    public TStringView TypeFilter {
      get { return ourRecord.TypeFilter.GetRecordItemView(myHandle); }
    }

    public TScalarView<int> RowCount {
      get { return ourRecord.RowCount.GetRecordItemView(myHandle); }
    }

    public TStringView PriceFilter {
      get { return ourRecord.PriceFilter.GetRecordItemView(myHandle); }
    }

    public TStringView ValueFilter {
      get { return ourRecord.ValueFilter.GetRecordItemView(myHandle); }
    }

    public TStringView SizeFilter {
      get { return ourRecord.SizeFilter.GetRecordItemView(myHandle); }
    }

    public TStringView BrokerID {
      get { return ourRecord.BrokerID.GetRecordItemView(myHandle); }
    }

    public TStringView ConditionsFilter {
      get { return ourRecord.ConditionsFilter.GetRecordItemView(myHandle); }
    }

    public TScalarView<int> ConditionsLogic {
      get { return ourRecord.ConditionsLogic.GetRecordItemView(myHandle); }
    }
  }

}
