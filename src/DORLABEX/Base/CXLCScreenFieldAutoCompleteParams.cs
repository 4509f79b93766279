/*
 * Defines a parameter record carrying a Keyword string and a MaxNumberOfSuggestions count that
 * starts at 10, together with a struct view that reads both from the record a handle names. The
 * view keeps just the handle and resolves each property through a static template record shared by
 * all views.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLCScreenFieldAutoCompleteParams : TFlatRecordT<XLCScreenFieldAutoCompleteParamsView> {
    public TString Keyword;
    public TScalar<int> MaxNumberOfSuggestions;

    public XLCScreenFieldAutoCompleteParams() : base((ushort)EUserType.XLCScreenFieldAutoCompleteParams) {
      AutoInit();
      // This value applies when the caller never sets the count; a fresh record reads 10.
      MaxNumberOfSuggestions.Set(10);
    }

    public override XLCScreenFieldAutoCompleteParamsView ConstructView(FlatHandle flatHandle) {
      return new XLCScreenFieldAutoCompleteParamsView(flatHandle);
    }

    public override XLCScreenFieldAutoCompleteParamsView GetView() {
      return new XLCScreenFieldAutoCompleteParamsView(GetHandle());
    }
  }

  public struct XLCScreenFieldAutoCompleteParamsView {
    private FlatHandle myHandle;
    private static XLCScreenFieldAutoCompleteParams ourRecord = new XLCScreenFieldAutoCompleteParams();

    public XLCScreenFieldAutoCompleteParamsView(FlatHandle flatHandle) {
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
