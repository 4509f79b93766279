/*
 * Units of a time range period, each carrying its plural display label in Description.
 */
using System.ComponentModel;

namespace XL.Common.Enums
{
  public enum ETimeRangePeriod
  {
    [Description("Seconds")]
    Second,
    [Description("Minutes")]
    Minute,
    [Description("Hours")]
    Hour,
    [Description("Days")]
    Day,
    [Description("Weeks")]
    Week,
    [Description("Months")]
    Month,
    [Description("Quarters")]
    Quarter,
    [Description("Years")]
    Year,
    [Description("Values")]
    Value
  }
}
