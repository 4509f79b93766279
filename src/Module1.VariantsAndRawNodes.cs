/*
 * Provides low-level helpers over raw native memory. They cover sized block allocation, a
 * comparison-tree decimal digit counter, GC-handle cells and lock guards, second- and day-based
 * time encodings, and byte-level reads of type ids and variant payloads. Most methods treat the
 * start of a native struct as a single field: a pointer, a byte-sized type id, a four-byte day
 * count or an eight-byte seconds count. The digit counters feed CountIntChars and CountLongChars
 * for sizing text. Raw nodes share one 48-byte stride across CalcRawNodeBytes, AllocRawNodes and
 * GetRawNodeAt. AllocGcHandle must come before FreeGcHandle on the same cell, and SetLockHandle or
 * StoreLockHandle pair with ReleaseHandleSlot or ReleaseHandleValue.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;
using NativeLayouts;

internal unsafe partial class Module1
{
    internal static char* AllocateChars(CharAllocator* allocator, ulong count)
    {
        // 9223372036854775807 is long.MaxValue, the largest count whose doubling still fits in a
        // ulong, so hmp is reached before the multiplication could wrap.
        if (count > 9223372036854775807ul) hmp();
        ulong size = count * 2ul;
        void* block;
        if (size == 0ul) block = null; else if (size >= 4096ul) block = iuu(size); else block = @new(size);
        return (char*)block;
    }

    /// <summary>
    /// Uses the same size-based choice as AllocateChars with one byte per element, so count is
    /// already the byte size and no overflow guard is needed; a count of 0 returns null.
    /// </summary>
    internal static sbyte* AllocateSbytes(SbyteAllocator* allocator, ulong count)
    {
        void* block;
        if (count == 0ul) block = null; else if (count >= 4096ul) block = iuu(count); else block = @new(count);
        return (sbyte*)block;
    }

    internal static VoidPointer* ToVoidPointer(OpaqueSource* source) => (VoidPointer*)(source);

    internal static NiPointer** ReturnNiPointerRef(NiPointer** _Arg) => _Arg;

    internal static void CopyTimeFilterPointer(PointerCopyTag* tag, SfTimeFilter** target, SfTimeFilter** source) => *target = *source;

    internal static void CopyNiPointer(NiPointer** target, NiPointer** _Source) => *target = *_Source;

    internal static NiPointer** ReturnNiPointer(NiPointer** _Arg) => _Arg;

    internal static byte CountDecimalDigits(ulong val) => CountDigitsUInt64(val);

    internal static RtdObject.VariantNode* ReturnVariantNode(RtdObject.VariantNode* _Arg) => _Arg;

    /// <summary>
    /// Delegates the element copy to hxl; the tag argument only selects this overload.
    /// </summary>
    internal static void AssignVariantNode(VariantNodeTag* tag, RtdObject.VariantNode* _Ptr, RtdObject.VariantNode* source) => hxl(_Ptr, source);

    internal static RtdTopicDesignator** ReturnTopicDesignatorRef(RtdTopicDesignator** _Arg) => _Arg;

    /// <summary>
    /// Stores _This_arg in the holder's first pointer-sized field and returns the holder, so
    /// ReadGfFromHolder later reads the same pointer back.
    /// </summary>
    internal static GfHolder* InitGfHolder(GfHolder* holder, _Exact_args_t args, GfValue* _This_arg) { *(GfValue**)holder = _This_arg; return holder; }

    internal static SfNamedValue** ReturnNamedValueRef(SfNamedValue** _Arg) => _Arg;

    internal static SfVariant* ReturnVariant(SfVariant* _Arg) => _Arg;

    internal static byte* ReturnBytePointer(byte* _Arg) => _Arg;

    internal static byte* ReturnBytePointerCopy(byte* _Arg) => _Arg;

    internal static void CopyByte(ByteCopyTag* tag, byte* _Ptr, byte* source) => *_Ptr = *source;

    internal static GfValue** ReturnGfRef(GfValue** _Val) => _Val;

    internal static GfValue** DereferenceGfRef(GfValue*** _Val) => *_Val;

    internal static SfVariant* ReturnVariantPointer2(SfVariant* _Arg) => _Arg;

    internal static byte* ReturnBytePointerValue(byte* _Val) => _Val;

    internal static GfValue* ReturnGfPointer2(GfValue* _Arg) => _Arg;

    internal static void AssignGfPointer(GfCopyTag* tag, GfValue* _Ptr, GfValue* source) => iar(_Ptr, source);

    /// <summary>
    /// Converts a char count into bytes with the same guard as AllocateChars, so any count up to
    /// long.MaxValue doubles safely; for example, 10 gives 20.
    /// </summary>
    internal static ulong CountToByteSize(ulong _Count)
    {
        if (_Count > 9223372036854775807ul) hmp();
        return _Count * 2ul;
    }

    /// <summary>
    /// Counts the decimal digits of a 64-bit value through a balanced tree of comparisons against
    /// all-nines thresholds, with no division. Tracing 123456: it is not above 9999999999 but is
    /// above 99999, so CountDigitsMid runs. That is not above 99999999, so CountDigitsFrom8 runs,
    /// which is above neither 9999999 nor 999999 and returns 6. Zero falls through the small path
    /// to ReturnDigitCount1, so it counts as one digit.
    /// </summary>
    internal static byte CountDigitsUInt64(ulong val)
    {
        return val > 9999999999ul ? val > 999999999999999ul ? CountDigitsHuge(val) : CountDigitsBig(val) :
            val > 99999ul ? CountDigitsMid(val) : CountDigitsSmall(val);
    }

    internal static ulong ReturnUlong(ulong val) => val;

    internal static GhHolder* ReturnGhPointer(GhHolder* holder, _Exact_args_t args) => holder;

    internal static RtdTopicDesignator* ReturnTopicDesignatorPointer2(RtdTopicDesignator* _Arg) => _Arg;

    internal static void AssignTopicDesignator(TopicCopyTag* tag, RtdTopicDesignator* _Ptr, RtdTopicDesignator* source)
    {
        iar((GfValue*)_Ptr, (GfValue*)source);
    }

    internal static AidHolder* InitAidFromGf(AidHolder* holder, GfValue* _Arg) { *(GfValue**)holder = _Arg; return holder; }

    internal static GfValue* ReadGfFromHolder(GfHolder* _Tuple) => *(GfValue**)_Tuple;

    internal static SfNamedValue* ReturnNamedValuePointer2(SfNamedValue* _Arg) => _Arg;

    internal static SfNamedValue* ReturnNamedValueCopy(SfNamedValue* _Arg) => _Arg;

    internal static SfVariant* ReturnVariantCopy(SfVariant* _Arg) => _Arg;

    internal static byte* ReturnBytePointerAlias(byte* _Arg) => _Arg;

    internal static void CopyByteValue(ByteCopyTag* tag, byte* _Ptr, byte* source) => *_Ptr = *source;

    /// <summary>
    /// Upper half of the tree, for values known to exceed 9999999999, that is, eleven or more
    /// digits.
    /// </summary>
    internal static byte CountDigitsLarge(ulong val) => val > 999999999999999ul ? CountDigitsHuge(val) : CountDigitsBig(val);

    /// <summary>
    /// Lower half of the tree, for values up to 9999999999, one to ten digits.
    /// </summary>
    internal static byte CountDigitsMedium(ulong val) => val > 99999ul ? CountDigitsMid(val) : CountDigitsSmall(val);

    internal static GfHolder* ReturnAfaPointer2(GfHolder* _Arg) => _Arg;

    /// <summary>
    /// Covers values above 999999999999999, which have 16 to 20 digits. ulong.MaxValue,
    /// 18446744073709551615, passes both the 18-nines and the 19-nines tests and returns 20.
    /// </summary>
    internal static byte CountDigitsHuge(ulong val) => val > 999999999999999999ul ?
        val > 9999999999999999999ul ? ReturnDigitCount20(val) : ReturnDigitCount19(val) : CountDigitsFrom17(val);

    /// <summary>
    /// Covers 11 to 15 digits; 12345678901234 is above the 13-nines threshold but not the 14-nines
    /// one, giving 14.
    /// </summary>
    internal static byte CountDigitsBig(ulong val) => val > 9999999999999ul ? val > 99999999999999ul ? ReturnDigitCount15(val) : ReturnDigitCount14(val) : CountDigitsFrom13(val);

    /// <summary>
    /// Covers 6 to 10 digits by splitting at 99999999 and then at 999999999.
    /// </summary>
    internal static byte CountDigitsMid(ulong val) => val > 99999999ul ? val > 999999999ul ? ReturnDigitCount10(val) : ReturnDigitCount9(val) : CountDigitsFrom8(val);

    /// <summary>
    /// Covers 1 to 5 digits; 4321 is above 999 but not above 9999, giving 4.
    /// </summary>
    internal static byte CountDigitsSmall(ulong val) => val > 999ul ? val > 9999ul ? ReturnDigitCount5(val) : ReturnDigitCount4(val) : CountDigitsFrom3(val);

    internal static byte CountDigitsDispatch20(ulong val) => val > 9999999999999999999ul ? ReturnDigitCount20(val) : ReturnDigitCount19(val);

    /// <summary>
    /// Reached only with 16 to 18 digit values, so the last fallback returns 16.
    /// </summary>
    internal static byte CountDigitsFrom17(ulong val) => val > 99999999999999999ul ? ReturnDigitCount18(val) :
        val > 9999999999999999ul ? ReturnDigitCount17(val) : ReturnDigitCount16(val);

    internal static byte CountDigitsFrom15(ulong val) => val > 99999999999999ul ? ReturnDigitCount15(val) : ReturnDigitCount14(val);

    internal static byte CountDigitsFrom13(ulong val) => val > 999999999999ul ? ReturnDigitCount13(val) :
        val > 99999999999ul ? ReturnDigitCount12(val) : ReturnDigitCount11(val);

    internal static byte CountDigitsFrom10(ulong val) => val > 999999999ul ? ReturnDigitCount10(val) : ReturnDigitCount9(val);

    internal static byte CountDigitsFrom8(ulong val) => val > 9999999ul ? ReturnDigitCount8(val) : val > 999999ul ? ReturnDigitCount7(val) : ReturnDigitCount6(val);

    internal static byte CountDigitsFrom5(ulong val) => val > 9999ul ? ReturnDigitCount5(val) : ReturnDigitCount4(val);

    /// <summary>
    /// Handles values 0 through 999, checking 99 and then 9.
    /// </summary>
    internal static byte CountDigitsFrom3(ulong val) => val > 99ul ? ReturnDigitCount3(val) : val > 9ul ? ReturnDigitCount2(val) : ReturnDigitCount1(val);

    /// <summary>
    /// Each ReturnDigitCountN ignores its argument and returns the constant N as a leaf of the
    /// tree; the B-suffixed forms return the same constants.
    /// </summary>
    internal static byte ReturnDigitCount20(ulong val) => 20;

    internal static byte ReturnDigitCount19(ulong val) => 19;

    internal static byte ReturnDigitCount18(ulong val) => 18;

    internal static byte CountDigitsFrom16(ulong val) => val > 9999999999999999ul ? ReturnDigitCount17(val) : ReturnDigitCount16(val);

    internal static byte ReturnDigitCount15(ulong val) => 15;

    internal static byte ReturnDigitCount14(ulong val) => 14;

    internal static byte ReturnDigitCount13(ulong val) => 13;

    internal static byte CountDigitsFrom11(ulong val) => val > 99999999999ul ? ReturnDigitCount12(val) : ReturnDigitCount11(val);

    internal static byte ReturnDigitCount10(ulong val) => 10;

    internal static byte ReturnDigitCount9(ulong val) => 9;

    internal static byte ReturnDigitCount8(ulong val) => 8;

    internal static byte CountDigitsFrom6(ulong val) => val > 999999ul ? ReturnDigitCount7(val) : ReturnDigitCount6(val);

    internal static byte ReturnDigitCount5(ulong val) => 5;

    internal static byte ReturnDigitCount4(ulong val) => 4;

    internal static byte ReturnDigitCount3(ulong val) => 3;

    internal static byte CountDigitsFrom2(ulong val) => val > 9ul ? ReturnDigitCount2(val) : ReturnDigitCount1(val);

    internal static byte ReturnDigitCount21(ulong val) => 21;

    internal static byte ReturnDigitCount20B(ulong val) => 20;

    internal static byte ReturnDigitCount19B(ulong val) => 19;

    internal static byte ReturnDigitCount17(ulong val) => 17;

    internal static byte ReturnDigitCount16(ulong val) => 16;

    internal static byte ReturnDigitCount16B(ulong val) => 16;

    internal static byte ReturnDigitCount15B(ulong val) => 15;

    internal static byte ReturnDigitCount14B(ulong val) => 14;

    internal static byte ReturnDigitCount12(ulong val) => 12;

    internal static byte ReturnDigitCount11(ulong val) => 11;

    internal static byte ReturnDigitCount11B(ulong val) => 11;

    internal static byte ReturnDigitCount10B(ulong val) => 10;

    internal static byte ReturnDigitCount9B(ulong val) => 9;

    internal static byte ReturnDigitCount7(ulong val) => 7;

    internal static byte ReturnDigitCount6(ulong val) => 6;

    internal static byte ReturnDigitCount6B(ulong val) => 6;

    internal static byte ReturnDigitCount5B(ulong val) => 5;

    internal static byte ReturnDigitCount4B(ulong val) => 4;

    internal static byte ReturnDigitCount2(ulong val) => 2;

    internal static byte ReturnDigitCount1(ulong val) => 1;

    internal static byte ReturnDigitCount18B(ulong val) => 18;

    internal static byte ReturnDigitCount17B(ulong val) => 17;

    internal static byte ReturnDigitCount13B(ulong val) => 13;

    internal static byte ReturnDigitCount12B(ulong val) => 12;

    internal static byte ReturnDigitCount8B(ulong val) => 8;

    internal static byte ReturnDigitCount7B(ulong val) => 7;

    internal static byte ReturnDigitCount3B(ulong val) => 3;

    internal static byte ReturnDigitCount2B(ulong val) => 2;

    /// <summary>
    /// Returns _Where unchanged, so construction happens in memory the caller already holds; the
    /// matching delete overload does nothing because that memory is not released here.
    /// </summary>
    internal static void* PlacementNew(ulong size, void* _Where, ag.__clr_placement_new_t tag) => _Where;

    internal static void delete(void* block, void* where, ag.__clr_placement_new_t __that) { }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsWeakStringEmpty(SfWeakString* obj) => *(void**)obj == null;

    /// <summary>
    /// Runs jaa for the left side and jab for the right side independently, left first, so either,
    /// both or neither may apply.
    /// </summary>
    internal static void TrimWeakString(SfWeakString* obj, [MarshalAs(UnmanagedType.U1)] bool doTrimLeft, [MarshalAs(UnmanagedType.U1)] bool doTrimRight)
    {
        if (doTrimLeft)
        {
            jaa(obj);
        }

        if (doTrimRight)
        {
            jab(obj);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsReaderAtEnd(SfStringReader* obj) => jak(obj) != 0;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ReaderPeekEquals(SfStringReader* obj, sbyte ch) => ch == jal(obj);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ReadTrimmedToken(SfStringReader* rd, SfWeakString* outStr, [MarshalAs(UnmanagedType.U1)] bool trimLeft, [MarshalAs(UnmanagedType.U1)] bool trimRight)
    {
        // Tries jap first and falls back to jar only when jap returns false; if both fail, no
        // trimming is done and false is returned.
        if (!jap(rd, outStr, 10, false, false) && !jar(rd, outStr, false, false))
        {
            return false;
        }

        if (trimLeft)
        {
            jaa(outStr);
        }

        if (trimRight)
        {
            jab(outStr);
        }

        return true;
    }

    /// <summary>
    /// Frees the GC handle held in the proxy's first field, then deletes the 16-byte object only
    /// when bit 0 of A_0 is set. The same pointer is returned either way.
    /// </summary>
    internal static void* DisposeCallbackProxy(CallbackProxy* __this, uint A_0) { FreeGcHandle((HandleCell8*)__this); if ((A_0 & 1u) != 0u) delete(__this, 16ul); return __this; }

    /// <summary>
    /// Follows the same pattern for the lock: ReleaseLock runs first, then the 48-byte block is
    /// deleted when bit 0 of A_0 is set.
    /// </summary>
    internal static void* DisposeLock(SfLock* __this, uint A_0) { ReleaseLock(__this); if ((A_0 & 1u) != 0u) delete(__this, 48ul); return __this; }

    /// <summary>
    /// Frees only the handle and leaves the proxy's own memory in place.
    /// </summary>
    internal static void ReleaseCallbackProxy(CallbackProxy* self) => FreeGcHandle((HandleCell8*)self);

    [SecurityCritical]
    [DebuggerStepThrough]
    internal static void FreeGcHandle(HandleCell8* data)
    {
        var handle = (GCHandle)new IntPtr(*(void**)data);
        handle.Free();
        *(void**)data = null;
    }

    /// <summary>
    /// Allocates a normal, non-pinned GCHandle that keeps the delegate reachable while only its raw
    /// pointer is held, and stores that pointer in the cell's first field. Each call needs exactly
    /// one FreeGcHandle, otherwise the delegate stays alive.
    /// </summary>
    internal static HandleCell8* AllocGcHandle(HandleCell8* data, CallbackDelegate t)
    {
        var v = GCHandle.Alloc(t);
        *(void**)data = ((IntPtr)v).ToPointer();
        return data;
    }

    /// <summary>
    /// Unlocks only when a lock is recorded and then clears the slot, so a second call finds null
    /// and does nothing.
    /// </summary>
    internal static void ReleaseHandleSlot(GcHandleSlot* guard)
    {
        var l = *(SfLock**)guard;
        if (l != null)
        {
            UnlockForUpdate(l);
            *(SfLock**)guard = null;
        }
    }

    /// <summary>
    /// Records the lock before acquiring it. A null lock is stored as is with no locking, which
    /// makes the later release a no-op. The slot is returned so callers can use it directly.
    /// </summary>
    internal static GcHandleSlot* SetLockHandle(GcHandleSlot* slot, SfLock* lock_) {
        *(SfLock**)slot = lock_;
        if (lock_ != null)
        {
            LockForUpdate(lock_);
        }

        return slot;
    }

    /// <summary>
    /// Returns at once when both pointers are the same object, so idq never runs on the value idr
    /// would read from. Otherwise idq is applied to the target first and idr then copies from
    /// _Right, in that order.
    /// </summary>
    internal static GfValue* AssignGfValue(GfValue* _this, GfValue* _Right)
    {
        if (_this == _Right) {
            return _this;
        }

        idq(_this);
        idr(_this, _Right);
        return _this;
    }

    /// <summary>
    /// Behaves like ReleaseHandleSlot: it unlocks, then clears, so repeat calls do nothing.
    /// </summary>
    internal static void ReleaseHandleValue(GcHandleSlot* guard)
    {
        var l = *(SfLock**)guard;
        if (l != null)
        {
            UnlockForUpdate(l);
            *(SfLock**)guard = null;
        }
    }

    /// <summary>
    /// Behaves like SetLockHandle, storing first and locking only a non-null lock, but returns
    /// nothing.
    /// </summary>
    internal static void StoreLockHandle(GcHandleSlot* slot, SfLock* pLock) {
        *(SfLock**)slot = pLock;
        if (pLock != null)
        {
            LockForUpdate(pLock);
        }
    }

    internal static GfValue* ReturnGfValue(GfValue* _Val) => _Val;

    internal static void NoOpSbyteAllocator(SbyteAllocator* _Left, SbyteAllocator* _Right) { }

    internal static void* CastProxyToVoid(CallbackProxy* src) => src;

    internal static SbyteAllocator* ReturnSbytePointer(SbyteAllocator* _Arg) => _Arg;

    internal static void* PlacementNew(ulong size, void* _Where, ai.__clr_placement_new_t tag) => _Where;

    internal static void delete(void* block, void* where, ai.__clr_placement_new_t __that) { }

    /// <summary>
    /// _mkgmtime64 reads the tm fields as UTC and returns seconds since the Unix epoch, or -1 on
    /// failure.
    /// </summary>
    internal static long MakeGmtTime(tm* ptm) => _mkgmtime64(ptm);

    /// <summary>
    /// _gmtime64_s fills ptm from the seconds value and returns zero on success or an error code.
    /// </summary>
    internal static int GmtimeSafe(tm* ptm, long* time) => _gmtime64_s(ptm, time);

    internal static int MinInt32Value() => int.MinValue;

    internal static int MinInt32Sentinel() => int.MinValue;

    internal static long MinInt64Value() => long.MinValue;

    internal static long MinInt64Sentinel() => long.MinValue;

    /// <summary>
    /// SfTime is a single 64-bit seconds count in its first eight bytes; a failed conversion is
    /// stored as -1.
    /// </summary>
    internal static void SetTimeFromTm(SfTime* obj, tm* t) => *(long*)obj = _mkgmtime64(t);

    internal static void SetTimeFromTicks(SfTime* obj, long t) => *(long*)obj = t;

    internal static long GetTimeTicks(SfTime* obj) => *(long*)obj;

    internal static SfDate* InitDateFromParts(SfDate* obj, int year, int month, int day)
    {
        jcp(obj, year, month, day);
        return obj;
    }

    /// <summary>
    /// Stores a whole-day count since the epoch in the date's first four bytes, truncating by
    /// integer division, so 172800 gives day 2 and 172799 gives day 1. Any negative seconds value,
    /// including the -1 failure result and instants before the epoch, becomes -1.
    /// </summary>
    internal static void SetDateFromTm(SfDate* obj, tm* t)
    {
        int v;
        var time_sec_ = _mkgmtime64(t);
        if (time_sec_ >= 0L) v = (int)(time_sec_ / 86400L); else v = -1;
        *(int*)obj = v;
    }

    /// <summary>
    /// Applies the same day calculation to raw seconds: 90000 is day 1, and negative input gives
    /// -1.
    /// </summary>
    internal static void SetDateFromSeconds(SfDate* obj, long t)
    {
        int v;
        if (t >= 0L) v = (int)(t / 86400L); else v = -1;
        *(int*)obj = v;
    }

    /// <summary>
    /// Combines the stored day with a time of day. With day 2, h 1, m 30 and s 15, the result is
    /// 5400 + 15 + 172800 = 178215. A negative day returns -1. Hours, minutes and seconds are used
    /// as given, so 25 hours runs into the next day's seconds; the time part is computed in int
    /// before being added to the long day seconds.
    /// </summary>
    internal static long GetSecondsFromTime(SfDate* obj, int h, int m, int s)
    {
        var d = *(int*)obj;
        if (d < 0) return -1L;
        return (h * 60 + m) * 60 + s + d * 86400L;
    }

    /// <summary>
    /// Treats a zero result from jda as equality.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool WeakStringEquals(SfWeakString* l, SfWeakString* r) => jda(l, r) == 0;

    internal static GfValue* CastBuilderToGfValue(SfStringBuilder* obj) => (GfValue*)obj;

    /// <summary>
    /// Writes ESfTypeID.Empty into the first byte; every IsTypeId check reads the id back as that
    /// single byte.
    /// </summary>
    internal static SfTypeID* InitTypeIdNull(SfTypeID* _this)
    {
        *(byte*)_this = (byte)ESfTypeID.Empty;
        return _this;
    }

    internal static SfTypeID* InitTypeId(SfTypeID* _this, ESfTypeID id)
    {
        *(ESfTypeID*)_this = id;
        return _this;
    }

    /// <summary>
    /// Maps one character to a type id through GetTypeIdFromByte and stores the result.
    /// </summary>
    internal static void SetTypeIdFromChar(SfTypeID* _this, sbyte ch) => *(ESfTypeID*)_this = GetTypeIdFromByte(ch);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTypeId(SfTypeID* obj, ESfTypeID id) => *(byte*)obj == (byte)id;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTypeIdOne(SfTypeID* obj) => *(byte*)obj == (byte)ESfTypeID.Boolean;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTypeIdTwo(SfTypeID* obj) => *(byte*)obj == (byte)ESfTypeID.Int32;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTypeIdThree(SfTypeID* obj) => *(byte*)obj == (byte)ESfTypeID.Int64;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTypeIdFour(SfTypeID* obj) => *(byte*)obj == (byte)ESfTypeID.Double;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTypeIdFive(SfTypeID* obj) => *(byte*)obj == (byte)ESfTypeID.String;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTypeIdSix(SfTypeID* obj) => *(byte*)obj == (byte)ESfTypeID.Date;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTypeIdEight(SfTypeID* obj) => *(byte*)obj == (byte)ESfTypeID.Time;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTypeIdNine(SfTypeID* obj) => *(byte*)obj == (byte)ESfTypeID.DateTime;

    /// <summary>
    /// Accepts stored kinds 1 through 14 inclusive; 0 and anything above 14 give false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsTypeIdInRange(SfTypeID* obj)
    {
        bool v;
        var kind = *(byte*)obj;
        if (1 <= kind && kind <= 14) v = true; else v = false;
        return v;
    }

    internal static ESfTypeID ReturnTypeId1() => ESfTypeID.Boolean;

    internal static ESfTypeID ReturnTypeId2() => ESfTypeID.Int32;

    internal static ESfTypeID ReturnTypeId3() => ESfTypeID.Int64;

    internal static ESfTypeID ReturnTypeId4() => ESfTypeID.Double;

    internal static ESfTypeID ReturnTypeId5() => ESfTypeID.String;

    internal static ESfTypeID ReturnTypeId6() => ESfTypeID.Date;

    internal static ESfTypeID ReturnTypeId8() => ESfTypeID.Time;

    internal static ESfTypeID ReturnTypeId9() => ESfTypeID.DateTime;

    /// <summary>
    /// A null source goes to htd rather than being passed to htc.
    /// </summary>
    internal static void AssignVariant(SfVariant* obj, SfVariant* pOther) {
        if (pOther == null)
        {
            htd(obj);
        }
        else
        {
            htc(obj, pOther);
        }
    }

    /// <summary>
    /// The payload sits at offset zero, and these readers reinterpret those bytes as the requested
    /// type without consulting any type id, so the caller must already know the kind.
    /// </summary>
    internal static int ReadVariantInt(SfVariant* obj) => *(int*)obj;

    internal static long ReadVariantLong(SfVariant* obj) => *(long*)obj;

    internal static double ReadVariantDouble(SfVariant* obj) => *(double*)obj;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ReadVariantBool(SfVariant* obj) => *(byte*)obj != 0;

    /// <summary>
    /// Copies four bytes, the size of the day count SfDate holds, into d and returns d.
    /// </summary>
    internal static SfDate* ReadVariantDate(SfVariant* obj, SfDate* d)
    {
        *(int*)(d) = *(int*)obj;
        return d;
    }

    /// <summary>
    /// Copies eight bytes, matching SfTime's seconds count.
    /// </summary>
    internal static SfTime* ReadVariantTime(SfVariant* obj, SfTime* d)
    {
        *(long*)(d) = *(long*)obj;
        return d;
    }

    /// <summary>
    /// These return pointers to offset zero of the variant, so writes through them change the
    /// payload in place.
    /// </summary>
    internal static int* VariantAsIntPointer(SfVariant* obj) => (int*)obj;

    internal static long* VariantAsLongPointer(SfVariant* obj) => (long*)obj;

    internal static double* VariantAsDoublePointer(SfVariant* obj) => (double*)obj;

    internal static bool* VariantAsBoolPointer(SfVariant* obj) => (bool*)obj;

    internal static SfDate* VariantAsDatePointer(SfVariant* obj) => (SfDate*)obj;

    internal static SfTime* VariantAsTimePointer(SfVariant* obj) => (SfTime*)obj;

    internal static int* CastVariantToIntPointer(SfVariant* obj) => (int*)obj;

    internal static long* CastVariantToLongPointer(SfVariant* obj) => (long*)obj;

    internal static double* CastVariantToDoublePointer(SfVariant* obj) => (double*)obj;

    internal static bool* CastVariantToBoolPointer(SfVariant* obj) => (bool*)obj;

    internal static SfDate* CastVariantToDatePointer(SfVariant* obj) => (SfDate*)obj;

    internal static SfTime* CastVariantToTimePointer(SfVariant* obj) => (SfTime*)obj;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsRawNodeNotFlagged(RtdObject.RawNode* obj) => !jfi(obj);

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsRawNodeNotMarked(RtdObject.RawNode* obj) => !jfm(obj);

    internal static GfValue* CastWriterToGfValue(RtdObject.Writer* o) => (GfValue*)o;

    internal static RtdObject.Writer* WriteGfValue(RtdObject.Writer* o, GfValue* val) => jfz(o, val);

    internal static RtdObject.Writer* WriteChars2(RtdObject.Writer* o, char* val) => WriteChars(o, val);

    /// <summary>
    /// Writes a boolean as the single character '0' or '1' through WriteByte and returns the writer
    /// for chaining.
    /// </summary>
    internal static RtdObject.Writer* WriteBool(RtdObject.Writer* o, [MarshalAs(UnmanagedType.U1)] bool val) {
        sbyte v;
        if (!val)
        {
            v = (sbyte)'0';
        }
        else
        {
            v = (sbyte)'1';
        }

        var chr_ = v;
        return WriteByte(o, chr_);
    }

    /// <summary>
    /// Writes through WriteFlag with false.
    /// </summary>
    internal static RtdObject.Writer* WriteEmpty(RtdObject.Writer* o) => WriteFlag(o, false);

    /// <summary>
    /// Closes the facet, then frees its 24-byte block when bit 0 of A_0 is set; the client form
    /// does the same with DisconnectClientFacet and 16 bytes.
    /// </summary>
    internal static void* DisposeServerFacet(RtdServerFacet* __this, uint A_0) { CloseServerFacet(__this); if ((A_0 & 1u) != 0u) delete(__this, 24ul); return __this; }

    internal static void* DisposeClientFacet(RtdClientFacet* __this, uint A_0) { DisconnectClientFacet(__this); if ((A_0 & 1u) != 0u) delete(__this, 16ul); return __this; }

    /// <summary>
    /// The vector's first field points at contiguous 48-byte nodes, so position 3 lies at byte
    /// offset 144. _Pos is not compared with any size and must already be in range.
    /// </summary>
    internal static RtdObject.RawNode* GetRawNodeAt(RawNodeVector* vector, ulong _Pos) => (RtdObject.RawNode*)(*(byte**)vector + _Pos * 48ul);

    internal static void PushRawNode(RawNodeVector* vector, RtdObject.RawNode* _Val) => jic(vector, _Val);

    internal static void ClearRawNodes(RawNodeVector* vector) => jgz(vector);

    internal static RawNodeAllocator* CastRawNodeVectorToAllocator(RawNodeVector* vector) => (RawNodeAllocator*)vector;

    internal static RawNodeAllocator* CastBaseToAllocator(RawNodeAllocatorBase* allocatorBase) => (RawNodeAllocator*)allocatorBase;

    internal static void NoOpGgPointer(GgPointer* target, GgPointer* _Right) { }

    internal static void NoOpNqPointer(NqPointer* pointer) { }

    /// <summary>
    /// Hands the buffer to jij as a plain sbyte array with a length of 20; the long form passes 30
    /// to jik.
    /// </summary>
    internal static sbyte* WriteIntToBuffer(a.IntBuffer* buff, int val) => jij((sbyte*)buff, 20ul, val);

    internal static sbyte* WriteLongToBuffer(a.LongBuffer* buff, long val) => jik((sbyte*)buff, 30ul, val);

    internal static void DeallocateRawNodes(RtdObject.RawNode* _First, RtdObject.RawNode* _Last, RawNodeAllocator* _Al)
    {
    }

    internal static CharAllocator* ReturnCharAllocator(CharAllocator* _Arg) => _Arg;

    internal static NqPointer* ReturnNqPointerValue(NqPointer* _Val) => _Val;

    internal static void CopyCharPointer(char** target, char** _Source) => *target = *_Source;

    internal static RawNodeAllocator* ReturnRawNodeAllocator(RawNodeAllocator* allocator) => allocator;

    internal static RtdObject.RawNode* ReturnRawNodePointer(RtdObject.RawNode* _Arg) => _Arg;

    internal static char** ReturnCharPointerRef(char** _Arg) => _Arg;

    /// <summary>
    /// 384307168202282325 is the largest count whose product with the 48-byte node size fits in a
    /// ulong, since 384307168202282325 * 48 = 18446744073709551600. Larger counts reach hmp before
    /// multiplying.
    /// </summary>
    internal static ulong CalcRawNodeBytes(ulong _Count)
    {
        if (_Count > 384307168202282325ul) hmp();
        return _Count * 48ul;
    }

    internal static void NoOpRawNodeRange(RawNodeVector* vector, RtdObject.RawNode* first, RtdObject.RawNode* last) { }

    /// <summary>
    /// Reports that same limit, so size checks and allocation agree.
    /// </summary>
    internal static ulong GetMaxRawNodeCount(RawNodeVector* vector) => 384307168202282325ul;

    internal static RawNodeAllocator* CastVectorToAllocatorAlias(RawNodeVector* vector) => (RawNodeAllocator*)vector;

    internal static ulong GetMaxRawNodeCountFromAllocator(RawNodeAllocator* allocator) => 384307168202282325ul;

    internal static RawNodeAllocator* CastBaseToAllocatorAlias(RawNodeAllocatorBase* allocatorBase) => (RawNodeAllocator*)allocatorBase;

    /// <summary>
    /// Counts the characters needed to print an int: its digits, one for a minus sign when
    /// negative, plus one more. For -123 that is 3 + 1 + 1 = 5, and for 0 it is 1 + 0 + 1 = 2.
    /// </summary>
    internal static ulong CountIntChars(int val) => (ulong)((int)CountIntDigits(val) + (val < 0 ? 1 : 0) + 1);

    internal static int NegateInt(int val) => -val;

    /// <summary>
    /// Applies the same formula to long, with digits counted by CountLongDigits.
    /// </summary>
    internal static ulong CountLongChars(long val) => (ulong)((int)CountLongDigits(val) + (val < 0L ? 1 : 0) + 1);

    internal static long NegateLong(long val) => -val;

    internal static ESfTypeID ReturnTypeId5B() => ESfTypeID.String;

    internal static ESfTypeID ReturnTypeId6B() => ESfTypeID.Date;

    internal static ESfTypeID ReturnTypeId1B() => ESfTypeID.Boolean;

    internal static ESfTypeID ReturnTypeId2B() => ESfTypeID.Int32;

    internal static ESfTypeID ReturnTypeId3B() => ESfTypeID.Int64;

    internal static ESfTypeID ReturnTypeId4B() => ESfTypeID.Double;

    internal static ESfTypeID ReturnTypeId8B() => ESfTypeID.Time;

    internal static ESfTypeID ReturnTypeId9B() => ESfTypeID.DateTime;

    internal static ESfTypeID ReturnTypeId0() => ESfTypeID.Empty;

    internal static RtdObject.RawNode* ReturnRawNodeValue(RtdObject.RawNode* _Arg) => _Arg;

    internal static void AssignRawNode(RawNodeAllocator* allocator, RtdObject.RawNode* _Ptr, RtdObject.RawNode* source) => hxm(_Ptr, source);

    internal static RtdObject.RawNode* AllocRawNodesFromCount(RawNodeAllocator* _Al, ulong* _Count) => AllocRawNodes(_Al, *_Count);

    internal static RtdObject.RawNode* DereferenceRawNodeIt(RtdObject.RawNode** _It) => *_It;

    internal static RtdObject.RawNode* DereferenceRawNodeIterator(RtdObject.RawNode** _It) => *_It;

    internal static void NoOpAhuPointer(AhuPointer* pointer) { }

    internal static RtdObject.RawNode* AllocRawNodes(RawNodeAllocator* allocator, ulong count)
    {
        if (count > 384307168202282325ul) hmp();
        ulong size = count * 48ul;
        void* block;
        if (size == 0ul) block = null; else if (size >= 4096ul) block = iuu(size); else block = @new(size);
        return (RtdObject.RawNode*)block;
    }

    /// <summary>
    /// Takes the magnitude by two's-complement negation, then splits at 99999. int.MinValue negates
    /// to itself, but the uint cast reads it as 2147483648, so it still counts ten digits.
    /// </summary>
    internal static byte CountIntDigits(int val)
    {
        var value = val < 0 ? ~val + 1 : val;
        return (uint)value > 99999u ? DigitCountUInt32((uint)value) : DigitCountUInt32Small((uint)value);
    }

    /// <summary>
    /// Takes the magnitude the same way for long: long.MinValue reads as 9223372036854775808 after
    /// the cast and reports 19 digits through CountDigitsUInt64.
    /// </summary>
    internal static byte CountLongDigits(long val)
    {
        var value = val < 0L ? ~val + 1L : val;
        return CountDigitsUInt64((ulong)value);
    }

    internal static ESfTypeID ReturnTypeId0B() => ESfTypeID.Empty;

    internal static RtdObject.RawNode** ReturnRawNodeRef(RtdObject.RawNode** _Arg) => _Arg;

    internal static RtdObject.RawNode* ReturnRawNodePointerCopy(RtdObject.RawNode* _Arg) => _Arg;

    /// <summary>
    /// Returns the magnitude as unsigned; int.MinValue yields 2147483648 instead of overflowing.
    /// </summary>
    internal static uint AbsoluteUint(int val) => (uint)(val < 0 ? ~val + 1 : val);

    internal static byte CountUintDigits(uint val) => val > 99999u ? DigitCountUInt32(val) : DigitCountUInt32Small(val);

    internal static byte CountIntDigitsLarge(int val) => val > 99999 ? DigitCountInt32(val) : DigitCountInt32Small(val);

    /// <summary>
    /// Returns the 64-bit magnitude; long.MinValue yields 9223372036854775808.
    /// </summary>
    internal static ulong AbsoluteUlong(long val) => (ulong)(val < 0L ? ~val + 1L : val);

    /// <summary>
    /// Dispatches signed values using the same split points as CountDigitsUInt64: 9999999999 and
    /// 999999999999999 for the large branches, 99999 for the smaller ones.
    /// </summary>
    internal static byte CountLongDigitsDispatch(long val) => val > 9999999999L ? val > 999999999999999L ? DigitCountInt64Tail(val) :
        DigitCountInt64Mid(val) : val > 99999L ? DigitCountInt64SmallTail(val) : DigitCountInt64Low(val);

    internal static RtdObject.RawNode* ReturnRawNodeCopy(RtdObject.RawNode* _Arg) => _Arg;
}
