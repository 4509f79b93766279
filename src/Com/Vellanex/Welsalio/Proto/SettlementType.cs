/*
 * Gives the settlement type values as protobuf enum numbers, with OriginalName holding each proto
 * name.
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
  /// Delivery settlement type
  /// </summary>
  public enum SettlementType {
    /// <summary>
    /// An unset settlement field decodes to this zero value, not to financial or physical.
    /// </summary>
    [pbr::OriginalName("SETTLEMENT_UNKNOWN")] SettlementUnknown = 0,
    [pbr::OriginalName("SETTLEMENT_FINANCIAL")] SettlementFinancial = 1,
    [pbr::OriginalName("SETTLEMENT_PHYSICAL")] SettlementPhysical = 2,
  }

  #endregion

}

#endregion Designer generated code
