/*
 * Defines a parameter record holding an integer Handle, a Row, a Column and an IsSnapshot flag,
 * with no defaults set beyond what AutoInit() leaves, and a struct view over it. Each view
 * property asks a shared static template's field for its view inside the record named by the
 * stored FlatHandle.
 */
using CU.ShMem;

namespace DORLABEX.Base {
  public class XLCScreenCellParams : TFlatRecordT<XLCScreenCellParamsView> {
    /// <summary>
    /// This is an integer field named Handle stored in the record; it is distinct from the
    /// FlatHandle the view holds.
    /// </summary>
    public TScalar<int> Handle;
    public TScalar<int> Row;
    public TScalar<int> Column;
    public TScalar<bool> IsSnapshot;

    public XLCScreenCellParams() : base((ushort)EUserType.XLCScreenCellParams) {
      AutoInit();
    }

    public override XLCScreenCellParamsView ConstructView(FlatHandle flatHandle) {
      return new XLCScreenCellParamsView(flatHandle);
    }

    public override XLCScreenCellParamsView GetView() {
      return new XLCScreenCellParamsView(GetHandle());
    }
  }

  public struct XLCScreenCellParamsView {
    private FlatHandle myHandle;
    private static XLCScreenCellParams ourRecord = new XLCScreenCellParams();

    public XLCScreenCellParamsView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    public TScalarView<int> Handle {
      get { return ourRecord.Handle.GetRecordItemView(myHandle); }
    }

    public TScalarView<int> Row {
      get { return ourRecord.Row.GetRecordItemView(myHandle); }
    }

    public TScalarView<int> Column {
      get { return ourRecord.Column.GetRecordItemView(myHandle); }
    }

    public TScalarView<bool> IsSnapshot {
      get { return ourRecord.IsSnapshot.GetRecordItemView(myHandle); }
    }
  }
}
