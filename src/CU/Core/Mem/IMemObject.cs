using System;

namespace CU.Core.Mem
{
    /// <summary>
    /// A reference-counted handle to a MemPtr; Unlink hands back the pointer it held.
    /// </summary>
    public interface IMemObject : ICoreRefCounted, IDisposable
    {
        void   Link(MemPtr ptr);
        MemPtr Unlink();

        bool IsNull { get; }
        bool NotNull { get; }

    } // end of interface IMemObject

} // end of namespace CU.Core.Mem
