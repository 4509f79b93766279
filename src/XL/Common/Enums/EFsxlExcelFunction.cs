using System.ComponentModel;

namespace XL.Common.Enums
{
  /// <summary>
  /// Contains constants of Excel built-in function names (as described at RCP: Excel tools > Function help)
  /// Note that these are only used in Flow Services Excel
  /// Any other Plugins would use EExcelFunction
  /// </summary>
  public enum EFsxlExcelFunction
  {
    /// <summary>
    /// This value is the RTD server identifier for this family, not a worksheet function.
    /// </summary>
    [Description("ice.rf_test")]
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

    [Description("FSJoinRange")]
    eJoinRange,

    /// <summary>
    /// Also recognised by GetTimeParams alongside the EExcelFunction range-def name.
    /// </summary>
    [Description("FSRangeDef")]
    eRangeDef,

    [Description("FSFldID")]
    eFldID,
  }
}
