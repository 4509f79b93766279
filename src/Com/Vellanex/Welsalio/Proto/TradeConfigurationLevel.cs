/*
 * Defines trade configuration levels as protobuf enum values, with their proto names held in
 * OriginalName attributes.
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
  /// Security permission enumerations
  /// </summary>
  public enum TradeConfigurationLevel {
    /// <summary>
    /// Zero here is TradeConfigLevelAny, not an unknown marker, so an unset level field reads as
    /// Any.
    /// </summary>
    [pbr::OriginalName("TRADE_CONFIG_LEVEL_ANY")] TradeConfigLevelAny = 0,
    [pbr::OriginalName("TRADE_CONFIG_LEVEL_CONFIGURATION")] TradeConfigLevelConfiguration = 1,
    [pbr::OriginalName("TRADE_CONFIG_LEVEL_PERMISSIONS")] TradeConfigLevelPermissions = 2,
  }

  #endregion

}

#endregion Designer generated code
