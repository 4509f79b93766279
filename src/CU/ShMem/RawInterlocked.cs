using System.Threading;
using System.Runtime.CompilerServices;

namespace CU.ShMem
{
  /// <summary>
  /// Various utility methods on primitive types. Primitive types are untyped,
  /// hence unsafe cast from raw memory.
  /// </summary>
  internal unsafe partial class RawInterlocked
  {
    public static uint Increment(uint* ptr)
    {
      unsafe {
      // Reinterprets the same 32 bits, so wraparound matches unsigned arithmetic: incrementing
      // 0xFFFFFFFF gives 0.
      return (uint) Increment((int*)ptr);
      }
    }

    public static uint Decrement(uint* ptr)
    {
      unsafe {
      return (uint) Decrement((int*)ptr);
      }
    }

    /// <summary>
    /// Atomic (Interlocked) Set. In .Net, reads and write from a properly
    /// aligned type are automatically atomic, so Interlocked lock here just
    /// helps us set a memory barrier.
    /// </summary>
    public static void Set(ulong * dstPtr, ulong value)
    {
      unsafe {
      // The bit pattern is kept unchanged; values above long.MaxValue pass as negative longs.
      Set((long*)dstPtr, (long)value);
      }
    }
  }
}
