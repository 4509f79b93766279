/*
 * Lists the trading system silos as a protobuf enum, each member tagged with its protobuf name
 * through OriginalName.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  /// <summary>
  /// Define a Trading System silo.
  /// </summary>
  public enum TradingSystemSilo {
    /// <summary>
    /// Zero is the proto3 default, so an unset silo field reads as SiloUnknown.
    /// </summary>
    [pbr::OriginalName("SILO_UNKNOWN")] SiloUnknown = 0,
    [pbr::OriginalName("SILO_ICE")] SiloIce = 1,
    [pbr::OriginalName("SILO_LIFFE")] SiloLiffe = 2,
    [pbr::OriginalName("SILO_ENDEX")] SiloEndex = 3,
  }

}

#endregion Designer generated code
