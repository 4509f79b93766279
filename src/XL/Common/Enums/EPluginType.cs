/*
 * Current function names for each plugin kind, read from each Description. The lookup scans
 * members in declaration order, returns the first exact match, and falls back to eNone.
 */
using System.ComponentModel;

namespace XL.Common.Enums
{
  /// <summary>
  /// Excel tools supports plugins by attaching specific excel function
  /// </summary>
  public enum EPluginType
  {
    [Description("ICEQuotes")]
    eQuote,
    [Description("ICESeries")]
    eTimeSeries,
    /// <summary>
    /// IsPluginType also accepts ICEExpression in any letter case for eFormula.
    /// </summary>
    [Description("ICEExpression")]
    eFormula,
    [Description("ICECurves")]
    eForwardCurve,
    [Description("ICETimeSales")]
    eTimeAndSales,
    [Description("ICEOptions")]
    eOptions,
    [Description("ICEAnalytics")]
    eIPA,
    [Description("ICEWaterfall")]
    eWaterfall,
    [Description("ICEQuoteBoard")]
    eCScreen,
    [Description("ICEMarketDepth")]
    eMarketDepth,
    [Description("ICEChat")]
    eRecognition,
    [Description("ICEPRD")]
    ePRD,
    [Description("Unknown")]
    eNone,
    /// <summary>
    /// It is declared after eNone, so it has the highest numeric value, and inserting members above
    /// it shifts that value.
    /// </summary>
    [Description("RTD")]
    eDataPoint,
  }
}
