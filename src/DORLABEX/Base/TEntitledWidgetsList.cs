/*
 * Stores entitlement flags as a flat record of booleans, plus a struct view that reads them back
 * from a handle. The class constructor gives the base its user type and calls AutoInit, and the
 * instance's own handle or any supplied handle can be wrapped in a view. The view keeps one static
 * template instance. For each flag it asks the same-named template field for an item view over the
 * wrapped handle. The view only reads and holds nothing but the handle.
 */
using System.Runtime.CompilerServices;
using CU;
using CU.ShMem;

namespace DORLABEX.Base {
  /// <summary>
  /// Entitlement flags, one boolean for each feature. AutoInit sets up the public fields, so adding
  /// a field here changes the record layout.
  /// </summary>
  public class TEntitledWidgetsList : TFlatRecordT<TEntitledWidgetsListView> {
    /// <summary>
    /// Passes the EntitledWidgetsList user type to the base. AutoInit runs in the constructor, so
    /// each new instance gets every flag, including the static template that the view builds.
    /// </summary>
    public TEntitledWidgetsList()
      : base((int)EUserType.EntitledWidgetsList) {
      this.AutoInit();
    }

    /// <summary>
    /// Wraps a handle supplied by the caller, so a view can read a record that this instance did
    /// not create.
    /// </summary>
    public override TEntitledWidgetsListView ConstructView(FlatHandle flatHandle) {
      return new TEntitledWidgetsListView(flatHandle);
    }

    /// <summary>
    /// Wraps this instance's own handle, giving a read view of the flags set on it.
    /// </summary>
    public override TEntitledWidgetsListView GetView() {
      return new TEntitledWidgetsListView(GetHandle());
    }

    /// <summary>
    /// Field order here probably defines the record layout, so new flags should be appended at the
    /// end rather than inserted.
    /// </summary>
    public TScalar<bool> AllowBasicXL;
    public TScalar<bool> AllowDataPoint;
    public TScalar<bool> AllowDotNetApi;
    public TScalar<bool> AllowFormulaBuilder;
    public TScalar<bool> AllowForwardCurves;
    public TScalar<bool> AllowFSXL;
    public TScalar<bool> AllowIDFX;
    public TScalar<bool> AllowMarketDepth;
    public TScalar<bool> AllowNYSEConnect;
    public TScalar<bool> AllowOptions;
    public TScalar<bool> AllowPython; 
    public TScalar<bool> AllowPythonS2F;
    public TScalar<bool> AllowQuoteTable;
    public TScalar<bool> AllowS2F;
    public TScalar<bool> AllowTimeAndSales;
    public TScalar<bool> AllowTimeSeries;
    public TScalar<bool> AllowVBA;
    public TScalar<bool> AllowWaterfall;
    public TScalar<bool> AllowXLLITE;
    public TScalar<bool> AllowZEConnection;
    public TScalar<bool> IsCEPUser;
    public TScalar<bool> AllowCScreen;
    public TScalar<bool> AllowIPA;
    public TScalar<bool> AllowRecognition;
    /// <summary>
    /// A new flag also needs a matching getter in TEntitledWidgetsListView, because the view
    /// exposes only the fields it names.
    /// </summary>
    public TScalar<bool> AllowFixedIncome;
  }

  /// <summary>
  /// A struct holding one handle, so copies are cheap and all of them share the same static
  /// template.
  /// </summary>
  public struct TEntitledWidgetsListView {
    /// <summary>
    /// The handle of the record being read. Nothing in the view releases or replaces it after
    /// construction.
    /// </summary>
    FlatHandle myHandle;
    /// <summary>
    /// A shared template record maps each field onto the handle the view wraps.
    /// </summary>
    static TEntitledWidgetsList ourRecord = new TEntitledWidgetsList();

    /// <summary>
    /// The handle is stored without any check, so an unsuitable handle is not caught here.
    /// </summary>
    public TEntitledWidgetsListView(FlatHandle flatHandle) {
      myHandle = flatHandle;
    }

    /// <summary>
    /// Each getter must name the matching field on ourRecord. Pointing at the wrong field silently
    /// reads another flag.
    /// </summary>
    public TScalarView<bool> AllowBasicXL { get { return ourRecord.AllowBasicXL.GetRecordItemView(myHandle); } }
    /// <summary>
    /// Each getter builds a new item view on every access instead of caching one, so repeated reads
    /// go through the template again.
    /// </summary>
    public TScalarView<bool> AllowDataPoint { get { return ourRecord.AllowDataPoint.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowDotNetApi { get { return ourRecord.AllowDotNetApi.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowFormulaBuilder { get { return ourRecord.AllowFormulaBuilder.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowForwardCurves { get { return ourRecord.AllowForwardCurves.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowFSXL { get { return ourRecord.AllowFSXL.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowIDFX { get { return ourRecord.AllowIDFX.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowMarketDepth { get { return ourRecord.AllowMarketDepth.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowNYSEConnect { get { return ourRecord.AllowNYSEConnect.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowOptions { get { return ourRecord.AllowOptions.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowPython { get { return ourRecord.AllowPython.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowPythonS2F { get { return ourRecord.AllowPythonS2F.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowQuoteTable { get { return ourRecord.AllowQuoteTable.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowS2F { get { return ourRecord.AllowS2F.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowTimeAndSales { get { return ourRecord.AllowTimeAndSales.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowTimeSeries { get { return ourRecord.AllowTimeSeries.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowVBA { get { return ourRecord.AllowVBA.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowWaterfall { get { return ourRecord.AllowWaterfall.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowXLLITE { get { return ourRecord.AllowXLLITE.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowZEConnection { get { return ourRecord.AllowZEConnection.GetRecordItemView(myHandle); } }
    public TScalarView<bool> IsCEPUser { get { return ourRecord.IsCEPUser.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowCScreen { get { return ourRecord.AllowCScreen.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowIPA { get { return ourRecord.AllowIPA.GetRecordItemView(myHandle); } }
    public TScalarView<bool> AllowRecognition { get { return ourRecord.AllowRecognition.GetRecordItemView(myHandle); } }
    /// <summary>
    /// Getters return TScalarView&lt;bool&gt; wrappers rather than plain bools, so callers read
    /// each flag's value through the returned view.
    /// </summary>
    public TScalarView<bool> AllowFixedIncome { get { return ourRecord.AllowFixedIncome.GetRecordItemView(myHandle); } }

  }
}
