namespace CU.ShMem
{
   /// <summary>
   /// A non-owning view of raw bytes between two pointers, without an item type. TRange&lt;T&gt;.Link
   /// gives it a type.
   /// </summary>
   public unsafe struct TVoidRange
   {
      private byte* myPtrBegin;
      private uint myByteCount;

      public TVoidRange(void* ptrBegin, uint byteCount)
      {
         myPtrBegin = (byte*)ptrBegin;
         myByteCount = myPtrBegin == null ? 0 : byteCount;
      }

      public TVoidRange(void* ptrBegin, void* ptrEnd)
      {
         myPtrBegin = (byte*)ptrBegin;
         myByteCount = myPtrBegin == null ? 0 : (uint)((byte*)ptrEnd - (byte*)ptrBegin);
      }

      public bool IsNull => myPtrBegin == null;
      public bool IsEmpty => myByteCount == 0;
      public void* PtrBegin => myPtrBegin;
      public void* PtrEnd => myPtrBegin + myByteCount;
      public uint ByteCount => myByteCount;

      /// <summary>
      /// Copies every byte to dstPtr, which must have room for ByteCount bytes.
      /// </summary>
      public void UncheckedCopyTo(void* dstPtr)
      {
         System.Buffer.MemoryCopy(myPtrBegin, dstPtr, myByteCount, myByteCount);
      }
   }
}
