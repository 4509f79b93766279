using System;

namespace CU.ShMem.Composite
{
  /// <summary>
  /// This is not inteded to be a useful interval-like object.
  /// It does not even implement a solid api properly. (e.g., it doesn't
  /// handle TryGet stuff for iterating etc.)
  /// Use this to treat shmem items comparably with a clear intent.
  /// </summary>
  public struct CompositeRange<T> where T : IComparable<T>
  {
    public T Begin, End;

    public CompositeRange(T begin, T end)
    {
      Begin = begin;
      End = end;
    }

    /// <summary>
    /// Half-open: Begin is included, End is not, so an empty range results when Begin equals End.
    /// </summary>
    public bool Contains(T value) =>
      Begin.CompareTo(value) <= 0 &&
      End.CompareTo(value) > 0;
  }
}
