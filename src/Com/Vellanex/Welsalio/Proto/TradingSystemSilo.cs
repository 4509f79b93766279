/*
 * Lists the trading system silos as protobuf enum numbers 0 to 3, each tied to its proto name via
 * OriginalName.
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
  /// Trading system silo
  /// </summary>
  public enum TradingSystemSilo {
    /// <summary>
    /// An unset silo field decodes to this zero value.
    /// </summary>
    [pbr::OriginalName("SILO_UNKNOWN")] SiloUnknown = 0,
    [pbr::OriginalName("SILO_ICE")] SiloIce = 1,
    [pbr::OriginalName("SILO_LIFFE")] SiloLiffe = 2,
    [pbr::OriginalName("SILO_ENDEX")] SiloEndex = 3,
  }

  #endregion

}

#endregion Designer generated code
