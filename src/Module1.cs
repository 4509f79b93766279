/*
 * Helpers that read and write native memory layouts through raw pointers, mostly by copying or
 * comparing the first 1, 2, 4 or 8 bytes of a value and returning the destination so calls can be
 * chained. Several groups work together. Reference-counted proxies swap block pointers with
 * AddRefBlock and ReleaseBlock. Time and date values use -1 after a reset. Event handles are
 * created, tested and closed as one pointer-sized word. Variants hand out views of their storage,
 * either as a cast of the variant's own address or as a pointer read from its first word.
 * Shared-memory file chains reopen only when the base name changes. Vector-like layouts keep a
 * base address in their first word, and element i lives at base plus i times the element size. The
 * methods read and write only through the pointers they are given and through other Module1 calls,
 * so ownership and ordering rules come from those pointers, not from fields here.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using __clr_placement_new_t = global::al.__clr_placement_new_t;

internal partial class Module1
{
    /// <summary>
    /// Returns _Where unchanged and ignores the size and tag, so no memory is obtained. The caller
    /// must already own storage at _Where that is large enough for whatever is constructed there.
    /// </summary>
    internal static unsafe void* PlacementNew(ulong __unnamed000, void* _Where, __clr_placement_new_t __unnamed002)
	{
        return _Where;
    }

    /// <summary>
    /// The body is empty and frees nothing, which matches PlacementNew: that method allocated
    /// nothing, so there is nothing to give back.
    /// </summary>
    internal static unsafe void delete(void* A_0, void* A_1, __clr_placement_new_t A_2)
	{
    }

    /// <summary>
    /// Same as PlacementNew without the tag parameter: _Where is returned as is and _Size is
    /// ignored.
    /// </summary>
    internal static unsafe void* PlacementNewNoTag(ulong _Size, void* _Where)
	{
        return _Where;
    }

    /// <summary>
    /// Returns 0 regardless of any state; ZeroU64B below does the same.
    /// </summary>
    internal static ulong ZeroU64A()
	{
        return (ulong)0L;
    }

    internal static ulong ZeroU64B()
	{
        return (ulong)0L;
    }

    /// <summary>
    /// Passes the exception_ptr address to __ExceptionPtrDestroy as an untyped pointer. The storage
    /// of c itself is not freed here.
    /// </summary>
    internal static unsafe void DestroyExceptionPtr(global::NativeLayouts.exception_ptr* c)
	{
        __ExceptionPtrDestroy((void*)c);
    }

    internal static unsafe void* AllocateBytes(ulong _Bytes)
	{
        return global::Module1.@new(_Bytes);
    }

    /// <summary>
    /// This method and the three after it have empty bodies, so calling them changes nothing and
    /// they may be called in any order.
    /// </summary>
    internal static unsafe void ResetContainerBase(global::NativeLayouts._Container_base0* c)
	{
    }

    internal static unsafe void SwapContainerBase(global::NativeLayouts._Container_base0* c, global::NativeLayouts._Container_base0* A_0)
	{
    }

    internal static unsafe void InitContainerWithAllocator(global::NativeLayouts._Container_base0* c, global::NativeLayouts._Fake_allocator* A_0)
	{
    }

    internal static unsafe void InitIteratorBase(global::NativeLayouts._Iterator_base0* c, void* A_0)
	{
    }

    /// <summary>
    /// Copies only the first 8 bytes of _Right over c and returns c so the call can be chained.
    /// </summary>
    internal static unsafe global::NativeLayouts._Iterator_base12* CopyIteratorBase12(global::NativeLayouts._Iterator_base12* c, global::NativeLayouts._Iterator_base12* _Right)
	{
        *(long*)c = *(long*)_Right;
        return c;
    }

    /// <summary>
    /// Returns c without writing to it; the allocator and container arguments are not read.
    /// </summary>
    internal static unsafe global::NativeLayouts._Fake_proxy_ptr_impl* InitFakeProxy(global::NativeLayouts._Fake_proxy_ptr_impl* c, global::NativeLayouts._Fake_allocator* A_0, global::NativeLayouts._Container_base0* A_1)
	{
        return c;
    }

    internal static unsafe void ResetFakeProxy(global::NativeLayouts._Fake_proxy_ptr_impl* c)
	{
    }

    /// <summary>
    /// Returns c without copying anything from A_0, so c keeps its prior contents.
    /// </summary>
    [SpecialName]
    internal static unsafe global::NativeLayouts.GhHolder* AssignGhValue(global::NativeLayouts.GhHolder* c, global::NativeLayouts.GhHolder* A_0)
	{
        return c;
    }

    /// <summary>
    /// The first word of c is zeroed before CopyBufferRef runs, so CopyBufferRef sees c as empty,
    /// and whatever c held before is simply overwritten.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SfBufferRC* AssignBufferRefCount(global::SfBufferRC* c, global::SfBufferRC* other)
	{
        *(long*)c = 0L;
        global::Module1.CopyBufferRef(c, other);
        return c;
    }

    /// <summary>
    /// Compares only the first 8 bytes of each value. It is true when both refer to the same buffer
    /// pointer (or both are zero), not when the contents of two distinct buffers match.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualBufferRefCount(global::SfBufferRC* c, global::SfBufferRC* other)
	{
        return *(long*)c == *(long*)other;
    }

    /// <summary>
    /// FreeBlockA and FreeBlockB both hand ptr straight to free and differ only in name.
    /// </summary>
    internal static unsafe void FreeBlockA(void* ptr)
	{
        global::Module1.free(ptr);
    }

    internal static unsafe void FreeBlockB(void* ptr)
	{
        global::Module1.free(ptr);
    }

    /// <summary>
    /// The new block gets its AddRef before the old one is released. If blk is the block c already
    /// holds with a count of 1, the count goes 1 to 2 to 1 and the block survives. Releasing first
    /// could drop it to zero before the add.
    /// </summary>
    internal static unsafe void ReplaceRefCountedBlock(global::SF.MemBlock.TRefCountedProxy* c, global::SF.MemBlock.TRefCountedBlock* blk)
	{
        global::Module1.AddRefBlock(blk);
        global::Module1.ReleaseBlock(*(global::SF.MemBlock.TRefCountedBlock**)c);
        *(global::SF.MemBlock.TRefCountedBlock**)c = blk;
    }

    /// <summary>
    /// Zeroes the stored block pointer without calling ReleaseBlock, so it suits only storage that
    /// holds no reference yet.
    /// </summary>
    internal static unsafe global::SF.MemBlock.TRefCountedProxy* ResetRefCountedProxy(global::SF.MemBlock.TRefCountedProxy* c)
	{
        *(long*)c = 0L;
        return c;
    }

    /// <summary>
    /// Because c is zeroed first, the ReleaseBlock call below receives null. c is therefore treated
    /// as fresh storage that now shares other's block with one added reference.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SF.MemBlock.TRefCountedProxy* AssignRefCountedProxy(global::SF.MemBlock.TRefCountedProxy* c, global::SF.MemBlock.TRefCountedProxy* other)
	{
        *(long*)c = 0L;
        global::SF.MemBlock.TRefCountedBlock* blk = *(global::SF.MemBlock.TRefCountedBlock**)other;
        global::Module1.AddRefBlock(blk);
        global::Module1.ReleaseBlock(*(global::SF.MemBlock.TRefCountedBlock**)c);
        *(global::SF.MemBlock.TRefCountedBlock**)c = blk;
        return c;
    }

    /// <summary>
    /// Follows the ReplaceRefCountedBlock pattern with a null new block: it adds a reference to
    /// null, releases the current block, then stores zero. A second call therefore passes null to
    /// ReleaseBlock.
    /// </summary>
    internal static unsafe void ReleaseRefCountedProxyA(global::SF.MemBlock.TRefCountedProxy* c)
	{
        global::Module1.AddRefBlock((global::SF.MemBlock.TRefCountedBlock*)null);
        global::Module1.ReleaseBlock(*(global::SF.MemBlock.TRefCountedBlock**)c);
        *(long*)c = 0L;
    }

    /// <summary>
    /// Identical in behaviour to ReleaseRefCountedProxyA.
    /// </summary>
    internal static unsafe void ReleaseRefCountedProxyB(global::SF.MemBlock.TRefCountedProxy* c)
	{
        global::Module1.AddRefBlock((global::SF.MemBlock.TRefCountedBlock*)null);
        global::Module1.ReleaseBlock(*(global::SF.MemBlock.TRefCountedBlock**)c);
        *(long*)c = 0L;
    }

    /// <summary>
    /// Unlike AssignRefCountedProxy, this keeps c's current pointer until after the AddRef, so c
    /// must hold a valid block or null. Copying a proxy onto itself keeps the count unchanged
    /// because the add comes before the release.
    /// </summary>
    internal static unsafe void CopyRefCountedProxy(global::SF.MemBlock.TRefCountedProxy* c, global::SF.MemBlock.TRefCountedProxy* other)
	{
        global::SF.MemBlock.TRefCountedBlock* blk = *(global::SF.MemBlock.TRefCountedBlock**)other;
        global::Module1.AddRefBlock(blk);
        global::Module1.ReleaseBlock(*(global::SF.MemBlock.TRefCountedBlock**)c);
        *(global::SF.MemBlock.TRefCountedBlock**)c = blk;
    }

    /// <summary>
    /// Stores -1 in the 64-bit value. GetTimeSeconds then returns -1, and copies made by AssignTime
    /// or CopyTime carry the -1 along.
    /// </summary>
    internal static unsafe global::SfTime* ResetTimeToInvalid(global::SfTime* c)
	{
        *(long*)c = -1L;
        return c;
    }

    /// <summary>
    /// Raw 8-byte copy with no validation, so a -1 value or any negative value is copied as is.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SfTime* AssignTime(global::SfTime* c, global::SfTime* other)
	{
        *(long*)c = *(long*)other;
        return c;
    }

    /// <summary>
    /// Stores totalSeconds as given, so negative values, -1 included, are accepted and are
    /// indistinguishable from a reset value.
    /// </summary>
    internal static unsafe void SetTimeSeconds(global::SfTime* c, long totalSeconds)
	{
        *(long*)c = totalSeconds;
    }

    internal static unsafe long GetTimeSeconds(global::SfTime* c)
	{
        return *(long*)c;
    }

    internal static unsafe global::SfTime* CopyTime(global::SfTime* c, global::SfTime* other)
	{
        *(long*)c = *(long*)other;
        return c;
    }

    /// <summary>
    /// Stores -1 in the 32-bit day count, the same value SetDateDays produces for any negative
    /// input.
    /// </summary>
    internal static unsafe global::SfDate* ResetDateToInvalid(global::SfDate* c)
	{
        *(int*)c = -1;
        return c;
    }

    /// <summary>
    /// Copies the 32-bit day count raw. Unlike CopyDate, it does not clamp negatives, so a value
    /// such as -7 survives here.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SfDate* AssignDate(global::SfDate* c, global::SfDate* other)
	{
        *(int*)c = *(int*)other;
        return c;
    }

    /// <summary>
    /// Returns the stored count as is; it is -1 after ResetDateToInvalid or after setting a
    /// negative value through SetDateDays.
    /// </summary>
    internal static unsafe int GetDateDays(global::SfDate* c)
	{
        return *(int*)c;
    }

    /// <summary>
    /// Negative inputs collapse to -1 and others are kept: -5 becomes -1, 0 stays 0, 730 stays 730.
    /// </summary>
    internal static unsafe void SetDateDays(global::SfDate* c, int days)
	{
        int num = !(days < 0) ? days : -1;
        int num2 = num;
        *(int*)c = num2;
    }

    /// <summary>
    /// Applies the same clamp as SetDateDays to the source value, so a -7 placed by AssignDate
    /// arrives here as -1.
    /// </summary>
    internal static unsafe global::SfDate* CopyDate(global::SfDate* c, global::SfDate* other)
	{
        int other2 = *(int*)other;
        int num = !(other2 < 0) ? other2 : -1;
        int num2 = num;
        *(int*)c = num2;
        return c;
    }

    /// <summary>
    /// Copies only the first 2 bytes of the offset.
    /// </summary>
    [SpecialName]
    internal static unsafe global::TimeZoneOffset* AssignTimeZoneOffset(global::TimeZoneOffset* c, global::TimeZoneOffset* other)
	{
        *(short*)c = *(short*)other;
        return c;
    }

    /// <summary>
    /// Copies only the first 2 bytes; CopyTimeOfDay does the same without returning c.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SfTimeOfDay* AssignTimeOfDay(global::SfTimeOfDay* c, global::SfTimeOfDay* other)
	{
        *(short*)c = *(short*)other;
        return c;
    }

    internal static unsafe void CopyTimeOfDay(global::SfTimeOfDay* c, global::SfTimeOfDay* other)
	{
        *(short*)c = *(short*)other;
    }

    internal static unsafe global::SfTimeFilter* CreateTimeFilter(global::SfTimeFilterSet* c)
	{
        global::SfTimeFilterSet* ptr = (global::SfTimeFilterSet*)global::Module1.@new((ulong)40L);
        bool flag = false;
        global::SfTimeFilterSet* result;
        try
		{
            if (ptr != null)
			{
                result = global::Module1.ConstructTimeFilterSet(ptr, c);
            }
            else
            {
                result = (global::SfTimeFilterSet*)null;
            }

            // flag becomes true only once construction has returned. If ConstructTimeFilterSet
            // throws, the finally block sees false, frees the 40 bytes, and the exception still
            // propagates.
            flag = true;
        }
		finally
		{
            if (!flag)
			{
                // The size passed to delete must match the 40 bytes requested from @new above.
                global::Module1.delete((void*)ptr, (ulong)40L);
            }
        }

        // The set pointer is handed back under the SfTimeFilter layout with no address adjustment.
        return (global::SfTimeFilter*)result;
    }

    /// <summary>
    /// Treats the lock holder's storage as a time-filter list and clears its nodes through
    /// ResetLhContainer.
    /// </summary>
    internal static unsafe void ReleaseLockBase(global::NativeLayouts.LockHolder* c)
	{
        global::Module1.ResetLhContainer((global::NativeLayouts.TimeFilterList*)c);
    }

    /// <summary>
    /// Returns c; nothing is read from other.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SfMutex* AssignMutex(global::SfMutex* c, global::SfMutex* other)
	{
        return c;
    }

    /// <summary>
    /// Reinterprets the same address with no offset, so the GfValue part is expected at the very
    /// start of the named mutex layout.
    /// </summary>
    internal static unsafe global::NativeLayouts.GfValue* NamedMutexAsBase(global::SfNamedMutex* c)
	{
        return (global::NativeLayouts.GfValue*)c;
    }

    /// <summary>
    /// Zero in the handle word means no handle, which is what IsEventHandleValid tests for.
    /// </summary>
    internal static unsafe global::SfEventHandle* ResetEventHandle(global::SfEventHandle* c)
	{
        *(long*)c = 0L;
        return c;
    }

    [SpecialName]
    internal static unsafe global::SfEventHandle* AssignEventHandle(global::SfEventHandle* c, global::SfEventHandle* other)
	{
        *(long*)c = *(long*)other;
        return c;
    }

    /// <summary>
    /// Any non-zero word counts as valid; the operating system is not asked whether the handle is
    /// still open.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEventHandleValid(global::SfEventHandle* c)
	{
        return *(long*)c != 0L;
    }

    internal static unsafe void* GetEventHandleValue(global::SfEventHandle* c)
	{
        return *(void**)c;
    }

    /// <summary>
    /// Overwrites the stored handle without closing the previous one; CloseEventObject is the
    /// method here that calls CloseHandle.
    /// </summary>
    internal static unsafe void SetEventHandleValue(global::SfEventHandle* c, void* evHandle)
	{
        *(void**)c = evHandle;
    }

    /// <summary>
    /// Clears the word without closing the handle, so the operating-system event stays open unless
    /// it was closed elsewhere.
    /// </summary>
    internal static unsafe void ClearEventHandle(global::SfEventHandle* c)
	{
        *(long*)c = 0L;
    }

    /// <summary>
    /// CreateEventA is called with default security, manual reset (1), initially non-signalled (0)
    /// and no name. It returns null on failure, which leaves the word at zero so IsEventHandleValid
    /// reports false.
    /// </summary>
    internal static unsafe global::SfEvent* CreateEventObject(global::SfEvent* c)
	{
        *(long*)c = 0L;
        *(void**)c = CreateEventA(null, 1, 0, null);
        return c;
    }

    /// <summary>
    /// Closes only a non-null handle and zeroes the word afterwards, so a second call finds null
    /// and does nothing.
    /// </summary>
    internal static unsafe void CloseEventObject(global::SfEvent* c)
	{
        void* handle = *(void**)c;
        if (handle != null)
		{
            CloseHandle(handle);
            *(long*)c = 0L;
        }
    }

    /// <summary>
    /// Copies the 8-byte tick value as is.
    /// </summary>
    [SpecialName]
    internal static unsafe global::THpTickCount* AssignTickCount(global::THpTickCount* c, global::THpTickCount* other)
	{
        *(long*)c = *(long*)other;
        return c;
    }

    internal static unsafe void ResetThreadBase(global::SfThreadBase* c)
	{
    }

    /// <summary>
    /// Copies the 32-bit code point value as is.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SF.String.TCodePoint* AssignCodePoint(global::SF.String.TCodePoint* c, global::SF.String.TCodePoint* other)
	{
        *(int*)c = *(int*)other;
        return c;
    }

    /// <summary>
    /// The first word holds the buffer object pointer, and GetCharData turns it into the character
    /// data pointer.
    /// </summary>
    internal static unsafe char* GetWStringChars(global::SfWStringMixedBufferModifiedT* c)
	{
        return global::Module1.GetCharData(*(global::NativeLayouts.NqPointer**)c);
    }

    /// <summary>
    /// Delegates to FreeWStringBuffer, the same release that SetWStringBuffer performs before
    /// installing a new string.
    /// </summary>
    internal static unsafe void ClearWStringBuffer(global::SfWStringMixedBufferModifiedT* c)
	{
        global::Module1.FreeWStringBuffer(c);
    }

    internal static unsafe void SetWStringBuffer(global::SfWStringMixedBufferModifiedT* c, char* ws)
	{
        global::Module1.FreeWStringBuffer(c);
        global::NativeLayouts.GgPointer* ptr = (global::NativeLayouts.GgPointer*)global::Module1.@new((ulong)32L);
        bool flag = false;
        global::NativeLayouts.GgPointer* value;
        try
		{
            if (ptr != null)
			{
                value = global::Module1.ConstructWideString(ptr, ws);
            }
            else
            {
                value = (global::NativeLayouts.GgPointer*)null;
            }

            // flag is set only after construction returns. If ConstructWideString throws, the
            // finally block frees the 32 bytes and the exception propagates.
            flag = true;
        }
		finally
		{
            if (!flag)
			{
                global::Module1.delete((void*)ptr, (ulong)32L);
            }
        }

        *(global::NativeLayouts.GgPointer**)c = value;
    }

    /// <summary>
    /// GetWStringBufferA and GetWStringBufferB both return the pointer stored in the first word.
    /// </summary>
    internal static unsafe global::NativeLayouts.GgPointer* GetWStringBufferA(global::SfWStringMixedBufferModifiedT* c)
	{
        return *(global::NativeLayouts.GgPointer**)c;
    }

    internal static unsafe global::NativeLayouts.GgPointer* GetWStringBufferB(global::SfWStringMixedBufferModifiedT* c)
	{
        return *(global::NativeLayouts.GgPointer**)c;
    }

    /// <summary>
    /// Clearing and then appending replaces the contents of c with a copy of other's entries. With
    /// an empty other, c ends up empty.
    /// </summary>
    internal static unsafe void CopyStringArray(global::SfStringArray* c, global::SfStringArray* other)
	{
        global::Module1.ClearStringArray(c);
        global::Module1.AppendStringArray(c, other);
    }

    /// <summary>
    /// Copies the 8-byte rule as is; CopyVlqRule does the same without returning c.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SfVlqBitEncoderRule* AssignVlqRule(global::SfVlqBitEncoderRule* c, global::SfVlqBitEncoderRule* other)
	{
        *(long*)c = *(long*)other;
        return c;
    }

    internal static unsafe void CopyVlqRule(global::SfVlqBitEncoderRule* c, global::SfVlqBitEncoderRule* other)
	{
        *(long*)c = *(long*)other;
    }

    /// <summary>
    /// Returns the rule's own address viewed as a 64-bit word, so writes through the result change
    /// the rule in place.
    /// </summary>
    internal static unsafe long* GetVlqRuleBitsA(global::SfVlqBitEncoderRule* c)
	{
        return (long*)c;
    }

    internal static unsafe long* GetVlqRuleBitsB(global::SfVlqBitEncoderRule* c)
	{
        return (long*)c;
    }

    /// <summary>
    /// Copies only the first byte, which holds the value type.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SF.Any.TValueType* AssignAnyValueType(global::SF.Any.TValueType* c, global::SF.Any.TValueType* other)
	{
        *(byte*)c = *(byte*)other;
        return c;
    }

    /// <summary>
    /// The register value data is released as a byte buffer through ReleaseByteBuffer.
    /// </summary>
    internal static unsafe void ResetRegValueData(global::SfRegValue.TValue* c)
	{
        global::Module1.ReleaseByteBuffer((global::NativeLayouts.NativeToken*)c);
    }

    /// <summary>
    /// Copies the 32-bit value type as is.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SfRegKey.TValueType* AssignRegKeyValueType(global::SfRegKey.TValueType* c, global::SfRegKey.TValueType* other)
	{
        *(int*)c = *(int*)other;
        return c;
    }

    /// <summary>
    /// Copies only the first byte of the type id.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SfTypeID* AssignTypeId(global::SfTypeID* c, global::SfTypeID* other)
	{
        *(byte*)c = *(byte*)other;
        return c;
    }

    internal static unsafe void ResetVariant(global::SfVariant* c)
	{
        global::Module1.ClearVariantValue(c);
    }

    /// <summary>
    /// PrepareVariantStringArray returns the variant's array storage. It is cleared and then
    /// filled, so the variant ends up holding a copy of value's entries.
    /// </summary>
    internal static unsafe void SetVariantStringArray(global::SfVariant* c, global::SfStringArray* value)
	{
        global::SfStringArray* value2 = global::Module1.PrepareVariantStringArray(c);
        global::Module1.ClearStringArray(value2);
        global::Module1.AppendStringArray(value2, value);
    }

    /// <summary>
    /// Same replace pattern as SetVariantStringArray: the array storage is tidied, then value's
    /// elements are appended.
    /// </summary>
    internal static unsafe void SetVariantArray(global::SfVariant* c, global::MemoryBlock* value)
	{
        global::MemoryBlock* value2 = global::Module1.PrepareVariantArray(c);
        global::Module1.TidyVariantVector((global::NativeLayouts.VariantVector*)value2);
        global::Module1.AppendToVariantArray(value2, value);
    }

    /// <summary>
    /// The narrow text storage is obtained from PrepareVariantNarrowText before errText is assigned
    /// into it.
    /// </summary>
    internal static unsafe void SetVariantNarrowError(global::SfVariant* c, sbyte* errText)
	{
        global::Module1.AssignNarrowText(global::Module1.PrepareVariantNarrowText(c), errText);
    }

    /// <summary>
    /// The wide text storage is obtained from PrepareVariantWideText before errText is assigned
    /// into it.
    /// </summary>
    internal static unsafe void SetVariantWideError(global::SfVariant* c, char* errText)
	{
        global::Module1.AssignWideStringOrAppend(global::Module1.PrepareVariantWideText(c), errText);
    }

    /// <summary>
    /// Narrow text is read by passing the variant's own address to GetAnyText. Wide text, in
    /// contrast, goes through the pointer stored in the first word.
    /// </summary>
    internal static unsafe sbyte* GetVariantNarrowText(global::SfVariant* c)
	{
        return global::Module1.GetAnyText((global::VariantAny*)c);
    }

    internal static unsafe char* GetVariantWideText(global::SfVariant* c)
	{
        return global::Module1.GetCharData(*(global::NativeLayouts.NqPointer**)c);
    }

    /// <summary>
    /// These views never copy. The string view, Any view and wide-buffer view all reuse the
    /// variant's own address, and the B, C and D variants below behave identically.
    /// </summary>
    internal static unsafe global::VariantString* GetVariantStringView(global::SfVariant* c)
	{
        return (global::VariantString*)c;
    }

    /// <summary>
    /// The string array and memory block accessors instead read a pointer out of the variant's
    /// first word, so they are only meaningful when that word holds such a pointer.
    /// </summary>
    internal static unsafe global::SfStringArray* GetVariantStringArray(global::SfVariant* c)
	{
        return *(global::SfStringArray**)c;
    }

    internal static unsafe global::MemoryBlock* GetVariantArray(global::SfVariant* c)
	{
        return *(global::MemoryBlock**)c;
    }

    internal static unsafe sbyte* GetVariantNarrowTextB(global::SfVariant* c)
	{
        return global::Module1.GetAnyText((global::VariantAny*)c);
    }

    internal static unsafe char* GetVariantWideTextB(global::SfVariant* c)
	{
        return global::Module1.GetCharData(*(global::NativeLayouts.NqPointer**)c);
    }

    internal static unsafe global::VariantAny* GetVariantAny(global::SfVariant* c)
	{
        return (global::VariantAny*)c;
    }

    internal static unsafe global::SfWStringMixedBufferModifiedT* GetVariantWStringBuffer(global::SfVariant* c)
	{
        return (global::SfWStringMixedBufferModifiedT*)c;
    }

    internal static unsafe global::VariantString* GetVariantStringViewB(global::SfVariant* c)
	{
        return (global::VariantString*)c;
    }

    internal static unsafe global::SfStringArray* GetVariantStringArrayB(global::SfVariant* c)
	{
        return *(global::SfStringArray**)c;
    }

    internal static unsafe global::MemoryBlock* GetVariantArrayB(global::SfVariant* c)
	{
        return *(global::MemoryBlock**)c;
    }

    internal static unsafe global::VariantAny* GetVariantAnyB(global::SfVariant* c)
	{
        return (global::VariantAny*)c;
    }

    internal static unsafe global::SfWStringMixedBufferModifiedT* GetVariantWStringBufferB(global::SfVariant* c)
	{
        return (global::SfWStringMixedBufferModifiedT*)c;
    }

    internal static unsafe global::VariantAny* GetVariantAnyC(global::SfVariant* c)
	{
        return (global::VariantAny*)c;
    }

    internal static unsafe global::SfWStringMixedBufferModifiedT* GetVariantWStringBufferC(global::SfVariant* c)
	{
        return (global::SfWStringMixedBufferModifiedT*)c;
    }

    internal static unsafe global::VariantString* GetVariantStringViewC(global::SfVariant* c)
	{
        return (global::VariantString*)c;
    }

    internal static unsafe global::SfStringArray* GetVariantStringArrayC(global::SfVariant* c)
	{
        return *(global::SfStringArray**)c;
    }

    internal static unsafe global::MemoryBlock* GetVariantArrayC(global::SfVariant* c)
	{
        return *(global::MemoryBlock**)c;
    }

    internal static unsafe global::VariantAny* GetVariantAnyD(global::SfVariant* c)
	{
        return (global::VariantAny*)c;
    }

    internal static unsafe global::SfWStringMixedBufferModifiedT* GetVariantWStringBufferD(global::SfVariant* c)
	{
        return (global::SfWStringMixedBufferModifiedT*)c;
    }

    /// <summary>
    /// Both values are treated as GfValue and assigned through AssignGfValue.
    /// </summary>
    internal static unsafe void CopyStringValue(global::SfStringValue* c, global::SfStringValue* other)
	{
        global::Module1.AssignGfValue((global::NativeLayouts.GfValue*)c, (global::NativeLayouts.GfValue*)other);
    }

    /// <summary>
    /// Walks every entry of other from FirstNamedValue until NextNamedValue returns null, and
    /// counts those that ContainsNamedValue finds in c. If other is empty the result is 0. For
    /// example, other {a, b, x} against c {a, b, y} gives 2.
    /// </summary>
    internal static unsafe ulong CountMatchingNamedValues(global::SfNamedValues* c, global::SfNamedValues* other)
	{
        ulong num = 0UL;
        global::SfNamedValue* ptr = global::Module1.FirstNamedValue(other);
        if (ptr != null)
		{
            for (; ; )
			{
                if (global::Module1.ContainsNamedValue(c, ptr))
				{
                    num += 1UL;
                }

                ptr = global::Module1.NextNamedValue(other, ptr);
                if (!(ptr != null))
				{
                    break;
                }
            }
        }

        return num;
    }

    /// <summary>
    /// The holder is cleared as a named-value map through ClearNamedValuesBase.
    /// </summary>
    internal static unsafe void ReleaseNamedValuesBase(global::NativeLayouts.NamedValuesHolder* c)
	{
        global::Module1.ClearNamedValuesBase((global::NativeLayouts.NamedValueMap*)c);
    }

    /// <summary>
    /// Copies only the first byte, which holds the Any type.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SfAny.AnyType* AssignAnyType(global::SfAny.AnyType* c, global::SfAny.AnyType* other)
	{
        *(byte*)c = *(byte*)other;
        return c;
    }

    /// <summary>
    /// This method and the next two reinterpret the file layout's address as a GfValue with no
    /// offset.
    /// </summary>
    internal static unsafe global::NativeLayouts.GfValue* ShMemFileAsBase(global::SF.ShMem.TFile* c)
	{
        return (global::NativeLayouts.GfValue*)c;
    }

    internal static unsafe global::NativeLayouts.GfValue* ShMemFileMTAsBase(global::SF.ShMem.TFileMT* c)
	{
        return (global::NativeLayouts.GfValue*)c;
    }

    internal static unsafe global::NativeLayouts.GfValue* ShMemFileChainAsBase(global::SF.ShMem.TFileChain* c)
	{
        return (global::NativeLayouts.GfValue*)c;
    }

    /// <summary>
    /// When the stored name equals baseName, the open files are kept. Otherwise the chain's files
    /// are closed and the new name is stored. No file is opened by this method.
    /// </summary>
    internal static unsafe void OpenChainIfNameChanged(global::SF.ShMem.TFileChain* c, global::NativeLayouts.GfValue* baseName)
	{
        if (!global::Module1.GfEquals((global::NativeLayouts.GfValue*)c, baseName))
		{
            global::Module1.CloseChainFiles(c);
            global::Module1.AssignGfValue((global::NativeLayouts.GfValue*)c, baseName);
        }
    }

    /// <summary>
    /// The block size doubles with each index starting at 16384: index 0 gives 16384, index 1 gives
    /// 32768, and index 15 gives 536870912. Any index from 16 upward returns 0 instead of shifting
    /// further.
    /// </summary>
    internal static ulong ChainBlockSize(ulong index)
	{
        return index >= 16UL ? 0UL : ((ulong)16384L << (int)index);
    }

    /// <summary>
    /// Resetting a chain closes all of its files but does not change the stored base name.
    /// </summary>
    internal static unsafe void ResetShMemFileChain(global::SF.ShMem.TFileChain* c)
	{
        global::Module1.CloseChainFiles(c);
    }

    /// <summary>
    /// Always destroys the shared file. Bit 0 of flags also frees the 56 bytes at c, and other bits
    /// are ignored. The same address is returned either way.
    /// </summary>
    internal static unsafe void* DestroyShMemFile(global::SF.ShMem.TFile* c, uint flags)
	{
        global::Module1.DestroySharedFile(c);
        if ((flags & 1U) != 0U)
		{
            global::Module1.delete((void*)c, (ulong)56L);
        }

        return (void*)c;
    }

    /// <summary>
    /// Returns c without copying from block.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SF.ShMem.ChainQueue.TBlock* AssignQueueBlock(global::SF.ShMem.ChainQueue.TBlock* c, global::SF.ShMem.ChainQueue.TBlock* block)
	{
        return c;
    }

    internal static unsafe global::NativeLayouts.GfValue* ChainQueueBlockChainAsBase(global::SF.ShMem.ChainQueue.TBlockChain* c)
	{
        return (global::NativeLayouts.GfValue*)c;
    }

    /// <summary>
    /// A block chain is handled as a file chain, so it reopens only when baseName differs from the
    /// current name.
    /// </summary>
    internal static unsafe void OpenQueueBlockChain(global::SF.ShMem.ChainQueue.TBlockChain* c, global::NativeLayouts.GfValue* baseName)
	{
        global::Module1.OpenChainIfNameChanged((global::SF.ShMem.TFileChain*)c, baseName);
    }

    /// <summary>
    /// Returns null if the chain reports an open error for this index. Otherwise it maps the block
    /// and, when mapping succeeds, initialises it with that file's size, so each successful call
    /// leaves an initialised block.
    /// </summary>
    internal static unsafe global::SF.ShMem.ChainQueue.TBlock* AcquireQueueBlock(global::SF.ShMem.ChainQueue.TBlockChain* c, ulong index)
	{
        if (global::Module1.GetChainOpenError((global::SF.ShMem.TFileChain*)c, index) != null)
		{
            return (global::SF.ShMem.ChainQueue.TBlock*)null;
        }

        global::SF.ShMem.ChainQueue.TBlock* ptr = (global::SF.ShMem.ChainQueue.TBlock*)global::Module1.MapChainBlock((global::SF.ShMem.TFileChain*)c, index);
        if (ptr != null)
		{
            global::Module1.InitQueueBlock(ptr, global::Module1.GetChainFileSize((global::SF.ShMem.TFileChain*)c, index));
        }

        return ptr;
    }

    /// <summary>
    /// Unlike AcquireQueueBlock, this returns the block without initialising it, after the same
    /// open-error check.
    /// </summary>
    internal static unsafe global::SF.ShMem.ChainQueue.TBlock* PeekQueueBlock(global::SF.ShMem.ChainQueue.TBlockChain* c, ulong index)
	{
        if (global::Module1.GetChainOpenError((global::SF.ShMem.TFileChain*)c, index) != null)
		{
            return (global::SF.ShMem.ChainQueue.TBlock*)null;
        }

        return (global::SF.ShMem.ChainQueue.TBlock*)global::Module1.PeekChainBlock((global::SF.ShMem.TFileChain*)c, index);
    }

    /// <summary>
    /// Closes the chain's files through the file-chain helper.
    /// </summary>
    internal static unsafe void ResetQueueBlockChain(global::SF.ShMem.ChainQueue.TBlockChain* c)
	{
        global::Module1.CloseChainFiles((global::SF.ShMem.TFileChain*)c);
    }

    /// <summary>
    /// Returns c without copying from other.
    /// </summary>
    [SpecialName]
    internal static unsafe global::SF.ShMem.ChainQueue.TQueueConnectBlock* AssignQueueConnectBlock(global::SF.ShMem.ChainQueue.TQueueConnectBlock* c, global::SF.ShMem.ChainQueue.TQueueConnectBlock* other)
	{
        return c;
    }

    [SpecialName]
    internal static unsafe global::RtdQueueMsgFactory* AssignQueueMsgFactory(global::RtdQueueMsgFactory* c, global::RtdQueueMsgFactory* A_0)
	{
        return c;
    }

    /// <summary>
    /// Copies the designator through CopyGfValue, treating both as GfValue.
    /// </summary>
    [SpecialName]
    internal static unsafe global::RtdTopicDesignator* AssignTopicDesignator(global::RtdTopicDesignator* c, global::RtdTopicDesignator* other)
	{
        global::Module1.CopyGfValue((global::NativeLayouts.GfValue*)c, (global::NativeLayouts.GfValue*)other);
        return c;
    }

    /// <summary>
    /// The list's first word is the element base, and each designator occupies 32 bytes, so index 3
    /// addresses base plus 96. There is no bounds check, and the multiply wraps silently.
    /// </summary>
    internal static unsafe global::RtdTopicDesignator* GetTopicDesignatorAt(global::RtdTopicDesignatorList* c, ulong index)
	{
        return (global::RtdTopicDesignator*)(*(long*)c + (long)((ulong)(unchecked(index * 32UL))));
    }

    /// <summary>
    /// Appends through the vector helper and clears through ClearTopicDesignatorVector in the
    /// method below.
    /// </summary>
    internal static unsafe void AppendTopicDesignator(global::RtdTopicDesignatorList* c, global::RtdTopicDesignator* d)
	{
        global::Module1.PushTopicDesignator((global::NativeLayouts.TopicDesignatorVector*)c, d);
    }

    internal static unsafe void ClearTopicDesignatorList(global::RtdTopicDesignatorList* c)
	{
        global::Module1.ClearTopicDesignatorVector((global::NativeLayouts.TopicDesignatorVector*)c);
    }

    [SpecialName]
    internal static unsafe global::RtdServerFacet* AssignServerFacet(global::RtdServerFacet* c, global::RtdServerFacet* other)
	{
        return c;
    }

    /// <summary>
    /// Clears the node container through ClearVariantNodeContainer.
    /// </summary>
    internal static unsafe void ResetIiContainer(global::NativeLayouts.VariantNodeContainer* c)
	{
        global::Module1.ClearVariantNodeContainer(c);
    }

    /// <summary>
    /// Uses the same 32-byte stride as GetTopicDesignatorAt: position 2 addresses base plus 64.
    /// </summary>
    internal static unsafe global::RtdTopicDesignator* GetTopicDesignatorIter(global::NativeLayouts.TopicDesignatorVector* c, ulong _Pos)
	{
        return (global::RtdTopicDesignator*)(*(long*)c + (long)((ulong)(unchecked(_Pos * 32UL))));
    }

    internal static unsafe void AppendTopicDesignatorIter(global::NativeLayouts.TopicDesignatorVector* c, global::RtdTopicDesignator* _Val)
	{
        global::Module1.PushTopicDesignator(c, _Val);
    }

    internal static unsafe void ClearTopicDesignatorIter(global::NativeLayouts.TopicDesignatorVector* c)
	{
        global::Module1.ClearTopicDesignatorVector(c);
    }

    /// <summary>
    /// The same map address is passed as both the allocator and the tree, because both layouts
    /// start at the map's address.
    /// </summary>
    internal static unsafe void ClearNamedValuesBase(global::NativeLayouts.NamedValueMap* c)
	{
        global::Module1.EraseNamedValueTree((global::NativeLayouts.NamedValueAllocator*)c, (global::NativeLayouts.NamedValueTree*)c);
    }

    /// <summary>
    /// Named values are 64 bytes apart, so position 2 addresses base plus 128. There is no bounds
    /// check.
    /// </summary>
    internal static unsafe global::SfNamedValue* GetNamedValueAt(global::NativeLayouts.NamedValueVector* c, ulong _Pos)
	{
        return (global::SfNamedValue*)(*(long*)c + (long)((ulong)(unchecked(_Pos * 64UL))));
    }

    internal static unsafe void AppendNamedValue(global::NativeLayouts.NamedValueVector* c, global::SfNamedValue* _Val)
	{
        global::Module1.PushNamedValue(c, _Val);
    }

    internal static unsafe void ClearNamedValueList(global::NativeLayouts.NamedValueVector* c)
	{
        global::Module1.ClearNamedValueVector(c);
    }

    internal static unsafe void AppendVariant(global::NativeLayouts.VariantVector* c, global::SfVariant* _Val)
	{
        global::Module1.PushVariant(c, _Val);
    }

    internal static unsafe void ClearVariantList(global::NativeLayouts.VariantVector* c)
	{
        global::Module1.ClearVariantVector(c);
    }

    /// <summary>
    /// Variants are 16 bytes apart, so index 5 addresses base plus 80. There is no bounds check.
    /// </summary>
    internal static unsafe global::SfVariant* GetVariantArrayAt(global::MemoryBlock* c, ulong index)
	{
        return (global::SfVariant*)(*(long*)c + (long)((ulong)(unchecked(index * 16UL))));
    }

    /// <summary>
    /// Tidying and then appending replaces c's elements with those of other.
    /// </summary>
    internal static unsafe void CopyVariantArray(global::MemoryBlock* c, global::MemoryBlock* other)
	{
        global::Module1.TidyVariantVector((global::NativeLayouts.VariantVector*)c);
        global::Module1.AppendToVariantArray(c, other);
    }

    internal static unsafe void AppendToVariantArray(global::MemoryBlock* c, global::SfVariant* v)
	{
        global::Module1.PushVariant((global::NativeLayouts.VariantVector*)c, v);
    }

    internal static unsafe void ResetVariantString(global::VariantString* c)
	{
        global::Module1.TidyVariantString(c);
    }

    /// <summary>
    /// The old data is released before the new buffer and length are assigned, so the previous
    /// contents of c are gone once this returns.
    /// </summary>
    internal static unsafe void SetVariantStringData(global::VariantString* c, void* dataBuf, ulong dataLen)
	{
        global::Module1.ReleaseVariantStringData(c);
        global::Module1.AssignVariantStringData(c, dataBuf, dataLen);
    }

    internal static unsafe void ResetVariantAny(global::VariantAny* c)
	{
        global::Module1.ReleaseVariantAny(c);
    }

    /// <summary>
    /// Returns the address base plus _Pos, one byte per element, without checking the length.
    /// </summary>
    internal static unsafe byte* GetByteAt(global::NativeLayouts.NativeToken* c, ulong _Pos)
	{
        return (byte*)(*(long*)c + (long)_Pos);
    }

    internal static unsafe void ClearByteBuffer(global::NativeLayouts.NativeToken* c)
	{
        global::Module1.ReleaseByteBuffer(c);
    }

    /// <summary>
    /// Returns the pointer held in the iterator's first word.
    /// </summary>
    internal static unsafe global::NativeLayouts.GfValue** GetFileNamePtr(global::NativeLayouts.GfPtrIterator* c)
	{
        return *(global::NativeLayouts.GfValue***)c;
    }

    /// <summary>
    /// True when the first words differ; iterators into the same position compare equal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqualIterators(global::NativeLayouts.GfPtrCursor* c, global::NativeLayouts.GfPtrCursor* _Right)
	{
        return (*(long*)c == *(long*)_Right ? (byte)0 : 1) != 0;
    }

    /// <summary>
    /// Slots are pointer-sized, so _Pos 4 addresses base plus 32.
    /// </summary>
    internal static unsafe global::NativeLayouts.GfValue** GetFilePtrAt(global::NativeLayouts.NativeMarker* c, ulong _Pos)
	{
        return (global::NativeLayouts.GfValue**)(*(long*)c + (long)((ulong)(unchecked(_Pos * 8UL))));
    }

    /// <summary>
    /// The copy runs from c into d: the container's first word becomes the iterator's position.
    /// </summary>
    internal static unsafe global::NativeLayouts.GfPtrIterator* CopyFilePtrIter(global::NativeLayouts.NativeMarker* c, global::NativeLayouts.GfPtrIterator* d)
	{
        *(long*)d = *(long*)c;
        return d;
    }

    internal static unsafe void AppendFilePtr(global::NativeLayouts.NativeMarker* c, global::NativeLayouts.GfValue** _Val)
	{
        global::Module1.PushGfPtr(c, _Val);
    }

    internal static unsafe void ClearFilePtrList(global::NativeLayouts.NativeMarker* c)
	{
        global::Module1.ClearGfPtrVector(c);
    }

    internal static unsafe void ClearGsContainer(global::NativeLayouts.NativeGuard* c)
	{
        global::Module1.ClearNativeGuard(c);
    }

    /// <summary>
    /// True when the two node pointers differ.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqualLgIterators(global::NativeLayouts.TimeFilterIterator* c, global::NativeLayouts.TimeFilterIterator* _Right)
	{
        return (*(long*)c == *(long*)_Right ? (byte)0 : 1) != 0;
    }

    /// <summary>
    /// Advances through AdvanceTimeFilterNode and returns the same iterator.
    /// </summary>
    internal static unsafe global::NativeLayouts.TimeFilterIterator* AdvanceLgIterator(global::NativeLayouts.TimeFilterIterator* c)
	{
        global::Module1.AdvanceTimeFilterNode((global::NativeLayouts.TimeFilterNodeIterator*)c);
        return c;
    }

    /// <summary>
    /// The stored filter pointer sits 32 bytes past the node address.
    /// </summary>
    internal static unsafe global::SfTimeFilter** GetLgSlot(global::NativeLayouts.TimeFilterIterator* c)
	{
        return (global::SfTimeFilter**)(*(long*)c + 32L);
    }

    /// <summary>
    /// Copies the list's first word into the iterator; CopyLhToLgB below behaves identically.
    /// </summary>
    internal static unsafe global::NativeLayouts.TimeFilterIterator* CopyLhToLg(global::NativeLayouts.TimeFilterList* c, global::NativeLayouts.TimeFilterIterator* d)
	{
        *(long*)d = *(long*)c;
        return d;
    }

    internal static unsafe global::NativeLayouts.TimeFilterIterator* CopyLhToLgB(global::NativeLayouts.TimeFilterList* c, global::NativeLayouts.TimeFilterIterator* d)
	{
        *(long*)d = *(long*)c;
        return d;
    }

    /// <summary>
    /// The same list address is passed as both the node base and the copy tag.
    /// </summary>
    internal static unsafe void ResetLhContainer(global::NativeLayouts.TimeFilterList* c)
	{
        global::Module1.ClearTimeFilterNodes((global::NativeLayouts.TimeFilterListBase*)c, (global::NativeLayouts.PointerCopyTag*)c);
    }

    internal unsafe static char* GetWideNamePtr(global::NativeLayouts.GgPointer* c)
    {
        return global::Module1.GetCharData((global::NativeLayouts.NqPointer*)c);
    }

    internal unsafe static sbyte* GetNarrowNamePtr(global::NativeLayouts.GfValue* c)
    {
        return global::Module1.GetSbyteData((global::NativeLayouts.NrPointer*)c);
    }

    /// <summary>
    /// Stores _Pvec as the position; the container argument is not read.
    /// </summary>
    internal unsafe static global::NativeLayouts.GfPtrIterator* InitFilePtrIter(global::NativeLayouts.GfPtrIterator* c, global::NativeLayouts.GfValue** _Pvec, global::NativeLayouts._Container_base0* A_1)
    {
        *(global::NativeLayouts.GfValue***)c = _Pvec;
        return c;
    }

    /// <summary>
    /// Stores currNode as the position; _Plist is not read.
    /// </summary>
    internal unsafe static global::NativeLayouts.TimeFilterIterator* InitLgIter(global::NativeLayouts.TimeFilterIterator* c, global::NativeLayouts.NiPointer* currNode, global::NativeLayouts.TimeFilterListBase* _Plist)
    {
        *(global::NativeLayouts.NiPointer**)c = currNode;
        return c;
    }

    /// <summary>
    /// This method and the next three have empty bodies.
    /// </summary>
    internal static unsafe void ResetNmIter(global::NativeLayouts.NmState* c)
    {
    }

    internal static unsafe void ResetNnIter(global::NativeLayouts.NnState* c)
    {
    }

    internal static unsafe void ResetNqIter(global::NativeLayouts.NqPointer* c)
    {
    }

    internal static unsafe void ResetNrIter(global::NativeLayouts.NrPointer* c)
    {
    }

    /// <summary>
    /// True when the two node pointers differ.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool NotEqualNvIterators(global::NativeLayouts.NamedValueMapIterator* c, global::NativeLayouts.NamedValueMapIterator* _Right)
    {
        return (*(long*)c == *(long*)_Right ? (byte)0 : (byte)1) != 0;
    }

    /// <summary>
    /// The entry is stored 32 bytes past the node address, the same offset GetNvSlotB uses.
    /// </summary>
    internal unsafe static global::NativeLayouts.NamedValueEntry* GetNvSlot(global::NativeLayouts.NamedValueMapIterator* c)
    {
        return (global::NativeLayouts.NamedValueEntry*)(*(long*)c + 32L);
    }

    internal static unsafe global::NativeLayouts.VariantNodeTag* IiAsBase(global::NativeLayouts.VariantNodeContainer* c)
    {
        return (global::NativeLayouts.VariantNodeTag*)c;
    }

    internal unsafe static global::NativeLayouts.VariantNodeTag* IiAsBaseB(global::NativeLayouts.VariantNodeContainer* c)
    {
        return (global::NativeLayouts.VariantNodeTag*)c;
    }

    internal static unsafe global::NativeLayouts.VariantNodeTag* InitOfAlloc(global::NativeLayouts.VariantNodeTag* c, global::NativeLayouts.VariantNodeTag* _Al)
    {
        return c;
    }

    internal static unsafe global::NativeLayouts.TopicCopyTag* ItAsOlBase(global::NativeLayouts.TopicDesignatorVector* c)
    {
        return (global::NativeLayouts.TopicCopyTag*)c;
    }

    internal static unsafe void NoOpTopicRange(global::NativeLayouts.TopicDesignatorVector* c, global::RtdTopicDesignator* A_0, global::RtdTopicDesignator* A_1)
    {
    }

    internal static unsafe global::NativeLayouts.NamedValueAllocator* KdAsPaBase(global::NativeLayouts.NamedValueMap* c)
    {
        return (global::NativeLayouts.NamedValueAllocator*)c;
    }

    internal static unsafe global::NativeLayouts.NamedValueTree* KdAsPbBase(global::NativeLayouts.NamedValueMap* c)
    {
        return (global::NativeLayouts.NamedValueTree*)c;
    }

    /// <summary>
    /// Stores the node returned by FindNamedValueNode into d and returns d, so the caller receives
    /// an iterator for the key.
    /// </summary>
    internal static unsafe global::NativeLayouts.NamedValueMapIterator* FindNamedValueKey(global::NativeLayouts.NamedValueMap* c, global::NativeLayouts.NamedValueMapIterator* d, global::NativeLayouts.GfValue* _Keyval)
    {
        *(void**)d = global::Module1.FindNamedValueNode(c, _Keyval);
        return d;
    }

    /// <summary>
    /// Copies the map's first word into the iterator.
    /// </summary>
    internal static unsafe global::NativeLayouts.NamedValueMapIterator* CopyKdIter(global::NativeLayouts.NamedValueMap* c, global::NativeLayouts.NamedValueMapIterator* d)
    {
        *(long*)d = *(long*)c;
        return d;
    }

    internal static unsafe global::NativeLayouts.NamedValueVectorBase* KeAsPcBase(global::NativeLayouts.NamedValueVector* c)
    {
        return (global::NativeLayouts.NamedValueVectorBase*)c;
    }

    internal static unsafe void NoOpNamedValueRange(global::NativeLayouts.NamedValueVector* c, global::SfNamedValue* A_0, global::SfNamedValue* A_1)
    {
    }

    internal static unsafe global::NativeLayouts.VariantVectorBase* KgAsPfBase(global::NativeLayouts.VariantVector* c)
    {
        return (global::NativeLayouts.VariantVectorBase*)c;
    }

    internal static unsafe void NoOpVariantRange(global::NativeLayouts.VariantVector* c, global::SfVariant* A_0, global::SfVariant* A_1)
    {
    }

    /// <summary>
    /// Uses the 16-byte variant stride: position 3 addresses base plus 48.
    /// </summary>
    internal static unsafe global::SfVariant* GetVariantAtPos(global::NativeLayouts.VariantVector* c, ulong _Pos)
    {
        return (global::SfVariant*)(*(long*)c + (long)((ulong)(unchecked(_Pos * 16UL))));
    }

    internal static unsafe global::SfVariant* GetVariantAtIndex(global::MemoryBlock* c, ulong index)
    {
        return (global::SfVariant*)(*(long*)c + (long)((ulong)(unchecked(index * 16UL))));
    }

    internal static unsafe void ClearVariantArrayBase(global::MemoryBlock* c)
    {
        global::Module1.TidyVariantVector((global::NativeLayouts.VariantVector*)c);
    }

    /// <summary>
    /// Only len is used: 0 through 15 count as short and 16 does not.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsShortStringLength(global::VariantString* c, ulong len)
    {
        return len < 16UL;
    }

    /// <summary>
    /// GetAnyFirstPtr and GetAnySecondPtr read the same first word, so they return the same
    /// pointer.
    /// </summary>
    internal unsafe static global::NativeLayouts.GfValue* GetAnyFirstPtr(global::VariantAny* c)
    {
        return *(global::NativeLayouts.GfValue**)c;
    }

    internal unsafe static global::NativeLayouts.GfValue* GetAnySecondPtr(global::VariantAny* c)
    {
        return *(global::NativeLayouts.GfValue**)c;
    }

    internal unsafe static sbyte* GetAnyAsSbyte(global::VariantAny* c)
    {
        return (sbyte*)c;
    }

    internal static unsafe global::NativeLayouts.ByteCopyTag* KiAsPhBase(global::NativeLayouts.NativeToken* c)
    {
        return (global::NativeLayouts.ByteCopyTag*)c;
    }

    internal static unsafe global::NativeLayouts.ByteCopyTag* KiAsPhBaseB(global::NativeLayouts.NativeToken* c)
    {
        return (global::NativeLayouts.ByteCopyTag*)c;
    }

    /// <summary>
    /// Appends the byte at _Val through PushByte.
    /// </summary>
    internal static unsafe void AppendByteBuffer(global::NativeLayouts.NativeToken* c, byte* _Val)
    {
        global::Module1.PushByte(c, _Val);
    }

    internal static unsafe global::NativeLayouts.ByteCopyTag* CopyPhAlloc(global::NativeLayouts.ByteCopyTag* c, global::NativeLayouts.ByteCopyTag* _Al)
    {
        return c;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualKlIterators(global::NativeLayouts.GfPtrCursor* c, global::NativeLayouts.GfPtrCursor* _Right)
    {
        return *(long*)c == *(long*)_Right;
    }

    /// <summary>
    /// Moves forward by one pointer slot of 8 bytes, with no end check; compare against an end
    /// iterator with EqualKlIterators.
    /// </summary>
    internal static unsafe global::NativeLayouts.GfPtrCursor* AdvanceKlIterator(global::NativeLayouts.GfPtrCursor* c)
    {
        *(long*)c = *(long*)c + 8L;
        return c;
    }

    internal unsafe static global::NativeLayouts.GfValue** GetKlSlot(global::NativeLayouts.GfPtrCursor* c)
    {
        return *(global::NativeLayouts.GfValue***)c;
    }

    /// <summary>
    /// Stores _Parg as the position; _Pvector is not read.
    /// </summary>
    internal static unsafe global::NativeLayouts.GfPtrCursor* InitKlIter(global::NativeLayouts.GfPtrCursor* c, global::NativeLayouts.GfValue** _Parg, global::NativeLayouts._Container_base0* _Pvector)
    {
        *(global::NativeLayouts.GfValue***)c = _Parg;
        return c;
    }

    internal static unsafe global::NativeLayouts.GfPtrVectorBase* KmAsPkBase(global::NativeLayouts.NativeMarker* c)
    {
        return (global::NativeLayouts.GfPtrVectorBase*)c;
    }

    internal static unsafe global::NativeLayouts.GfCopyTag* GsAsPsBase(global::NativeLayouts.NativeGuard* c)
    {
        return (global::NativeLayouts.GfCopyTag*)c;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualLgIterators(global::NativeLayouts.TimeFilterIterator* c, global::NativeLayouts.TimeFilterIterator* _Right)
    {
        return *(long*)c == *(long*)_Right;
    }

    /// <summary>
    /// Stores _Pnode as the position; _Plist is not read.
    /// </summary>
    internal static unsafe global::NativeLayouts.TimeFilterNodeIterator* InitPtNode(global::NativeLayouts.TimeFilterNodeIterator* c, global::NativeLayouts.NiPointer* _Pnode, global::NativeLayouts.TimeFilterListBase* _Plist)
    {
        *(global::NativeLayouts.NiPointer**)c = _Pnode;
        return c;
    }

    internal static unsafe void NoOpNjDeallocate(global::NativeLayouts.TimeFilterListBase* c, global::NativeLayouts.NiPointer* _Ptr)
    {
    }

    internal static unsafe global::NativeLayouts.TimeFilterListBase* LhAsNjBase(global::NativeLayouts.TimeFilterList* c)
    {
        return (global::NativeLayouts.TimeFilterListBase*)c;
    }

    internal static unsafe global::NativeLayouts.TimeFilterListBase* LhAsNjBaseB(global::NativeLayouts.TimeFilterList* c)
    {
        return (global::NativeLayouts.TimeFilterListBase*)c;
    }

    internal unsafe static global::NativeLayouts.PointerCopyTag* LhAsPuBase(global::NativeLayouts.TimeFilterList* c)
    {
        return (global::NativeLayouts.PointerCopyTag*)c;
    }

    internal static unsafe global::NativeLayouts.CharAllocator* GgAsPzBase(global::NativeLayouts.GgPointer* c)
    {
        return (global::NativeLayouts.CharAllocator*)c;
    }

    internal static unsafe global::NativeLayouts.CharAllocator* GgAsPzBaseB(global::NativeLayouts.GgPointer* c)
    {
        return (global::NativeLayouts.CharAllocator*)c;
    }

    internal static unsafe void ResetNqBxty(global::NativeLayouts.NqPointer._Bxty* c)
    {
    }

    internal static unsafe global::NativeLayouts.CharAllocator* CopyPzAlloc(global::NativeLayouts.CharAllocator* c, global::NativeLayouts.CharAllocator* _Al)
    {
        return c;
    }

    internal static unsafe global::NativeLayouts.SbyteAllocator* GfAsQbBase(global::NativeLayouts.GfValue* c)
    {
        return (global::NativeLayouts.SbyteAllocator*)c;
    }

    internal static unsafe global::NativeLayouts.SbyteAllocator* GfAsQbBaseB(global::NativeLayouts.GfValue* c)
    {
        return (global::NativeLayouts.SbyteAllocator*)c;
    }

    internal static unsafe void ResetNrBxty(global::NativeLayouts.NrPointer._Bxty* c)
    {
    }

    internal unsafe static global::NativeLayouts.SbyteAllocator* CopyQbAlloc(global::NativeLayouts.SbyteAllocator* c, global::NativeLayouts.SbyteAllocator* _Al)
    {
        return c;
    }

    internal unsafe static global::NativeLayouts.SbyteAllocator* ResetQbBase(global::NativeLayouts.SbyteAllocator* c)
    {
        return c;
    }

    internal static unsafe void AssignSbyteChar(sbyte* _Left, sbyte* _Right)
    {
        *_Left = *_Right;
    }

    /// <summary>
    /// memmove copes with overlapping ranges, and _Count is in bytes, which here equals the number
    /// of characters.
    /// </summary>
    internal static unsafe sbyte* MoveSbyteRange(sbyte* _First1, sbyte* _First2, ulong _Count)
    {
        global::Module1.memmove((void*)_First1, (void*)_First2, _Count);
        return _First1;
    }

    internal static unsafe void AssignWideChar(char* _Left, char* _Right)
    {
        *(ushort*)_Left = *(ushort*)_Right;
    }

    /// <summary>
    /// Each wide character is 2 bytes, so 10 characters move 20 bytes, and overlapping ranges are
    /// allowed.
    /// </summary>
    internal static unsafe char* MoveWideRange(char* _First1, char* _First2, ulong _Count)
    {
        global::Module1.memmove((void*)_First1, (void*)_First2, _Count * 2UL);
        return _First1;
    }

    [SpecialName]
    internal static unsafe global::NativeLayouts.VariantNodeTag* AssignOfAlloc(global::NativeLayouts.VariantNodeTag* c, global::NativeLayouts.VariantNodeTag* _Al)
    {
        return c;
    }

    /// <summary>
    /// Stores the node as the iterator position; A_1 is not read.
    /// </summary>
    internal static unsafe global::NativeLayouts.NamedValueMapIterator* InitNvNode(global::NativeLayouts.NamedValueMapIterator* c, global::NativeLayouts.NamedValueNode* A_0, global::NativeLayouts.NamedValueAllocator* A_1)
    {
        *(global::NativeLayouts.NamedValueNode**)c = A_0;
        return c;
    }

    /// <summary>
    /// Always releases the buffer contents. Bit 0 of flags also frees the 24 bytes at c, and the
    /// address is returned either way.
    /// </summary>
    internal static unsafe void* DestroyByteBuffer(global::NativeLayouts.NativeToken* c, uint flags)
    {
        global::Module1.ReleaseByteBuffer(c);
        if ((flags & 1U) != 0U)
        {
            global::Module1.delete((void*)c, (ulong)24L);
        }
        return (void*)c;
    }

    [SpecialName]
    internal static unsafe global::NativeLayouts.ByteCopyTag* AssignPhAlloc(global::NativeLayouts.ByteCopyTag* c, global::NativeLayouts.ByteCopyTag* _Al)
    {
        return c;
    }

    [SpecialName]
    internal static unsafe global::NativeLayouts.CharAllocator* AssignPzAlloc(global::NativeLayouts.CharAllocator* c, global::NativeLayouts.CharAllocator* _Al)
    {
        return c;
    }

    [SpecialName]
    internal unsafe static global::NativeLayouts.SbyteAllocator* AssignQbAlloc(global::NativeLayouts.SbyteAllocator* c, global::NativeLayouts.SbyteAllocator* _Al)
    {
        return c;
    }

    /// <summary>
    /// Returns the argument unchanged.
    /// </summary>
    internal static unsafe global::NativeLayouts.NamedValueEntry* ReturnNwValue(global::NativeLayouts.NamedValueEntry* _Val)
    {
        return _Val;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool EqualNvIterators(global::NativeLayouts.NamedValueMapIterator* c, global::NativeLayouts.NamedValueMapIterator* _Right)
    {
        return *(long*)c == *(long*)_Right;
    }

    internal unsafe static global::NativeLayouts.NamedValueEntry* GetNvSlotB(global::NativeLayouts.NamedValueMapIterator* c)
    {
        return (global::NativeLayouts.NamedValueEntry*)(*(long*)c + 32L);
    }

    /// <summary>
    /// Stores _Pnode as the handle's node; _Plist is not read.
    /// </summary>
    internal static unsafe global::NativeLayouts.NamedValueNodeHandle* InitEnNode(global::NativeLayouts.NamedValueNodeHandle* c, global::NativeLayouts.NamedValueNode* _Pnode, global::NativeLayouts.NamedValueAllocator* _Plist)
    {
        *(global::NativeLayouts.NamedValueNode**)c = _Pnode;
        return c;
    }

    /// <summary>
    /// Compares the values as unsigned and returns the pointer to the larger one. A tie returns
    /// _Left, so for 5 and 5 the result is _Left.
    /// </summary>
    internal unsafe static ulong* MaxUlongPtr(ulong* _Left, ulong* _Right)
    {
        return (ulong)(*(long*)_Left) >= (ulong)(*(long*)_Right) ? _Left : _Right;
    }

    /// <summary>
    /// Reinterprets the allocator's address as the node tag with no offset.
    /// </summary>
    internal static unsafe global::NativeLayouts.VariantNodeTag* QkAsOfBase(global::NativeLayouts.VariantNodeAllocator* c)
    {
        return (global::NativeLayouts.VariantNodeTag*)c;
    }
}
