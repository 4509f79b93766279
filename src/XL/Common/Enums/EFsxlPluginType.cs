/*
 * Gives each plugin kind the Excel function name stored in its Description. XLGenParser matches a
 * formula's function name against that text: IsPluginType ignores case, while the lookup used by
 * GetRootParams needs an exact match.
 */
using System.ComponentModel;

namespace XL.Common.Enums
{
  /// <summary>
  /// Excel tools supports plugins by attaching specific excel function
  /// </summary>
  public enum EFsxlPluginType
  {
    [Description("QuoteIDC")]
    eQuote,
    [Description("RTD")]
    eDataPoint,
    [Description("SeriesIDC")]
    eTimeSeries,
    [Description("FormulaIDC")]
    eFormula,
    [Description("CurvesIDC")]
    eForwardCurve,
    [Description("TimeSalesIDC")]
    eTimeAndSales,
    [Description("OptionsIDC")]
    eOptions,
    [Description("RecognitionIDC")]
    eRecognition,
    [Description("MarketDepthIDC")]
    eMarketDepth,
    [Description("IPAIDC")]
    eIPA,
    [Description("WaterfallIDC")]
    eWaterfall,
    [Description("CScreenIDC")]
    eCScreen,

    /// <summary>
    /// The name lookup returns this when no Description matches the formula name.
    /// </summary>
    [Description("Unknown")]
    eNone,
  }
}
