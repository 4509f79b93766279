namespace CU.Core.Mem
{
    /// <summary>
    /// The callback receives a raw block pointer, so callers must be in an unsafe context.
    /// </summary>
    unsafe public delegate void DMemBlock(MemBlock* blk);
 
    /// <summary>
    /// Blocks are reference counted: each AddRef needs a matching Release.
    /// </summary>
    internal interface IMemAlloc 
    {
        unsafe MemBlock* Alloc(uint size);
        unsafe void      AddRef(MemBlock* blk);
        unsafe void      Release(MemBlock* blk);

    } // end of interface IMemAlloc

} // end of namespace CU.Core.Mem
