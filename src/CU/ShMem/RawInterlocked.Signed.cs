using System.Threading;

namespace CU.ShMem
{
  internal unsafe partial class RawInterlocked
  {
    public static int Increment(int* ptr) => Interlocked.Increment(ref *ptr);

    public static int Decrement(int* ptr) => Interlocked.Decrement(ref *ptr);

    public static void Set(long* dstPtr, long value) => Interlocked.Exchange(ref *dstPtr, value);
  }
}
