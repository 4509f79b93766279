/*
 * Packs items one after another into a memory block: each start is the running end offset passed
 * through IntUtil.AlignUp, then the end advances by the item's size; Reset restarts at zero.
 */
using System.Collections.Generic;

namespace CU.Core.Mem {
  public class MemAligner {
    private int myEndOffset;

    public MemAligner() {
      Reset();
    }

    public void Reset() {
      myEndOffset = 0;
    }

    public int Append(int size, int alignTo) {
      var offset = (int)IntUtil.AlignUp(myEndOffset, alignTo);
      var endOffset = offset + size;
      myEndOffset = endOffset;
      return offset;
    }

    public int Append(IMemAligned item) {
      var offset = Append(item.Size, item.AlignTo);
      // Stores the placement on the item itself.
      item.Offset = offset;
      return offset;
    }

    /// <summary>
    /// Items are placed in enumeration order, so that order changes the padding.
    /// </summary>
    public void Append(IEnumerable<IMemAligned> itemList) {
      foreach (var item in itemList)
        Append(item);
    }

    public int EndOffset {
      get { return myEndOffset; }
    }
  }
}
