/*
 * Low-level helpers for Module1's native containers: they reinterpret pointers between layout
 * types, report fixed maximum element counts, compute guarded byte sizes, allocate and release raw
 * storage, and compare values. Every typed array allocator follows one pattern. It checks the
 * count against the largest count whose byte size fits in 64 bits and sends larger counts to hmp.
 * It then multiplies by the element size and returns null for zero bytes, asks iuu for 4096 bytes
 * or more and asks @new for smaller blocks. Several MaxElementCount methods return those same
 * limits, and each Reserve method checks a requested capacity against its type's limit before
 * growing. Count-by-pointer wrappers read the count as 64 bits and forward it, while the Exchange
 * and Assign helpers move raw 8-byte pointer values.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Each As*Pointer helper returns the same address typed as another layout. Nothing is read or
    /// converted, so both types must describe the bytes at that address.
    /// </summary>
    internal static NativeLayouts.VariantNodeTag* AsOfPointer(NativeLayouts.qk* value)
    {
        return (NativeLayouts.VariantNodeTag*)value;
    }
    internal static NativeLayouts.TopicCopyTag* AsOlPointer(NativeLayouts.qn* value)
    {
        return (NativeLayouts.TopicCopyTag*)value;
    }
    internal static NativeLayouts.pb* AsPbPointer(NativeLayouts.qy* value)
    {
        return (NativeLayouts.pb*)value;
    }
    internal static NativeLayouts.pa* AsPaPointer(NativeLayouts.kd* value)
    {
        return (NativeLayouts.pa*)value;
    }
    internal static NativeLayouts.pc* AsPcPointer(NativeLayouts.qz* value)
    {
        return (NativeLayouts.pc*)value;
    }
    internal static NativeLayouts.pf* AsPfPointer(NativeLayouts.ra* value)
    {
        return (NativeLayouts.pf*)value;
    }
    /// <summary>
    /// The argument is ignored. 1152921504606846975 is the largest count whose product with 16
    /// bytes fits in 64 bits, and AllocateVariantArray uses it as its guard.
    /// </summary>
    internal static ulong MaxElementCountKg(NativeLayouts.kg* value)
    {
        return 1152921504606846975U;
    }

    internal static NativeLayouts.ByteCopyTag* AsPhPointer(NativeLayouts.re* value)
    {
        return (NativeLayouts.ByteCopyTag*)value;
    }
    /// <summary>
    /// Does the same as AsPhPointer: the re address comes back unchanged as a ByteCopyTag pointer.
    /// </summary>
    internal static NativeLayouts.ByteCopyTag* ReinterpretAsPhPointer(NativeLayouts.re* value)
    {
        return (NativeLayouts.ByteCopyTag*)value;
    }
    internal static SF.MemBlock.TRefCountedProxy* AsRefCountedProxy(SF.MemBlock.kj* value)
    {
        return (SF.MemBlock.TRefCountedProxy*)value;
    }
    internal static void IgnoreKlPair(NativeLayouts.kl* value, NativeLayouts.kl* _Right)
    {
    }
    internal static NativeLayouts.pk* AsPkPointer(NativeLayouts.rf* value)
    {
        return (NativeLayouts.pk*)value;
    }
    internal static NativeLayouts.GfCopyTag* AsPsPointer(NativeLayouts.rm* value)
    {
        return (NativeLayouts.GfCopyTag*)value;
    }
    internal static NativeLayouts.GfCopyTag* AsPsPointerFromGs(NativeLayouts.NativeGuard* value)
    {
        return (NativeLayouts.GfCopyTag*)value;
    }
    internal static NativeLayouts.GfCopyTag* ReturnLeftPs(NativeLayouts.GfCopyTag* value, NativeLayouts.GfCopyTag* _Al)
    {
        return value;
    }
    internal static NativeLayouts.PointerCopyTag* AsPuPointer(NativeLayouts.ro* value)
    {
        return (NativeLayouts.PointerCopyTag*)value;
    }
    /// <summary>
    /// iju reads the same address viewed as a PointerCopyTag, and its 64-bit result then overwrites
    /// the first 8 bytes of self.
    /// </summary>
    internal static void StoreLhFromPu(NativeLayouts.lh* self)
    {

        *(long*)self = iju((NativeLayouts.PointerCopyTag*)self);
    }
    internal static NativeLayouts.CharAllocator* AsPzPointer(NativeLayouts.nm* value)
    {
        return (NativeLayouts.CharAllocator*)value;
    }
    internal static NativeLayouts.CharAllocator* AsPzPointerAlt(NativeLayouts.nm* value)
    {
        return (NativeLayouts.CharAllocator*)value;
    }
    internal static void IgnoreNqBxty(NativeLayouts.NqPointer._Bxty* value)
    {
    }
    internal static NativeLayouts.SbyteAllocator* AsQbPointer(NativeLayouts.nn* value)
    {
        return (NativeLayouts.SbyteAllocator*)value;
    }
    internal static NativeLayouts.SbyteAllocator* AsQbPointerAlt(NativeLayouts.nn* value)
    {
        return (NativeLayouts.SbyteAllocator*)value;
    }
    internal static void IgnoreGfPair(NativeLayouts.GfValue* value, NativeLayouts.GfValue* _Right)
    {
    }
    internal static void IgnoreNrBxty(NativeLayouts.nr._Bxty* value)
    {
    }
    internal static void IgnoreNr(NativeLayouts.nr* value)
    {
    }
    /// <summary>
    /// Teardown for a proxy whose first 8 bytes hold a value. hon is called with zero, hoo receives
    /// the stored value, and the slot is reset to zero. Bit 0 of flags decides whether the 8-byte
    /// block itself is also released with delete; with flags 0 the memory stays and only its
    /// contents are reset.
    /// </summary>
    internal static void* ReleaseRefCountedProxy(SF.MemBlock.TRefCountedProxy* self, uint flags)
    {
        hon(0L);

        hoo(*(long*)self);

        *(long*)self = 0L;
        if ((flags & 1U) != 0U)
        {
            delete(self, 8UL);
        }

        // The address is returned whether or not it was freed. After a call with bit 0 set it must
        // not be dereferenced.
        return self;
    }
    /// <summary>
    /// Returns the first argument; the second is never read.
    /// </summary>
    [SpecialName]
    internal static NativeLayouts.GfCopyTag* SelectLeftPs(NativeLayouts.GfCopyTag* value, NativeLayouts.GfCopyTag* other)
    {
        return value;
    }
    /// <summary>
    /// Same pattern as StoreLhFromPu: ijx reads the address viewed as pb, and its 64-bit result
    /// replaces the first 8 bytes of self.
    /// </summary>
    internal static void StorePaFromPb(NativeLayouts.kd* self)
    {

        *(long*)self = ijx((NativeLayouts.pb*)self);
    }
    internal static NativeLayouts.pf* AsPfPointerFromKg(NativeLayouts.kg* value)
    {
        return (NativeLayouts.pf*)value;
    }
    /// <summary>
    /// Equal to the guard in AllocateVariantArray, so any count up to this value passes that
    /// allocator's check.
    /// </summary>
    internal static ulong MaxElementCountPf(NativeLayouts.pf* allocator)
    {
        return 1152921504606846975U;
    }
    internal static SF.MemBlock.TRefCountedProxy* AsRefCountedProxyAlt(SF.MemBlock.kj* value)
    {
        return (SF.MemBlock.TRefCountedProxy*)value;
    }
    internal static void* AsVoidPointerPj(SF.MemBlock.pj* value)
    {
        return value;
    }
    internal static void* AsVoidPointerPjAlt(SF.MemBlock.pj* value)
    {
        return value;
    }
    internal static NativeLayouts.GfCopyTag* AsPsPointerFromRm(NativeLayouts.rm* value)
    {
        return (NativeLayouts.GfCopyTag*)value;
    }
    internal static NativeLayouts.pf* AsPfPointerFromRa(NativeLayouts.ra* value)
    {
        return (NativeLayouts.pf*)value;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsSmallByteCount(SF.MemBlock.pj* self, ulong byteCnt)
    {
        int result;

        if (byteCnt > 14UL)
        {
            result = 0;
        }
        else
        {
            result = 1;
        }

        // The int result is narrowed to a byte and compared with zero; only 0 or 1 can reach this
        // point.
        return (byte)result != 0;
    }
    internal static sbyte* FormatBuffer(a.LongBuffer* buff, ulong val)
    {
        // Passes buff as an sbyte pointer, together with the fixed length 30 and val, and returns
        // imn's pointer unchanged.
        return imn((sbyte*)buff, 30UL, val);
    }
    /// <summary>
    /// Copies the contents of other into self through three steps: hyx gives the length, hyt gives
    /// the data pointer, then ice resets self and hyv stores the captured data and length.
    /// </summary>
    internal static void AssignGy(VariantString* self, VariantString* other)
    {
        void* data;
        ulong length;

        length = hyx(other);

        data = (void*)hyt(other);

        // Both values are taken from other before ice touches self, so hyv receives what other
        // held on entry.
        ice(self);

        hyv(self, data, length);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AreGfEqual(NativeLayouts.GfValue* _Left, NativeLayouts.GfValue* _Right)
    {
        // The result is the logical negation of igz: true exactly when igz returns false.
        return (byte)((!igz(_Left, _Right)) ? 1 : 0) != 0;
    }
    internal static RtdTopicDesignator* ReturnTopicDesignatorPointer(RtdTopicDesignator* _Ptr)
    {
        return _Ptr;
    }
    internal static SfNamedValue* ReturnNamedValuePointer(SfNamedValue* _Ptr)
    {
        return _Ptr;
    }
    internal static SfVariant* ReturnVariantPointer(SfVariant* _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// The allocator is not used. htd acts on _Ptr, and no storage is freed here.
    /// </summary>
    internal static void DestroyVariant(NativeLayouts.pf* allocator, SfVariant* _Ptr)
    {

        htd(_Ptr);
    }
    internal static void NoOpByteRange(byte* _First, byte* _Last, NativeLayouts.ByteCopyTag* _Al)
    {
    }
    internal static NativeLayouts.NativeToken* ReturnKiPointer(NativeLayouts.NativeToken* _Val)
    {
        return _Val;
    }
    internal static void NoOpPhPair(NativeLayouts.ByteCopyTag* _Left, NativeLayouts.ByteCopyTag* _Right)
    {
    }
    internal static NativeLayouts.abd* ReturnAbdPointer(NativeLayouts.abd* _Val)
    {
        return _Val;
    }
    internal static void NoOpGfRange(NativeLayouts.GfValue** _First, NativeLayouts.GfValue** _Last, NativeLayouts.pk* _Al)
    {
    }
    internal static NativeLayouts.GfValue** ReturnGfPointerPointer(NativeLayouts.GfValue** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Compares the two pointed-to values as unsigned 64-bit numbers and returns the pointer to the
    /// smaller one, choosing _Left on a tie. With *_Left = 5 and *_Right = 9 it returns _Left; with
    /// 9 and 5 it returns _Right; with 7 and 7 it returns _Left.
    /// </summary>
    internal static ulong* MaxULongPointer(ulong* _Left, ulong* _Right)
    {
        ulong* result;

        if ((ulong)(*(long*)_Right) >= (ulong)(*(long*)_Left))
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }

        return result;
    }
    internal static ulong ReturnLength(ulong _Len)
    {
        return _Len;
    }
    internal static NativeLayouts.nr* ReturnNrPointer(NativeLayouts.nr* _Val)
    {
        return _Val;
    }
    internal static NativeLayouts.GfValue* ReturnGfPointer(NativeLayouts.GfValue* _Val)
    {
        return _Val;
    }
    internal static void NoOpQbPair(NativeLayouts.SbyteAllocator* _Left, NativeLayouts.SbyteAllocator* _Right)
    {
    }
    internal static NativeLayouts.SbyteAllocator* ReturnQbPointer(NativeLayouts.SbyteAllocator* _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.pa* ReturnPaPointer(NativeLayouts.pa* _Val)
    {
        return _Val;
    }
    internal static NativeLayouts.nj* ReturnNjPointer(NativeLayouts.nj* _Val)
    {
        return _Val;
    }
    internal static NativeLayouts.nj* ReturnNjPointerAlt(NativeLayouts.nj* _Val)
    {
        return _Val;
    }
    internal static char* ReturnCharPointer(char* _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// Copies the 8-byte pointer stored at source into _Obj; the characters it points to are not
    /// copied.
    /// </summary>
    internal static void AssignSbytePointer(sbyte** _Obj, sbyte** source)
    {

        *(long*)_Obj = *(long*)source;
    }
    internal static sbyte* ReturnSbytePointer(sbyte* _Ptr)
    {
        return _Ptr;
    }
    internal static NativeLayouts.nw* ReturnNwPointer(NativeLayouts.nw* _Val)
    {
        return _Val;
    }
    internal static NativeLayouts.pa* ReturnPaPointerAlt(NativeLayouts.pa* _Val)
    {
        return _Val;
    }
    internal static long MaxLongValue()
    {
        return long.MaxValue;
    }
    internal static void NoOpCharPointerPointer(char** _Obj)
    {
    }
    internal static void NoOpSbytePointerPointer(sbyte** _Obj)
    {
    }
    /// <summary>
    /// Follows the same flag convention as ReleaseRefCountedProxy. htd runs on self first, then bit
    /// 0 of flags decides whether the 16-byte block is released with delete. The address is
    /// returned in both cases.
    /// </summary>
    internal static void* ReleaseVariant(SfVariant* self, uint flags)
    {

        htd(self);
        if ((flags & 1U) != 0U)
        {
            delete(self, 16UL);
        }

        return self;
    }
    /// <summary>
    /// The first 8 bytes hold a handle, and zero means there is nothing to release, so idb is
    /// called only for a nonzero value. The slot itself is left as it was.
    /// </summary>
    internal static void FreeAcb(NativeLayouts.acb* self)
    {
        ulong handle = (ulong)(*(long*)self);

        if (handle != 0UL)
        {
            idb(handle);

        }
    }
    /// <summary>
    /// Same shape as FreeAcb, with ico as the release routine for a nonzero handle.
    /// </summary>
    internal static void FreeAci(NativeLayouts.aci* self)
    {
        ulong handle = (ulong)(*(long*)self);

        if (handle != 0UL)
        {
            ico(handle);

        }
    }
    /// <summary>
    /// Same shape as FreeAcb, with ibc as the release routine for a nonzero handle.
    /// </summary>
    internal static void FreeAcv(NativeLayouts.acv* self)
    {
        ulong handle = (ulong)(*(long*)self);

        if (handle != 0UL)
        {
            ibc(handle);

        }
    }
    /// <summary>
    /// Checks the requested capacity against MaxElementCountIi (256204778801521550) before ilo
    /// grows the storage. A request above the limit first goes to iln; a request equal to the limit
    /// passes.
    /// </summary>
    internal static void ReserveIi(NativeLayouts.ii* self, ulong _Newcapacity)
    {

        if (_Newcapacity > MaxElementCountIi(self))
        {
            iln();

        }

        ilo(self, _Newcapacity);
    }
    internal static NativeLayouts.TopicCopyTag* ReturnOlPointer(NativeLayouts.TopicCopyTag* value)
    {
        return value;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool CaseInsensitiveLess(hc.ci_less* self, NativeLayouts.GfValue* s1, NativeLayouts.GfValue* s2)
    {

        sbyte* right = idu((NativeLayouts.nr*)s2);

        return (byte)(_stricmp(idu((NativeLayouts.nr*)s1), right) < 0 ? 1 : 0) != 0;
    }
    internal static hc.ci_less* AsCiLessPointer(NativeLayouts.kd* value)
    {
        return (hc.ci_less*)value;
    }
    internal static NativeLayouts.qh* AllocatePbNodes(NativeLayouts.pb* allocator, ulong _Count)
    {
        if (_Count > 256204778801521550UL)
        {
            hmp();
        }

        ulong byteCount = _Count * 72UL;
        void* memory;

        // A zero count yields null without any allocation call.
        if (byteCount == 0UL)
        {
            memory = null;
        }
        else if (byteCount >= 4096UL)
        {
            memory = iuu(byteCount);
        }
        else
        {
            memory = @new(byteCount);
        }

        return (NativeLayouts.qh*)memory;
    }
    internal static NativeLayouts.pc* ReturnPcPointer(NativeLayouts.pc* value)
    {
        return value;
    }
    internal static NativeLayouts.pf* ReturnPfPointer(NativeLayouts.pf* value)
    {
        return value;
    }
    internal static void NoOpKiByteRange(NativeLayouts.NativeToken* self, byte* first, byte* last)
    {
    }
    /// <summary>
    /// Same guard as ReserveIi, but the limit comes from MaxElementCountKi (long.MaxValue).
    /// Oversized requests go to ils, and ilt does the growing.
    /// </summary>
    internal static void ReserveKi(NativeLayouts.NativeToken* self, ulong _Newcapacity)
    {

        if (_Newcapacity > MaxElementCountKi(self))
        {
            ils();

        }

        ilt(self, _Newcapacity);
    }
    internal static NativeLayouts.ByteCopyTag* ReturnPhPointer(NativeLayouts.ByteCopyTag* value)
    {
        return value;
    }
    internal static NativeLayouts.pk* ReturnPkPointer(NativeLayouts.pk* value)
    {
        return value;
    }
    /// <summary>
    /// Same guard as ReserveIi, with the limit from MaxElementCountGs (576460752303423487), ilw for
    /// oversized requests and ilx to grow.
    /// </summary>
    internal static void ReserveGs(NativeLayouts.NativeGuard* self, ulong _Newcapacity)
    {

        if (_Newcapacity > MaxElementCountGs(self))
        {
            ilw();

        }

        ilx(self, _Newcapacity);
    }
    internal static NativeLayouts.NiPointer* AllocatePuNodes(NativeLayouts.PointerCopyTag* allocator, ulong _Count)
    {
        if (_Count > 461168601842738790UL)
        {
            hmp();
        }

        ulong byteCount = _Count * 40UL;
        void* memory;

        if (byteCount == 0UL)
        {
            memory = null;
        }
        else if (byteCount >= 4096UL)
        {
            memory = iuu(byteCount);
        }
        else
        {
            memory = @new(byteCount);
        }

        return (NativeLayouts.NiPointer*)memory;
    }
    /// <summary>
    /// Returns one less than long.MaxValue; the argument is not read.
    /// </summary>
    internal static ulong MaxElementCountGg(NativeLayouts.GgPointer* value)
    {
        return 9223372036854775806UL;
    }
    internal static NativeLayouts.CharAllocator* ReturnPzPointer(NativeLayouts.CharAllocator* value)
    {
        return value;
    }
    internal static ulong MaxElementCountGf(NativeLayouts.GfValue* value)
    {
        return 9223372036854775807UL;
    }
    /// <summary>
    /// Delegates to ilm with the same address viewed as RecordXi.
    /// </summary>
    internal static void ClearAdr(NativeLayouts.adr* self)
    {

        ilm((NativeLayouts.RecordXi*)self);
    }
    /// <summary>
    /// Same value as the 72-byte guard in AllocatePbNodes; ReserveIi compares requests against it.
    /// </summary>
    internal static ulong MaxElementCountIi(NativeLayouts.ii* value)
    {
        return 256204778801521550UL;
    }
    internal static hc.ci_less* AsCiLessFromAca(NativeLayouts.aca* value)
    {
        return (hc.ci_less*)value;
    }
    internal static ulong MaxElementCountKd(NativeLayouts.kd* value)
    {
        return 256204778801521550UL;
    }
    internal static ulong MaxElementCountKi(NativeLayouts.NativeToken* value)
    {
        return 9223372036854775807UL;
    }
    internal static ulong MaxElementCountGs(NativeLayouts.NativeGuard* value)
    {
        return 576460752303423487UL;
    }
    internal static ulong MaxElementCountPz(NativeLayouts.CharAllocator* allocator)
    {
        return 9223372036854775807UL;
    }
    internal static ulong MaxElementCountQb(NativeLayouts.SbyteAllocator* allocator)
    {
        return ulong.MaxValue;
    }
    /// <summary>
    /// Equal to the guard in AllocateVariantNodeArray, which takes a VariantNodeTag allocator.
    /// </summary>
    internal static ulong MaxElementCountOf(NativeLayouts.VariantNodeTag* allocator)
    {
        return 256204778801521550UL;
    }
    internal static NativeLayouts.pb* AsPbPointerFromKd(NativeLayouts.kd* value)
    {
        return (NativeLayouts.pb*)value;
    }
    /// <summary>
    /// Equal to the count guard in AllocatePbNodes.
    /// </summary>
    internal static ulong MaxElementCountPb(NativeLayouts.pb* allocator)
    {
        return 256204778801521550UL;
    }
    /// <summary>
    /// Returns ulong.MaxValue because byte elements need no multiplication; AllocateByteArray does
    /// no count check.
    /// </summary>
    internal static ulong MaxByteCountPh(NativeLayouts.ByteCopyTag* allocator)
    {
        return ulong.MaxValue;
    }
    /// <summary>
    /// Equal to the count guard in AllocatePsArray.
    /// </summary>
    internal static ulong MaxElementCountPs(NativeLayouts.GfCopyTag* allocator)
    {
        return 576460752303423487UL;
    }
    internal static NativeLayouts.pb* AsPbPointerFromQy(NativeLayouts.qy* value)
    {
        return (NativeLayouts.pb*)value;
    }
    internal static NativeLayouts.GfValue* ReturnGfPointerAlt(NativeLayouts.GfValue* _Arg)
    {
        return _Arg;
    }
    internal static RtdObject.VariantNode* ReturnVariantNodePointer(RtdObject.VariantNode* _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// The allocator is not used. ipw receives the node together with 0 as its second argument.
    /// </summary>
    internal static void DestroyVariantNode(NativeLayouts.VariantNodeTag* allocator, RtdObject.VariantNode* _Ptr)
    {

        ipw(_Ptr, 0U);
    }
    internal static RtdObject.VariantNode** ReturnVariantNodePointerPointer(RtdObject.VariantNode** _Arg)
    {
        return _Arg;
    }
    internal static RtdObject.VariantNode* DereferenceVariantNodeIterator(RtdObject.VariantNode** _It)
    {
        return *_It;
    }
    internal static NativeLayouts.VariantNodeTag* ReturnOfPointer(NativeLayouts.VariantNodeTag* _Arg)
    {
        return _Arg;
    }
    internal static RtdObject.VariantNode** ReturnVariantNodePointerPointerAlt(RtdObject.VariantNode** _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.GhHolder* ReturnGhPointer(NativeLayouts.GhHolder* value)
    {
        return value;
    }
    internal static RtdTopicDesignator* ReturnTopicDesignatorPointerAlt(RtdTopicDesignator* _Arg)
    {
        return _Arg;
    }
    internal static RtdTopicDesignator* ReturnTopicDesignatorPointerAlt2(RtdTopicDesignator* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// The allocator is ignored; both designator pointers are passed to iar viewed as GfValue.
    /// </summary>
    internal static void MoveTopicDesignatorRange(NativeLayouts.TopicCopyTag* allocator, RtdTopicDesignator* _Ptr, RtdTopicDesignator* source)
    {
        iar((NativeLayouts.GfValue*)_Ptr, (NativeLayouts.GfValue*)source);
    }
    /// <summary>
    /// Stores the address of value, not its contents, in the first 8 bytes of holder and returns
    /// holder.
    /// </summary>
    internal static NativeLayouts.GfHolder* InitializeAfa(NativeLayouts.GfHolder* holder, NativeLayouts.GfValue* value)
    {

        *(long*)holder = (long)value;
        return holder;
    }
    /// <summary>
    /// Releases the block through delete with a size of 72, the element size AllocatePbNodes uses;
    /// _Al is ignored.
    /// </summary>
    internal static void DeallocatePbNodes(NativeLayouts.pb* _Al, NativeLayouts.qh* _Ptr)
    {
        delete(_Ptr, 72UL);
    }
    internal static NativeLayouts.GfValue* AsGfPointer(NativeLayouts.nw* _Val)
    {
        return (NativeLayouts.GfValue*)_Val;
    }
    internal static SfNamedValue* ReturnNamedValuePointerAlt(SfNamedValue* _Arg)
    {
        return _Arg;
    }
    internal static SfNamedValue* ReturnNamedValuePointerAlt2(SfNamedValue* _Arg)
    {
        return _Arg;
    }
    internal static SfVariant* ReturnVariantPointerAlt(SfVariant* _Arg)
    {
        return _Arg;
    }
    internal static byte** ReturnBytePointerPointer(byte** _Arg)
    {
        return _Arg;
    }
    internal static byte* DereferenceBytePointer(byte** _It)
    {
        return *_It;
    }
    internal static NativeLayouts.ByteCopyTag* ReturnPhPointerAlt(NativeLayouts.ByteCopyTag* _Arg)
    {
        return _Arg;
    }
    internal static byte** ReturnBytePointerPointerAlt(byte** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// itu receives the range and the destination. The return value is computed here as _Dest plus
    /// (_Last - _First), the end of a range of the same length starting at _Dest. For example,
    /// _First 0x1000, _Last 0x1010 and _Dest 0x2000 give 0x2010, and an empty range returns _Dest.
    /// </summary>
    internal static byte* CopyBytesForward(byte* _First, byte* _Last, byte* _Dest, NativeLayouts.ByteCopyTag* _Al)
    {

        itu(_First, _Last, _Dest);

        return (byte*)((nint)_Last - (nint)_First + (nint)_Dest);
    }
    internal static byte* DereferenceBytePointerAlt(byte** _Val)
    {
        return *_Val;
    }
    internal static NativeLayouts.GfValue** ReturnGfPointerPointerAlt(NativeLayouts.GfValue** _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.GfValue** ReturnGfPointerPointerAlt2(NativeLayouts.GfValue** _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.GfValue* ReturnGfPointerAlt2(NativeLayouts.GfValue* _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// Puts the new pointer in the slot and returns the old one. The old value is read before the
    /// overwrite, so the caller gets what _Val held on entry; if both arguments are the same slot,
    /// nothing changes.
    /// </summary>
    internal static NativeLayouts.NiPointer* ExchangeNiPointer(NativeLayouts.NiPointer** _Val, NativeLayouts.NiPointer** _New_val)
    {
        long previous;

        previous = *(long*)_Val;

        *(long*)_Val = *(long*)_New_val;

        return (NativeLayouts.NiPointer*)previous;
    }
    /// <summary>
    /// Releases the block through delete with a size of 40, matching the element size in
    /// AllocatePuNodes.
    /// </summary>
    internal static void DeallocatePuNodes(NativeLayouts.PointerCopyTag* _Al, NativeLayouts.NiPointer* _Ptr)
    {
        delete(_Ptr, 40UL);
    }
    internal static void DeallocatePuNodesAlt(NativeLayouts.PointerCopyTag* _Al, NativeLayouts.NiPointer* _Ptr)
    {
        delete(_Ptr, 40UL);
    }
    /// <summary>
    /// Raises *_Capacity by one so that AllocateChars receives capacity plus one, then lowers it
    /// again, leaving the caller's value unchanged. For example, 15 becomes a request for 16 and is
    /// 15 again on return. If AllocateChars does not return normally, *_Capacity keeps the raised
    /// value.
    /// </summary>
    internal static char* AllocatePzChars(NativeLayouts.CharAllocator* _Al, ulong* _Capacity)
    {
        *(long*)_Capacity = *(long*)_Capacity + 1L;

        ulong requested;

        requested = (ulong)(*(long*)_Capacity);

        char* result;

        result = AllocateChars(_Al, requested);

        *(long*)_Capacity = *(long*)_Capacity + -1L;

        return result;
    }
    internal static void AssignCharPointer(char** _Obj, char** source)
    {

        *(long*)_Obj = *(long*)source;
    }
    internal static NativeLayouts.CharAllocator* ReturnPzPointerAlt(NativeLayouts.CharAllocator* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Same adjustment as AllocatePzChars, for sbyte storage through AllocateSbytes: 31 becomes a
    /// request for 32 and is restored to 31.
    /// </summary>
    internal static sbyte* AllocateQbChars(NativeLayouts.SbyteAllocator* _Al, ulong* _Capacity)
    {
        *(long*)_Capacity = *(long*)_Capacity + 1L;

        ulong requested;

        requested = (ulong)(*(long*)_Capacity);

        sbyte* result;

        result = AllocateSbytes(_Al, requested);

        *(long*)_Capacity = *(long*)_Capacity + -1L;

        return result;
    }
    internal static void AssignSbytePointerAlt(sbyte** _Obj, sbyte** source)
    {

        *(long*)_Obj = *(long*)source;
    }
    internal static NativeLayouts.SbyteAllocator* ReturnQbPointerAlt(NativeLayouts.SbyteAllocator* _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts._Zero_then_variadic_args_t* ReturnZeroThenVariadicArgs(NativeLayouts._Zero_then_variadic_args_t* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Same swap as ExchangeNiPointer, for qh pointers.
    /// </summary>
    internal static NativeLayouts.qh* ExchangeQhPointer(NativeLayouts.qh** _Val, NativeLayouts.qh** _New_val)
    {
        long previous;

        previous = *(long*)_Val;

        *(long*)_Val = *(long*)_New_val;

        return (NativeLayouts.qh*)previous;
    }
    /// <summary>
    /// Reads the count through the pointer as 64 bits and forwards it to AllocateVariantArray,
    /// which applies the 16-byte guard.
    /// </summary>
    internal static SfVariant* AllocateVariantsFromPf(NativeLayouts.pf* _Al, ulong* _Count)
    {
        return AllocateVariantArray(_Al, (ulong)(*(long*)_Count));
    }
    internal static SfVariant* DereferenceVariantPointer(SfVariant** _It)
    {
        return *_It;
    }
    internal static byte* ReturnBytePointerAlt(byte* _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.GfCopyTag* ReturnPsPointerAlt(NativeLayouts.GfCopyTag* _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.GfValue* DereferenceGfPointer(NativeLayouts.GfValue** _It)
    {
        return *_It;
    }
    internal static NativeLayouts.VoidPointer* ReturnPvPointer(NativeLayouts.VoidPointer* _Arg)
    {
        return _Arg;
    }
    internal static char** ReturnCharPointerPointer(char** _Val)
    {
        return _Val;
    }
    internal static sbyte** ReturnSbytePointerPointer(sbyte** _Val)
    {
        return _Val;
    }
    internal static sbyte** ReturnSbytePointerPointerAlt(sbyte** _Arg)
    {
        return _Arg;
    }
    internal static hc.ci_less* ReturnCiLessPointer(hc.ci_less* _Arg)
    {
        return _Arg;
    }
    internal static void AssignNiPointer(NativeLayouts.NiPointer** _Obj, NativeLayouts.NiPointer** source)
    {

        *(long*)_Obj = *(long*)source;
    }
    internal static void AssignQhPointer(NativeLayouts.qh** _Obj, NativeLayouts.qh** source)
    {

        *(long*)_Obj = *(long*)source;
    }
    internal static NativeLayouts.nw* ReturnNwPointerAlt(NativeLayouts.nw* _Val)
    {
        return _Val;
    }
    internal static void NoOpQhPointerPointer(NativeLayouts.qh** _Obj)
    {
    }
    /// <summary>
    /// Same as ExchangeQhPointer, except the new value is read from an untyped slot; 8 bytes are
    /// moved either way.
    /// </summary>
    internal static NativeLayouts.qh* ExchangeQhPointerAlt(NativeLayouts.qh** _Val, void** _New_val)
    {
        long previous;

        previous = *(long*)_Val;

        *(long*)_Val = *(long*)_New_val;

        return (NativeLayouts.qh*)previous;
    }
    /// <summary>
    /// Returns _Count times 16, after sending counts above 1152921504606846975 to hmp; for example,
    /// 3 gives 48. The limit is the same as AllocateVariantArray's.
    /// </summary>
    internal static ulong ByteCountForSixteenPerElement(ulong _Count)
    {
        if (_Count > 1152921504606846975UL)
        {
            hmp();
        }

        return _Count * 16UL;
    }
    internal static void* AllocateRawBytes(ulong _Bytes)
    {

        if (_Bytes == 0UL)
        {
            return null;
        }

        if (_Bytes >= 4096UL)
        {
            return iuu(_Bytes);
        }

        return @new(_Bytes);
    }
    /// <summary>
    /// Same 72-byte guard as AllocatePbNodes; for example, 10 gives 720.
    /// </summary>
    internal static ulong ByteCountForSeventyTwoPerElement(ulong _Count)
    {
        if (_Count > 256204778801521550UL)
        {
            hmp();
        }

        return _Count * 72UL;
    }
    /// <summary>
    /// Same 40-byte guard as AllocatePuNodes; for example, 5 gives 200.
    /// </summary>
    internal static ulong ByteCountForFortyPerElement(ulong _Count)
    {
        if (_Count > 461168601842738790UL)
        {
            hmp();
        }

        return _Count * 40UL;
    }
    /// <summary>
    /// 32-byte sizing with the guard 576460752303423487, as in AllocatePsArray; for example, 4
    /// gives 128.
    /// </summary>
    internal static ulong ByteCountForThirtyTwoPerElement(ulong _Count)
    {
        if (_Count > 576460752303423487UL)
        {
            hmp();
        }

        return _Count * 32UL;
    }
    /// <summary>
    /// 64-byte sizing with the guard 288230376151711743, as in AllocateNamedValueArray; for
    /// example, 2 gives 128.
    /// </summary>
    internal static ulong ByteCountForSixtyFourPerElement(ulong _Count)
    {
        if (_Count > 288230376151711743UL)
        {
            hmp();
        }

        return _Count * 64UL;
    }
    /// <summary>
    /// Always returns true; both allocator arguments are ignored, so any two compare as equal here.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool AlwaysEqualQb(NativeLayouts.SbyteAllocator* _Lhs, NativeLayouts.SbyteAllocator* _Rhs)
    {
        return true;
    }
    /// <summary>
    /// Reads the count through the pointer and forwards it to AllocateVariantNodeArray.
    /// </summary>
    internal static RtdObject.VariantNode* AllocateVariantNodes(NativeLayouts.VariantNodeTag* _Al, ulong* _Count)
    {
        return AllocateVariantNodeArray(_Al, (ulong)(*(long*)_Count));
    }
    internal static byte* AllocateBytes(NativeLayouts.ByteCopyTag* _Al, ulong* _Count)
    {
        return AllocateByteArray(_Al, (ulong)(*(long*)_Count));
    }
    internal static NativeLayouts.GfValue* AllocatePsElements(NativeLayouts.GfCopyTag* _Al, ulong* _Count)
    {
        return AllocatePsArray(_Al, (ulong)(*(long*)_Count));
    }
    internal static void NoOpAfw(NativeLayouts.afw* value)
    {
    }
    /// <summary>
    /// Hands the address to irv viewed as RecordGamma; ReleaseAgs uses the same routine.
    /// </summary>
    internal static void ReleaseAgi(NativeLayouts.agi* self)
    {

        irv((NativeLayouts.RecordGamma*)self);
    }
    internal static SfTimeFilter** ReturnTimeFilterPointerPointer(SfTimeFilter** _Val)
    {
        return _Val;
    }
    /// <summary>
    /// Same 72-byte pattern as AllocatePbNodes, typed as VariantNode; the allocator is not read.
    /// </summary>
    internal static RtdObject.VariantNode* AllocateVariantNodeArray(NativeLayouts.VariantNodeTag* allocator, ulong _Count)
    {
        if (_Count > 256204778801521550UL)
        {
            hmp();
        }

        ulong byteCount = _Count * 72UL;
        void* memory;

        if (byteCount == 0UL)
        {
            memory = null;
        }
        else if (byteCount >= 4096UL)
        {
            memory = iuu(byteCount);
        }
        else
        {
            memory = @new(byteCount);
        }

        return (RtdObject.VariantNode*)memory;
    }
    internal static ulong MaxElementCountIt(NativeLayouts.it* value)
    {
        return 576460752303423487UL;
    }
    internal static NativeLayouts.pb* ReturnPbPointer(NativeLayouts.pb* value)
    {
        return value;
    }
    internal static ulong MaxElementCountKe(NativeLayouts.ke* value)
    {
        return 288230376151711743UL;
    }
    internal static SfVariant* AllocateVariantArray(NativeLayouts.pf* allocator, ulong _Count)
    {
        if (_Count > 1152921504606846975UL)
        {
            hmp();
        }

        ulong byteCount = _Count * 16UL;
        void* memory;

        if (byteCount == 0UL)
        {
            memory = null;
        }
        else if (byteCount >= 4096UL)
        {
            memory = iuu(byteCount);
        }
        else
        {
            memory = @new(byteCount);
        }

        return (SfVariant*)memory;
    }
    /// <summary>
    /// Here _Count is already a byte count, so no overflow guard is needed. Zero gives null and
    /// 4096 or more goes to iuu.
    /// </summary>
    internal static byte* AllocateByteArray(NativeLayouts.ByteCopyTag* allocator, ulong _Count)
    {
        void* memory;

        if (_Count == 0UL)
        {
            memory = null;
        }
        else if (_Count >= 4096UL)
        {
            memory = iuu(_Count);
        }
        else
        {
            memory = @new(_Count);
        }

        return (byte*)memory;
    }
    internal static void NoOpKmGfRange(NativeLayouts.NativeMarker* self, NativeLayouts.GfValue** first, NativeLayouts.GfValue** last)
    {
    }
    /// <summary>
    /// 2305843009213693951 is the largest count whose 8-byte product fits in 64 bits. It matches
    /// AllocateGfPointerArray, and AsPkPointerFromKm turns a NativeMarker into that allocator type.
    /// </summary>
    internal static ulong MaxElementCountKm(NativeLayouts.NativeMarker* value)
    {
        return 2305843009213693951UL;
    }
    internal static NativeLayouts.GfValue* AllocatePsArray(NativeLayouts.GfCopyTag* allocator, ulong _Count)
    {
        if (_Count > 576460752303423487UL)
        {
            hmp();
        }

        ulong byteCount = _Count * 32UL;
        void* memory;

        if (byteCount == 0UL)
        {
            memory = null;
        }
        else if (byteCount >= 4096UL)
        {
            memory = iuu(byteCount);
        }
        else
        {
            memory = @new(byteCount);
        }

        return (NativeLayouts.GfValue*)memory;
    }
    internal static NativeLayouts.PointerCopyTag* ReturnPuPointer(NativeLayouts.PointerCopyTag* value)
    {
        return value;
    }
    /// <summary>
    /// Same as ReleaseAgi: irv receives the address viewed as RecordGamma.
    /// </summary>
    internal static void ReleaseAgs(NativeLayouts.ags* self)
    {

        irv((NativeLayouts.RecordGamma*)self);
    }
    internal static NativeLayouts.TopicCopyTag* AsOlPointerFromIt(NativeLayouts.it* value)
    {
        return (NativeLayouts.TopicCopyTag*)value;
    }
    /// <summary>
    /// Equal to the count guard in AllocateTopicDesignatorArray.
    /// </summary>
    internal static ulong MaxElementCountOl(NativeLayouts.TopicCopyTag* allocator)
    {
        return 576460752303423487UL;
    }
    internal static NativeLayouts.pc* AsPcPointerFromKe(NativeLayouts.ke* value)
    {
        return (NativeLayouts.pc*)value;
    }
    /// <summary>
    /// Equal to the count guard in AllocateNamedValueArray.
    /// </summary>
    internal static ulong MaxElementCountPc(NativeLayouts.pc* allocator)
    {
        return 288230376151711743UL;
    }
    internal static NativeLayouts.pk* AsPkPointerFromKm(NativeLayouts.NativeMarker* value)
    {
        return (NativeLayouts.pk*)value;
    }
    /// <summary>
    /// Equal to the count guard in AllocateGfPointerArray.
    /// </summary>
    internal static ulong MaxElementCountPk(NativeLayouts.pk* allocator)
    {
        return 2305843009213693951UL;
    }
    internal static ulong MaxElementCountLh(NativeLayouts.lh* value)
    {
        return 461168601842738790UL;
    }
    internal static NativeLayouts.TopicCopyTag* AsOlPointerFromQn(NativeLayouts.qn* value)
    {
        return (NativeLayouts.TopicCopyTag*)value;
    }
    internal static NativeLayouts.pc* AsPcPointerFromQz(NativeLayouts.qz* value)
    {
        return (NativeLayouts.pc*)value;
    }
    internal static NativeLayouts.pk* AsPkPointerFromRf(NativeLayouts.rf* value)
    {
        return (NativeLayouts.pk*)value;
    }
    internal static NativeLayouts.PointerCopyTag* AsPuPointerFromLh(NativeLayouts.lh* value)
    {
        return (NativeLayouts.PointerCopyTag*)value;
    }
    /// <summary>
    /// Equal to the count guard in AllocatePuNodes.
    /// </summary>
    internal static ulong MaxElementCountPu(NativeLayouts.PointerCopyTag* allocator)
    {
        return 461168601842738790UL;
    }
    internal static NativeLayouts.PointerCopyTag* AsPuPointerFromRo(NativeLayouts.ro* value)
    {
        return (NativeLayouts.PointerCopyTag*)value;
    }
    internal static void MoveTopicDesignatorRangeAlt(NativeLayouts.TopicCopyTag* allocator, RtdTopicDesignator* _Ptr, RtdTopicDesignator* source)
    {
        iar((NativeLayouts.GfValue*)_Ptr, (NativeLayouts.GfValue*)source);
    }
    internal static SfTimeFilter** ReturnTimeFilterPointerPointerAlt(SfTimeFilter** _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.lg* ReturnLgPointer(NativeLayouts.lg* _Arg)
    {
        return _Arg;
    }
    internal static bool* ReturnBoolPointer(bool* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Returns one more than CountDecimalDigits(val), converted to ulong; val itself is not
    /// negated.
    /// </summary>
    internal static ulong NegateAndAddOne(ulong val)
    {
        return (ulong)(CountDecimalDigits(val) + 1);
    }
    internal static ulong TwosComplement(ulong val)
    {
        // ~val + 1 wraps modulo 2^64, giving the unsigned negation. For example, 5 gives
        // 18446744073709551611, 1 gives ulong.MaxValue and 0 gives 0.
        return 1U+~val;
    }
    internal static bool* ReturnBoolPointerAlt(bool* _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.piecewise_construct_t* ReturnPiecewiseConstructPointer(NativeLayouts.piecewise_construct_t* _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.GhHolder* ReturnGhPointerAlt(NativeLayouts.GhHolder* _Arg)
    {
        return _Arg;
    }
    internal static RtdTopicDesignator* ReturnTopicDesignatorPointerAlt3(RtdTopicDesignator* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Reads the count through the pointer and forwards it to AllocateTopicDesignatorArray, which
    /// applies the 32-byte guard.
    /// </summary>
    internal static RtdTopicDesignator* AllocateTopicDesignators(NativeLayouts.TopicCopyTag* _Al, ulong* _Count)
    {
        return AllocateTopicDesignatorArray(_Al, (ulong)(*(long*)_Count));
    }
    internal static RtdTopicDesignator* DereferenceTopicDesignatorPointer(RtdTopicDesignator** _It)
    {
        return *_It;
    }
    internal static RtdTopicDesignator* DereferenceTopicDesignatorPointerAlt(RtdTopicDesignator** _It)
    {
        return *_It;
    }
    /// <summary>
    /// Same as InitializeAfa: the address of _This_arg goes into the holder's first 8 bytes.
    /// </summary>
    internal static NativeLayouts.GfHolder* InitializeAfaFromGf(NativeLayouts.GfHolder* holder, NativeLayouts.GfValue* _This_arg)
    {

        *(long*)holder = (long)_This_arg;
        return holder;
    }
    internal static NativeLayouts.GfHolder* ReturnAfaPointer(NativeLayouts.GfHolder* _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.qh** ReturnQhPointerPointer(NativeLayouts.qh** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Reads the count through the pointer and forwards it to AllocateNamedValueArray, which
    /// applies the 64-byte guard.
    /// </summary>
    internal static SfNamedValue* AllocateNamedValues(NativeLayouts.pc* _Al, ulong* _Count)
    {
        return AllocateNamedValueArray(_Al, (ulong)(*(long*)_Count));
    }
    internal static SfNamedValue* DereferenceNamedValuePointer(SfNamedValue** _It)
    {
        return *_It;
    }
    internal static SfNamedValue* DereferenceNamedValuePointerAlt(SfNamedValue** _It)
    {
        return *_It;
    }
    internal static SfVariant* DereferenceVariantPointerAlt(SfVariant** _It)
    {
        return *_It;
    }
    /// <summary>
    /// Same as CopyBytesForward: itu gets the range, and the returned pointer is _Dest plus the
    /// range length.
    /// </summary>
    internal static byte* CopyBytesForwardAlt(byte* _First, byte* _Last, byte* _Dest, NativeLayouts.ByteCopyTag* _Al)
    {

        itu(_First, _Last, _Dest);

        return (byte*)((nint)_Last - (nint)_First + (nint)_Dest);
    }
    internal static byte* DereferenceBytePointerAlt2(byte** _It)
    {
        return *_It;
    }
    internal static byte* ReturnBytePointerAlt2(byte* _Ptr)
    {
        return _Ptr;
    }
    internal static void AssignGfPointer(NativeLayouts.GfValue** _Obj, NativeLayouts.GfValue** source)
    {

        *(long*)_Obj = *(long*)source;
    }
    /// <summary>
    /// Reads the count through the pointer and forwards it to AllocateGfPointerArray, which applies
    /// the 8-byte guard.
    /// </summary>
    internal static NativeLayouts.GfValue** AllocateGfPointers(NativeLayouts.pk* _Al, ulong* _Count)
    {
        return AllocateGfPointerArray(_Al, (ulong)(*(long*)_Count));
    }
    internal static NativeLayouts.GfValue** ReturnGfPointerPointerAlt3(NativeLayouts.GfValue** _Ptr)
    {
        return _Ptr;
    }
    /// <summary>
    /// Copies the 8-byte pointer stored at source into _Ptr; the allocator is ignored.
    /// </summary>
    internal static void AssignGfPointerAlt(NativeLayouts.pk* allocator, NativeLayouts.GfValue** _Ptr, NativeLayouts.GfValue** source)
    {

        *(long*)_Ptr = *(long*)source;
    }
    internal static NativeLayouts.GfValue** DereferenceGfPointerPointer(NativeLayouts.GfValue*** _It)
    {
        return *_It;
    }
    internal static SfTimeFilter** ReturnTimeFilterPointerPointerAlt2(SfTimeFilter** _Val)
    {
        return _Val;
    }
    internal static void NoOpTimeFilterPointer(NativeLayouts.PointerCopyTag* allocator, SfTimeFilter** _Ptr)
    {
    }
    internal static void NoOpNiPointerPointer(NativeLayouts.NiPointer** _Obj)
    {
    }
    /// <summary>
    /// Unlike AllocatePzChars, this passes the count to AllocateChars without the one-element
    /// increase.
    /// </summary>
    internal static char* AllocatePzCharsAlt(NativeLayouts.CharAllocator* _Al, ulong* _Count)
    {
        return AllocateChars(_Al, (ulong)(*(long*)_Count));
    }
    internal static char** ReturnCharPointerPointerAlt(char** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Unlike AllocateQbChars, this passes the count to AllocateSbytes without the one-element
    /// increase.
    /// </summary>
    internal static sbyte* AllocateQbCharsAlt(NativeLayouts.SbyteAllocator* _Al, ulong* _Count)
    {
        return AllocateSbytes(_Al, (ulong)(*(long*)_Count));
    }
    internal static sbyte** ReturnSbytePointerPointerAlt2(sbyte** _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.qh** ReturnQhPointerPointerAlt(NativeLayouts.qh** _Arg)
    {
        return _Arg;
    }
    internal static void AssignQhPointerAlt(NativeLayouts.qh** _Obj, NativeLayouts.qh** source)
    {

        *(long*)_Obj = *(long*)source;
    }
    internal static NativeLayouts.qh** ReturnQhPointerPointerAlt2(NativeLayouts.qh** _Arg)
    {
        return _Arg;
    }
    internal static SfVariant** ReturnVariantPointerPointer(SfVariant** _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Copies a single byte; reading it as sbyte keeps the same bit pattern.
    /// </summary>
    internal static void AssignByte(byte* _Obj, byte* source)
    {

        *(sbyte*)_Obj = *(sbyte*)source;
    }
    internal static void AssignByteAlt(NativeLayouts.ByteCopyTag* allocator, byte* _Ptr, byte* source)
    {

        *(sbyte*)_Ptr = *(sbyte*)source;
    }
    internal static NativeLayouts.NiPointer** ReturnNiPointerPointer(NativeLayouts.NiPointer** _Val)
    {
        return _Val;
    }
    internal static NativeLayouts.NiPointer** ReturnNiPointerPointerAlt(NativeLayouts.NiPointer** _Arg)
    {
        return _Arg;
    }
    internal static NativeLayouts.qh** ReturnQhPointerPointerAlt3(NativeLayouts.qh** _Val)
    {
        return _Val;
    }
    internal static NativeLayouts.SbyteAllocator* ReturnQbPointerAlt2(NativeLayouts.SbyteAllocator* _Arg)
    {
        return _Arg;
    }
    /// <summary>
    /// Same as ExchangeNiPointer, except the new value is read from an untyped slot.
    /// </summary>
    internal static NativeLayouts.NiPointer* ExchangeNiPointerAlt(NativeLayouts.NiPointer** _Val, void** _New_val)
    {
        long previous;

        previous = *(long*)_Val;

        *(long*)_Val = *(long*)_New_val;

        return (NativeLayouts.NiPointer*)previous;
    }
    internal static ulong ReturnCount(ulong _Count)
    {
        return _Count;
    }
    /// <summary>
    /// Returns _Count times 8, after sending counts above 2305843009213693951 to hmp; for example,
    /// 4 gives 32.
    /// </summary>
    internal static ulong ByteCountForEightPerElement(ulong _Count)
    {

        if (_Count > 2305843009213693951UL)
        {
            hmp();
        }

        return _Count * 8UL;
    }
    internal static void NoOpAhl(NativeLayouts.ahl* value)
    {
    }
    /// <summary>
    /// 32-byte elements with the same boundaries as AllocatePsArray: 128 designators are exactly
    /// 4096 bytes and use iuu.
    /// </summary>
    internal static RtdTopicDesignator* AllocateTopicDesignatorArray(NativeLayouts.TopicCopyTag* allocator, ulong _Count)
    {
        if (_Count > 576460752303423487UL)
        {
            hmp();
        }

        ulong byteCount = _Count * 32UL;
        void* memory;

        if (byteCount == 0UL)
        {
            memory = null;
        }
        else if (byteCount >= 4096UL)
        {
            memory = iuu(byteCount);
        }
        else
        {
            memory = @new(byteCount);
        }

        return (RtdTopicDesignator*)memory;
    }
    internal static SfNamedValue* AllocateNamedValueArray(NativeLayouts.pc* allocator, ulong _Count)
    {
        if (_Count > 288230376151711743UL)
        {
            hmp();
        }

        ulong byteCount = _Count * 64UL;
        void* memory;

        if (byteCount == 0UL)
        {
            memory = null;
        }
        else if (byteCount >= 4096UL)
        {
            memory = iuu(byteCount);
        }
        else
        {
            memory = @new(byteCount);
        }

        return (SfNamedValue*)memory;
    }
    internal static NativeLayouts.GfValue** AllocateGfPointerArray(NativeLayouts.pk* allocator, ulong _Count)
    {
        if (_Count > 2305843009213693951UL)
        {
            hmp();
        }

        ulong byteCount = _Count * 8UL;
        void* memory;

        if (byteCount == 0UL)
        {
            memory = null;
        }
        else if (byteCount >= 4096UL)
        {
            memory = iuu(byteCount);
        }
        else
        {
            memory = @new(byteCount);
        }

        return (NativeLayouts.GfValue**)memory;
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool TimeFilterLess(NativeLayouts.VoidPointer* self, SfTimeFilter** _Left, SfTimeFilter** _Right)
    {
        return (byte)(((ulong)(*(long*)_Left) < (ulong)(*(long*)_Right)) ? 1 : 0) != 0;
    }
    /// <summary>
    /// Returns the lh address unchanged, typed as VoidPointer for use as the self argument of
    /// TimeFilterLess.
    /// </summary>
    internal static NativeLayouts.VoidPointer* AsPvPointer(NativeLayouts.lh* value)
    {
        return (NativeLayouts.VoidPointer*)value;
    }
    internal static SfTimeFilter** ReturnTimeFilterPointerPointerAlt3(SfTimeFilter** _Val)
    {
        return _Val;
    }
}
