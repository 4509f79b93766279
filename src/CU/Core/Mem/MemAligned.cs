/*
 * Places fixed-size unmanaged values at byte offsets inside one block of memory the caller
 * supplies. Each MemAlignedBase keeps an Offset and a pointer resolved by Link, either from a raw
 * base pointer or from a MemRange that must be large enough to hold it; Construct(MemRange) links
 * and then zero-fills the item's bytes. MemAlignedT gives typed read and write access through that
 * pointer. MemAlignedRecord gathers items, feeds each to a MemAligner whose EndOffset becomes
 * Capacity, and links or constructs them all in insertion order.
 */
#pragma warning disable 1591 // disable xml comment warning

namespace CU.Core.Mem {
  public abstract class MemAlignedBase : IMemAligned
  {
    public abstract int Size { get; }
    public abstract int AlignTo { get; }

    public abstract bool Construct();

    protected virtual void InitDefault() {
      Range.Fill(0);
    }

    public int Offset {
      get { return myOffset; }
      set { myOffset = value; }
    }

    /// <summary>
    /// Adds the offset to the base with no size check; a zero base clears the pointer, so IsNull
    /// turns true and the call returns false.
    /// </summary>
    public unsafe bool Link(System.IntPtr basePtr) {
      if (basePtr == System.IntPtr.Zero) {
        myPtr = System.IntPtr.Zero;
        return false;
      }
      myPtr = basePtr + myOffset;
      return true;
    }

    public unsafe bool Link(MemRange baseRange) {
      // Bounds check: offset 8 with Size 8 needs a ByteCount of at least 16; on failure the
      // pointer is cleared rather than left stale.
      if((myOffset + Size) > baseRange.ByteCount) {
        myPtr = System.IntPtr.Zero;
        return false;
      }

      myPtr = ((System.IntPtr) baseRange.Begin) + myOffset;
      return true;
    }

    /// <summary>
    /// Linking must come first, since InitDefault writes through Range, which is built from the
    /// linked pointer.
    /// </summary>
    public bool Construct(MemRange baseRange) {
      if (!Link(baseRange)) {
        return false;
      }
      InitDefault();
      return true;
    }

    public bool IsNull { get { return myPtr == System.IntPtr.Zero; } }
    public System.IntPtr Ptr { get { return myPtr; } }
    public unsafe MemRange Range {
      get {
        return new MemRange(myPtr.ToPointer(), Size);
      }
    }

    protected MemAlignedBase() { }

    private int myOffset;
    private System.IntPtr myPtr;
  }


  public class MemAlignedT<TValue> : MemAlignedBase
    where TValue : unmanaged
  {
    private static readonly unsafe int ourSize = sizeof(TValue);
    /// <summary>
    /// Alignment equals the value's size capped at 8: a 2-byte short aligns to 2, a 16-byte decimal
    /// to 8.
    /// </summary>
    private static readonly unsafe int ourAlignTo = System.Math.Min(sizeof(TValue), 8);

    public override int Size { get { return ourSize; } }
    public override int AlignTo { get { return ourAlignTo; } }

    /// <summary>
    /// Unlike Construct(MemRange), this does not link; it needs a pointer set by an earlier Link
    /// call.
    /// </summary>
    public override bool Construct() {
      if (IsNull) {
        return false;
      }
      Value = default(TValue);
      return true;
    }

    public unsafe TValue* ValuePtr { get { return (TValue*) Ptr.ToPointer(); } }
    public unsafe TValue Value {
      get { return *ValuePtr; }
      set { *ValuePtr = value; }
    }
  }

  public class MemAlignedRecord : CoreArrayViewBase<IMemAligned>, IMemAlignedRecord, System.Collections.Generic.IEnumerable<IMemAligned> {
    public int Capacity { get { return myAligner.EndOffset; } }

    public void Add(IMemAligned item) {
      myItems.Add(item);
      myAligner.Append(item);
    }

    public void Add(System.Collections.Generic.IEnumerable<IMemAligned> items) {
      foreach (var item in items) {
        Add(item);
      }
    }

    /// <summary>
    /// Links items in insertion order and stops at the first failure, leaving earlier items linked.
    /// </summary>
    public bool Link(System.IntPtr basePtr) {
      foreach (var item in myItems) {
        if (!item.Link(basePtr)) {
          return false;
        }
      }

      return true;
    }

    public bool Link(MemRange baseRange) {
      foreach (var item in myItems) {
        if (!item.Link(baseRange)) {
          return false;
        }
      }

      return true;
    }

    public void LinkOrThrow(MemRange baseRange) {
      if (!Link(baseRange)) {
        throw new System.Exception("Error linking MemAlignedRecord");
      }
    }

    public bool Construct(MemRange baseRange) {
      foreach (var item in myItems) {
        if (!item.Construct(baseRange)) {
          return false;
        }
      }

      return true;
    }

    public void ConstructOrThrow(MemRange baseRange) {
      if (!Construct(baseRange)) {
        throw new System.Exception("Error constructing MemAlignedRecord");
      }
    }

    public System.Collections.Generic.IEnumerator<IMemAligned> GetEnumerator() {
      return myItems.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    protected override int getCount() { return myItems.Count; }
    protected override IMemAligned getValueAt(int index) { return myItems[index]; }

    private System.Collections.Generic.List<IMemAligned> myItems = new System.Collections.Generic.List<IMemAligned>();
    private MemAligner myAligner = new MemAligner();
  }
}
#pragma warning restore 1591 // restore xml comment warning
