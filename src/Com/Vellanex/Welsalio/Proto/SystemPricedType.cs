/*
 * Defines the SystemPricedType values as protobuf enum numbers; every proto name carries the SPL
 * prefix, which the C# member names keep as Spl.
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
  /// The type of SPL order
  /// </summary>
  public enum SystemPricedType {
    /// <summary>
    /// SplNone is 0, so an unset field reads as no SPL type.
    /// </summary>
    [pbr::OriginalName("SPL_NONE")] SplNone = 0,
    [pbr::OriginalName("SPL_STRATEGY")] SplStrategy = 1,
    [pbr::OriginalName("SPL_STRATEGY_CRACK")] SplStrategyCrack = 2,
    [pbr::OriginalName("SPL_STRATEGY_HEDGE")] SplStrategyHedge = 3,
    [pbr::OriginalName("SPL_STRATEGY_AT_OPEN")] SplStrategyAtOpen = 4,
    [pbr::OriginalName("SPL_NON_AGGRESSOR_IPL")] SplNonAggressorIpl = 5,
    [pbr::OriginalName("SPL_VERTICAL")] SplVertical = 6,
  }

  #endregion

}

#endregion Designer generated code
