using System.Diagnostics;

namespace DradaVo.Core
{
    /// <summary>
    /// Debug checks of the DradaVo core code, reported through System.Diagnostics.Debug.
    /// </summary>
    public static class RFDebug
    {
        public static void Assert(bool condition)
        {
            Debug.Assert(condition);
        }

        public static void NotNull(object value)
        {
            Debug.Assert(value != null, "Unexpected null value");
        }
    }
}
