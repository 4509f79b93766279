/*
 * Defines StpfInstruction values naming which order to reject: the taking order, the resting
 * order, both, or neither.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {

  #region Enums
  public enum StpfInstruction {
    /// <summary>
    /// None is 0, the proto3 default for an unset field.
    /// </summary>
    [pbr::OriginalName("NONE")] None = 0,
    [pbr::OriginalName("REJECT_TAKING_ORDER")] RejectTakingOrder = 1,
    [pbr::OriginalName("REJECT_RESTING_ORDER")] RejectRestingOrder = 2,
    [pbr::OriginalName("REJECT_BOTH_ORDERS")] RejectBothOrders = 3,
  }

  #endregion

}

#endregion Designer generated code
