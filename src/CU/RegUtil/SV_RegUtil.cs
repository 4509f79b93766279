using CU.Core;

namespace CU.RegUtil
{
  /// <summary>
  /// String views that the registration code matches against.
  /// </summary>
  internal static class SV_RegUtil
  {
    public static readonly StrView s_Space = new StrView(" ");
  }
}
