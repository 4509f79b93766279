/*
 * Older function names for each plugin kind. GetRootParams checks them only when the caller passes
 * a legacy type other than eNone, and that type's name matches the formula.
 */
using System.ComponentModel;

namespace XL.Common.Enums
{
  public enum ELegacyPluginType
  {
    [Description("ICEQuotes")]
    eQuote,
    /// <summary>
    /// The same RTD name appears in the other plugin enums, so an RTD formula matches in all three
    /// lookups.
    /// </summary>
    [Description("RTD")]
    eDataPoint,
    [Description("ICESeries")]
    eTimeSeries,
    [Description("ICEFormulas")]
    eFormula,
    [Description("ICECurves")]
    eForwardCurve,
    [Description("ICETimeSales")]
    eTimeAndSales,
    [Description("ICEOptions")]
    eOptions,
    [Description("ICEIpa")]
    eIPA,
    [Description("ICEWaterfall")]
    eWaterfall,
    [Description("ICEQB")]
    eCScreen,
    [Description("ICEMarketDepth")]
    eMarketDepth,
    [Description("ICEChat")]
    eRecognition,
    [Description("Unknown")]
    eNone,
  }
}
