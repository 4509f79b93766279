/*
 * Assertion hooks with empty bodies; calls vanish outside DEBUG builds.
 */
using System.Diagnostics;

namespace WeldeFen {
public class DebugHelpers {
  [Conditional("DEBUG")]
  public static void Assert(bool b) {
  }

  [Conditional("DEBUG")]
  public static void Assert(bool b, string msg) {
  }
}
}
