/*
 * Declares a flat record holding three string lists, and a struct view that reads those lists from
 * whichever record a handle names. The view keeps only the handle, and each property asks a shared
 * template instance for the matching field's view inside that record.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class TSymbolAutoComplete : TFlatRecordT<TSymbolAutoCompleteView> {
    public TStringArray ServerList;
    public TStringArray FrequentList;
    public TStringArray RecentList;

    public TSymbolAutoComplete() : base((ushort)EUserType.SymbolAutoComplete) {
      AutoInit();
    }

    public override TSymbolAutoCompleteView ConstructView(FlatHandle flatHandle) {
      return new TSymbolAutoCompleteView(flatHandle);
    }

    public override TSymbolAutoCompleteView GetView() {
      return new TSymbolAutoCompleteView(GetHandle());
    }
  }

  public struct TSymbolAutoCompleteView {
    private FlatHandle myHandle;
    /// <summary>
    /// This template is created once per type and shared by every view. Each property goes through
    /// this template's field to reach the record named by myHandle.
    /// </summary>
    private static TSymbolAutoComplete ourRecord = new TSymbolAutoComplete();

    public TSymbolAutoCompleteView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TStringArrayView ServerList {
      get { return ourRecord.ServerList.GetRecordItemView(myHandle); }
    }

    public TStringArrayView FrequentList {
      get { return ourRecord.FrequentList.GetRecordItemView(myHandle); }
    }

    public TStringArrayView RecentList {
      get { return ourRecord.RecentList.GetRecordItemView(myHandle); }
    }
  }

}
