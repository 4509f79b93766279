using System;

namespace CU.Core.Mem
{
    /// <summary>
    /// The scope a shared block is visible in, from widest to narrowest.
    /// </summary>
    public enum EMemShareType
    {
        Global  = 0,
        Process = 1,
        Thread  = 2,

    } // end of enum EMemShareType

    /// <summary>
    /// Disposing ends this share of MemRange.
    /// </summary>
    public interface IMemShare : IDisposable
    {
        MemRange MemRange { get; }

    } // end of interface IMemShare

} // end of namespace CU.Core.Mem
