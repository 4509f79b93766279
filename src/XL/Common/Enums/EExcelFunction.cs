using System.ComponentModel;

namespace XL.Common.Enums
{
  /// <summary>
  /// Contains constants of Excel built-in function names (as described at RCP: Excel tools > Function help)
  /// </summary>
  public enum EExcelFunction
  {
    /// <summary>
    /// This value names the RTD server, not a worksheet function.
    /// </summary>
    [Description("IXL")]
    eRTDServer,

    // RTD function.
    [Description("RTD")]
    eLongRTD,

    [Description("ICERTD")]
    eShortRTD,

    [Description("RTD")]
    eLongTimeline,

    [Description("ICETimeline")]
    eShortTimeline,

    // The idea of our JoinRange is about having it act as concatenation operator ('&') on cell references/ranges.
    // Right now it cannot handle RTD function automatically, so I have to use "literal" JoinRange (notice lowercase & no extra space after the opening bracket):
    // JoinRange(A1{sep};A2{ ... }An)
    // where "A{i}" refers to a cell.
    [Description("ICEJoinRange")]
    eJoinRange,

    /// <summary>
    /// XLGenParser.GetTimeParams matches this name at the start of time parameters, ignoring case.
    /// </summary>
    [Description("ICERangeDef")]
    eRangeDef,

    // Not in common XL
    [Description("ICEFldID")]
    eFldID,

    [Description("ICECSCell")]
    eCSCell,

    [Description("ICEJoinRangeSh")]
    eJoinRangeSh,

    [Description("ICENA")]
    eNA,

    [Description("ICEQuote")]
    eQuote,

    [Description("ICEWaterfallCell")]
    eWaterfallCell,

    [Description("ICEIPABOND")]
    eIPACell,

    [Description("ICEIPARTDInput")]
    eIPAInput,

    [Description("ICEMarketDepthCell")]
    eMarketDepthCell,

    [Description("ICERecognitionCell")]
    eRecognitionCell,

    /// <summary>
    /// These names are the worksheet function names; renaming one breaks existing formulas.
    /// </summary>
    [Description("ICEZERO")]
    eZero,

    [Description("ICEFORMAT")]
    eIceFormat,
  }
}
