/*
 * Declares a member that has a size and an alignment and sits at an offset inside a base block. It
 * also declares a record that is an array view of such members and links or constructs them all
 * over one MemRange.
 */
using System;

namespace CU.Core.Mem
{
    public interface IMemAligned
    {
        int      Size      { get; }
        int      AlignTo   { get; }
        int      Offset    { get; set; }
        bool     Link(IntPtr basePtr);
        bool     Link(MemRange baseRange);
        bool     Construct(MemRange baseRange);
        bool     IsNull    { get; }
        IntPtr   Ptr       { get; }
        MemRange Range     { get; }

    } // end of interface IMemAligned

    public interface IMemAlignedRecord : ICoreArrayViewT<IMemAligned>
    {
        int  Capacity { get; }
        bool Link(MemRange memRange);
        bool Construct(MemRange memRange);
        /// <summary>
        /// These are the throwing counterparts of Link and Construct, which report their outcome
        /// through a bool.
        /// </summary>
        void LinkOrThrow(MemRange memRange);
        void ConstructOrThrow(MemRange memRange);

    } // end of interface IMemAlignedRecord

} // end of namespace CU.Core.Mem
