/*
 * Enumerates strip types as protobuf enum values numbered 0 to 14, each with its proto name in an
 * OriginalName attribute.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  #region Enums
  /// <summary>
  /// All the values of the strip type
  /// </summary>
  public enum StripType {
    /// <summary>
    /// An unset strip field reads as StripUnknown, while StripAny is a separate value at 1 that has
    /// to be set explicitly.
    /// </summary>
    [pbr::OriginalName("STRIP_UNKNOWN")] StripUnknown = 0,
    [pbr::OriginalName("STRIP_ANY")] StripAny = 1,
    [pbr::OriginalName("STRIP_HOUR")] StripHour = 2,
    [pbr::OriginalName("STRIP_DAY")] StripDay = 3,
    [pbr::OriginalName("STRIP_WEEK")] StripWeek = 4,
    [pbr::OriginalName("STRIP_MONTH")] StripMonth = 5,
    [pbr::OriginalName("STRIP_QUARTER")] StripQuarter = 6,
    [pbr::OriginalName("STRIP_YEAR")] StripYear = 7,
    [pbr::OriginalName("STRIP_PERIOD")] StripPeriod = 8,
    [pbr::OriginalName("STRIP_CUSTOM")] StripCustom = 9,
    [pbr::OriginalName("STRIP_ROLLING")] StripRolling = 10,
    [pbr::OriginalName("STRIP_BAL_WEEK")] StripBalWeek = 11,
    [pbr::OriginalName("STRIP_BAL_MONTH")] StripBalMonth = 12,
    [pbr::OriginalName("STRIP_SPOT")] StripSpot = 13,
    /// <summary>
    /// StripOther at 14 is the highest defined number; the C# protobuf runtime keeps larger numbers
    /// from the wire as plain casts of the enum type rather than mapping them to a member.
    /// </summary>
    [pbr::OriginalName("STRIP_OTHER")] StripOther = 14,
  }

  #endregion

}

#endregion Designer generated code
