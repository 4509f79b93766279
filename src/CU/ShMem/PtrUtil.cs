using System;

namespace CU.ShMem
{
  /// <summary>
  /// Various utility methods on raw pointer values.
  /// </summary>
  internal unsafe class PtrUtil
  {
    public const long CacheLineSize = 64; // not nessesarily actual cache line size, but often the same.
    public const long CacheLineOffsetMask64 = (long)0x0000_0000_0000_0003Fu;
    public const long CacheLineAddrMask64 = unchecked((long)0xFFFF_FFFF_FFFF_FFC0u);

    // Elements of a segment can be uniquely offset-indexed with a 32-bit value.
    // Of course it has to be bounds checked.
    public static long PtrOffset<T>(T* basePtr, T* ptr, long invalidOffset = 0) where T: unmanaged
    {
      // Element difference, not bytes: for long pointers 16 bytes apart this is 2.
      long offset = ptr - basePtr;

      // Offsets must fit a 32-bit index; a pointer below the base or past int.MaxValue elements
      // yields invalidOffset.
      if (basePtr == null || offset < 0 || offset > int.MaxValue)
        return invalidOffset;

      return offset;
    }

    /// <summary>
    /// Shift a pointer in a similar way to pointer difference.
    /// </summary>
    /// <param name="offset">In terms of "number of Ts" (such as array element accessors)</param>
    public static T* PtrAt<T>(T* basePtr, long offset) where T: unmanaged
    {
      if (basePtr == null)
        return null;

      // Scales by element size, so offset 3 on an int pointer moves 12 bytes.
      return (T*)((byte*)basePtr + offset * sizeof(T));
    }

    /// <returns>True if the range between the pointers is addressible in sizeof(T)</returns>
    public static bool IsAlignedRange<T>(T* ptr1, T* ptr2) where T: unmanaged
    {
      long sizeofT = sizeof(T);
      if (sizeofT == 1) return true; // bytes are trivially aligned to themselves

      // If the byte distance is not a multiple of sizeof(T), element subtraction truncates and the
      // two measures differ: ints 6 bytes apart give 4 versus 6.
      long byteOffset = (byte*)ptr1 - (byte*)ptr2;
      long offset = ptr1 - ptr2;
      return byteOffset == offset * sizeofT;
    }

    public static bool VerifyAlignedRange<T>(T* ptr1, T* ptr2) where T : unmanaged
    {
      if (!IsAlignedRange(ptr1, ptr2))
        return false;

      return true;
    }

    public static long VoidPtrOffset(void* basePtr, void* ptr, long invalidOffset = 0)
    {
      return PtrOffset((byte*)basePtr, (byte*)ptr, invalidOffset);
    }

    public static void* VoidPtrAt(void* basePtr, long offset)
    {
      return PtrAt((byte*)basePtr, offset);
    }

    public static void* CacheLineBegin(void* ptr)
    {
      // Clears the low six bits: 0x1047 becomes 0x1040.
      return (void*)(((UInt64)ptr) & unchecked((UInt64)CacheLineAddrMask64));
    }

    public static void* CacheLineEnd(void* ptr)
    {
      // Always the next line start, even for an aligned pointer, so 0x1040 gives 0x1080.
      return (void*)((((UInt64)ptr) & unchecked((UInt64)CacheLineAddrMask64)) + CacheLineSize);
    }

    public static bool IsCacheLineBoundary(void* ptr)
    {
      return ptr == CacheLineBegin(ptr);
    }

    /// <summary>
    /// Aligned pointers are returned unchanged because CacheLineEnd would skip a whole line.
    /// </summary>
    public static void* CacheLineAlignUp(void* ptr) => IsCacheLineBoundary(ptr) ? ptr : CacheLineEnd(ptr);
    public static void* CacheLineAlignDown(void* ptr) => IsCacheLineBoundary(ptr) ? ptr : CacheLineBegin(ptr);
  }
}
