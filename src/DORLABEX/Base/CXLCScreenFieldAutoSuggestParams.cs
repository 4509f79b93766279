/*
 * Defines a record with the same layout as the auto-complete parameters, a Keyword and a
 * MaxNumberOfSuggestions count defaulting to 10, but built with its own EUserType id, so the two
 * are told apart only by that id. Its struct view reads both fields through a static template for
 * the handle it stores.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLCScreenFieldAutoSuggestParams : TFlatRecordT<XLCScreenFieldAutoSuggestParamsView> {
    public TString Keyword;
    public TScalar<int> MaxNumberOfSuggestions;

    public XLCScreenFieldAutoSuggestParams() : base((ushort)EUserType.XLCScreenFieldAutoSuggestParams) {
      AutoInit();
      // The default of 10 holds until a caller sets another value.
      MaxNumberOfSuggestions.Set(10);
    }

    public override XLCScreenFieldAutoSuggestParamsView ConstructView(FlatHandle flatHandle) {
      return new XLCScreenFieldAutoSuggestParamsView(flatHandle);
    }

    public override XLCScreenFieldAutoSuggestParamsView GetView() {
      return new XLCScreenFieldAutoSuggestParamsView(GetHandle());
    }
  }

  public struct XLCScreenFieldAutoSuggestParamsView {
    private FlatHandle myHandle;
    private static XLCScreenFieldAutoSuggestParams ourRecord = new XLCScreenFieldAutoSuggestParams();

    public XLCScreenFieldAutoSuggestParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TStringView Keyword {
      get { return ourRecord.Keyword.GetRecordItemView(myHandle); }
    }

    public TScalarView<int> MaxNumberOfSuggestions {
      get { return ourRecord.MaxNumberOfSuggestions.GetRecordItemView(myHandle); }
    }
  }
}
