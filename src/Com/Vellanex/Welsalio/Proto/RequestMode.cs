/*
 * Maps each request mode to a fixed wire number, with OriginalName attributes giving the proto
 * names that reflection and JSON formatting use.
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
  /// Request Mode to be set when requesting RequestStrategies.
  /// </summary>
  public enum RequestMode {
    /// <summary>
    /// Zero is the proto3 default, so an unset mode field reads back as Unknown.
    /// </summary>
    [pbr::OriginalName("REQUEST_MODE_UNKNOWN")] Unknown = 0,
    [pbr::OriginalName("REQUEST_MODE_SNAPSHOT_ONLY")] SnapshotOnly = 1,
    [pbr::OriginalName("REQUEST_MODE_SUBSCRIPTION_ONLY")] SubscriptionOnly = 2,
    [pbr::OriginalName("REQUEST_MODE_SNAPSHOT_AND_SUBSCRIPTION")] SnapshotAndSubscription = 3,
  }

  #endregion

}

#endregion Designer generated code
