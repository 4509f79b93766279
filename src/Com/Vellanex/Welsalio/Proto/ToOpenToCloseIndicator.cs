/*
 * Declares the to-open/to-close indicator as a three-value protobuf enum, each member bound to its
 * proto name via OriginalName.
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
  /// To Open To Close indicator
  /// </summary>
  public enum ToOpenToCloseIndicator {
    /// <summary>
    /// None is 0, the value an unset indicator field decodes to.
    /// </summary>
    [pbr::OriginalName("TO_OPEN_TO_CLOSE_INDICATOR_NONE")] None = 0,
    [pbr::OriginalName("TO_OPEN_TO_CLOSE_INDICATOR_TO_OPEN")] ToOpen = 1,
    [pbr::OriginalName("TO_OPEN_TO_CLOSE_INDICATOR_TO_CLOSE")] ToClose = 2,
  }

  #endregion

}

#endregion Designer generated code
