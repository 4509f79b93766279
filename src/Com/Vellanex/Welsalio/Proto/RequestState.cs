/*
 * Lists the states a request can be in as protobuf enum values, each tied to its proto name
 * through OriginalName.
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
  /// Enumeration of REQUEST_STATEes
  /// </summary>
  public enum RequestState {
    /// <summary>
    /// An unset state field decodes as 0, which is Unknown rather than Error.
    /// </summary>
    [pbr::OriginalName("REQUEST_STATE_UNKNOWN")] Unknown = 0,
    [pbr::OriginalName("REQUEST_STATE_ERROR")] Error = 1,
    [pbr::OriginalName("REQUEST_STATE_QUEUED")] Queued = 2,
    [pbr::OriginalName("REQUEST_STATE_PROCESSED")] Processed = 3,
  }

  #endregion

}

#endregion Designer generated code
