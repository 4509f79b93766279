/*
 * Small pointer-based helpers that construct, copy, reset and query plain native structs: time and
 * date stamps, memory views, reference-counted block proxies, weak strings, events, stopwatches,
 * timers and function records, plus thin wrappers over C runtime time and memory calls. Most take
 * the target struct as the first pointer c, write its fields directly, and return c so a caller
 * can chain the result like a constructor. Several records mark an unset state with a sentinel: -1
 * for SfTime, SfDate and the timer handle, and 0 for event handles and function pointers. Timers
 * and threads keep an instance and function pair in the SfFunctionBase layout and pass it to cly
 * when they fire. Reference-counted proxies call cja on the incoming block before calling cjb on
 * the outgoing one.
 */
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Placement form of new: nothing is allocated, and the caller's storage _Where is returned
    /// unchanged, so size and tag are ignored.
    /// </summary>
    internal static unsafe void* @new(uint size, void* _Where, ao.__clr_placement_new_t tag)
    {
        return _Where;
    }

    /// <summary>
    /// Placement delete matching the form above; it frees nothing, because the storage belongs to
    /// whoever supplied it to placement new.
    /// </summary>
    internal static unsafe void delete(void* ptr, void* where, ao.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Forwards to the C runtime _time64, which returns seconds since 1970 UTC and also writes them
    /// to _Time when that pointer is non-null.
    /// </summary>
    internal static unsafe long cfz(long* _Time)
    {
        return _time64(_Time);
    }

    /// <summary>
    /// Forwards to _gmtime64_s, which fills _Tm with the UTC breakdown of *_Time and returns 0 on
    /// success or an error code otherwise.
    /// </summary>
    internal static unsafe int cga(tm* _Tm, long* _Time)
    {
        return _gmtime64_s(_Tm, _Time);
    }

    /// <summary>
    /// Two-argument placement new; like the tagged form, it only hands back _Where.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where)
        {
            return _Where;
        }

    /// <summary>
    /// Fixed limit constants: the next two return int.MinValue, the two after them long.MinValue,
    /// and the last two an unsigned 0.
    /// </summary>
    internal static int cgb()
        {
            return int.MinValue;
        }

    internal static int cgc()
        {
            return int.MinValue;
        }

    internal static long cgd()
        {
            return long.MinValue;
        }

    internal static long cge()
        {
            return long.MinValue;
        }

    internal static uint cgf()
        {
            return 0;
        }

    internal static uint cgg()
        {
            return 0;
        }

    /// <summary>
    /// Releases the exception reference held in c through the runtime helper, without freeing the
    /// struct itself.
    /// </summary>
    internal static unsafe void cgr(std.exception_ptr* c)
        {
            __ExceptionPtrDestroy((void*)c);
        }

    /// <summary>
    /// Both data words are nulled before __ExceptionPtrCopy runs, so the copy starts from an empty
    /// exception pointer and not from leftover memory in c.
    /// </summary>
    internal static unsafe std.exception_ptr* cgs(std.exception_ptr* c, std.exception_ptr* _Rhs)
        {
            c->_Data1 = null;
            c->_Data2 = null;
            __ExceptionPtrCopy((void*)c, (void*)_Rhs);
            return c;
        }

    /// <summary>
    /// Allocates _Bytes through the one-argument operator new, not through malloc, so the block
    /// must be released with the matching delete.
    /// </summary>
    internal static unsafe void* cgy(uint _Bytes)
        {
            return @new(_Bytes);
        }

    /// <summary>
    /// The container and iterator base hooks that follow do nothing and hold no state, and che
    /// always reports no owning container.
    /// </summary>
    internal static unsafe void cha(std._Container_base0* c)
        {
        }

    internal static unsafe void chb(std._Container_base0* c, std._Container_base0* other)
        {
        }

    internal static unsafe void chc(std._Container_base0* c, std._Fake_allocator* allocator)
        {
        }

    internal static unsafe void chd(std._Iterator_base0* c, void* container)
        {
        }

    internal static unsafe std._Container_base0* che(std._Iterator_base0* c)
        {
            return null;
        }

    /// <summary>
    /// Copies only the container link from _Right; the _Unwrapped word is reset to 0 and not taken
    /// from the source.
    /// </summary>
    internal static unsafe std._Iterator_base12* chf(std._Iterator_base12* c, std._Iterator_base12* _Right)
        {
            c->_Unwrapped = 0L;
            c->_Getcont = _Right->_Getcont;
            return c;
        }

    /// <summary>
    /// Assignment form of the iterator copy: unlike chf, it leaves _Unwrapped untouched.
    /// </summary>
    internal static unsafe std._Iterator_base12* chg(std._Iterator_base12* c, std._Iterator_base12* _Right)
        {
            c->_Getcont = _Right->_Getcont;
            return c;
        }

    /// <summary>
    /// The fake proxy and the gx copy keep no data, so they just return c.
    /// </summary>
    internal static unsafe std._Fake_proxy_ptr_impl* chh(std._Fake_proxy_ptr_impl* c, std._Fake_allocator* allocator, std._Container_base0* container)
        {
            return c;
        }

    internal static unsafe void chi(std._Fake_proxy_ptr_impl* c)
        {
        }

    internal static unsafe std.gx* chk(std.gx* c, std.gx* other)
        {
            return c;
        }

    /// <summary>
    /// f0 is cleared before cil copies from other, so cil never sees the uninitialised contents of
    /// c.
    /// </summary>
    internal static unsafe SfBufferRC* cij(SfBufferRC* c, SfBufferRC* other)
        {
            c->f0 = null;
            cil(c, other);
            return c;
        }

    /// <summary>
    /// Two reference-counted buffers are equal only when they share the same f0 pointer; their
    /// contents are never compared.
    /// </summary>
    internal static unsafe bool cim(SfBufferRC* c, SfBufferRC* other)
        {
            return c->f0 == other->f0;
        }

    /// <summary>
    /// Copies the borrowed pointer and length only, so both weak buffers then view the same memory,
    /// and neither owns it.
    /// </summary>
    internal static unsafe SfBufferWeak* cin(SfBufferWeak* c, SfBufferWeak* other)
        {
            c->f0 = other->f0;
            c->_length = other->_length;
            return c;
        }

    /// <summary>
    /// Assignment that copies like cin and always reports true.
    /// </summary>
    internal static unsafe bool cio(SfBufferWeak* c, SfBufferWeak* other)
        {
            c->f0 = other->f0;
            c->_length = other->_length;
            return true;
        }

    internal static unsafe void cip(void* ptr)
        {
            free(ptr);
        }

    /// <summary>
    /// Shallow copy of a view: both views then refer to the same buffer address and length.
    /// </summary>
    internal static unsafe SF.MemBlock.TViewBase* ciq(SF.MemBlock.TViewBase* c, SF.MemBlock.TViewBase* other)
        {
            c->_buff = other->_buff;
            c->_length = other->_length;
            return c;
        }

    internal static unsafe void cir(SF.MemBlock.TViewBase* c, SF.MemBlock.TViewBase* other)
        {
            c->_buff = other->_buff;
            c->_length = other->_length;
        }

    /// <summary>
    /// Sets a view to the empty state, buffer 0 and length 0, which is what civ tests for.
    /// </summary>
    internal static unsafe SF.MemBlock.TView* cis(SF.MemBlock.TView* c)
        {
            c->_buff = 0;
            c->_length = 0;
            return c;
        }

    internal static unsafe void cit(SF.MemBlock.TView* c)
        {
            c->_buff = 0;
            c->_length = 0;
        }

    /// <summary>
    /// Empty is judged by length alone, so a view with a buffer address but length 0 still counts
    /// as empty.
    /// </summary>
    internal static unsafe bool civ(SF.MemBlock.TView* c)
        {
            return c->_length == 0;
        }

    internal static unsafe uint ciw(SF.MemBlock.TView* c)
        {
            return (uint)(c->_length);
        }

    internal static unsafe void* cix(SF.MemBlock.TView* c)
        {
            return (void*)(c->_buff);
        }

    internal static unsafe void ciz(void* ptr)
        {
            free(ptr);
        }

    /// <summary>
    /// The refcounted block has an 8-byte header, so its payload starts 8 bytes after c; for
    /// example a block at 0x1000 yields 0x1008, and a null block yields null.
    /// </summary>
    internal static unsafe bool cjc(SF.MemBlock.TRefCountedBlock* c)
        {
            return c == null;
        }

    internal static unsafe void* cjd(SF.MemBlock.TRefCountedBlock* c)
        {
            return (void*)(c == null ? null : (byte*)c + 8);
        }

    internal static unsafe void* hic(SF.MemBlock.TRefCountedBlock* c)
        {
            return (void*)(c == null ? null : (byte*)c + 8);
        }

    /// <summary>
    /// cja runs on the incoming block before cjb runs on the held one; when blk is the block
    /// already held, cja reaches it first, and only then is the pointer replaced.
    /// </summary>
    internal static unsafe void cje(SF.MemBlock.TRefCountedProxy* c, SF.MemBlock.TRefCountedBlock* blk)
        {
            cja(blk);
            cjb(c->_blk);
            c->_blk = blk;
        }

    /// <summary>
    /// Default form: the proxy holds no block.
    /// </summary>
    internal static unsafe SF.MemBlock.TRefCountedProxy* cjf(SF.MemBlock.TRefCountedProxy* c)
        {
            c->_blk = null;
            return c;
        }

    /// <summary>
    /// Copy form: _blk is nulled first, so the cjb call in the shared assignment sequence gets null
    /// and not leftover memory.
    /// </summary>
    internal static unsafe SF.MemBlock.TRefCountedProxy* cjf(SF.MemBlock.TRefCountedProxy* c, SF.MemBlock.TRefCountedProxy* other)
        {
            c->_blk = null;
            SF.MemBlock.TRefCountedBlock* blk = other->_blk;
            cja(blk);
            cjb(c->_blk);
            c->_blk = blk;
            return c;
        }

    /// <summary>
    /// Drops the held block: cja is called with null, cjb with the current block, and the proxy is
    /// left holding null; cjh does exactly the same.
    /// </summary>
    internal static unsafe void cjg(SF.MemBlock.TRefCountedProxy* c)
        {
            cja(null);
            cjb(c->_blk);
            c->_blk = null;
        }

    internal static unsafe void cjh(SF.MemBlock.TRefCountedProxy* c)
        {
            cja(null);
            cjb(c->_blk);
            c->_blk = null;
        }

    /// <summary>
    /// Assignment from another proxy with the same cja-then-cjb order as cje.
    /// </summary>
    internal static unsafe void cji(SF.MemBlock.TRefCountedProxy* c, SF.MemBlock.TRefCountedProxy* other)
        {
            SF.MemBlock.TRefCountedBlock* blk = other->_blk;
            cja(blk);
            cjb(c->_blk);
            c->_blk = blk;
        }

    /// <summary>
    /// Puts the writer in its empty state: no target, no allocator, capacity 0 and not owning a
    /// buffer.
    /// </summary>
    internal static unsafe void cjl(SF.MemBlock.TWriter* c)
        {
            c->_target = null;
            c->_allocator = 0;
            c->_capacity = 0U;
            c->_ownsBuf = 0;
        }

    /// <summary>
    /// Copy form of the writer that ignores other and builds an empty writer, so writer state is
    /// never shared between copies.
    /// </summary>
    internal static unsafe SF.MemBlock.TWriter* cjm(SF.MemBlock.TWriter* c, SF.MemBlock.TWriter* other)
        {
            c->_target = null;
            c->_allocator = 0;
            c->_capacity = 0U;
            c->_ownsBuf = 0;
            return c;
        }

    internal static unsafe SfPriceStep* cjn(SfPriceStep* c, SfPriceStep* other)
        {
            c->_decExp = other->_decExp;
            c->_binExp = other->_binExp;
            return c;
        }

    internal static unsafe void cjo(SfPriceStep* c, sbyte decExp, sbyte binExp)
        {
            c->_decExp = decExp;
            c->_binExp = binExp;
        }

    internal static unsafe void cjo(SfPriceStep* c, SfPriceStep* other)
        {
            sbyte binExp = other->_binExp;
            c->_decExp = other->_decExp;
            c->_binExp = binExp;
        }

    /// <summary>
    /// A negative count of seconds means unset, so the default SfTime uses -1 and cjq reports it as
    /// invalid.
    /// </summary>
    internal static unsafe SfTime* cjp(SfTime* c)
        {
            c->_secondsSince1970Utc = -1L;
            return c;
        }

    internal static unsafe SfTime* cjp(SfTime* c, SfTime* other)
        {
            c->_secondsSince1970Utc = other->_secondsSince1970Utc;
            return c;
        }

    internal static unsafe SfTime* cjp(SfTime* c, long t)
        {
            c->_secondsSince1970Utc = t;
            return c;
        }

    /// <summary>
    /// Valid means zero or more seconds since 1970 UTC; the epoch itself, 0, counts as valid.
    /// </summary>
    internal static unsafe bool cjq(SfTime* c)
        {
            return c->_secondsSince1970Utc >= 0L;
        }

    internal static unsafe void cjr(SfTime* c)
        {
            c->_secondsSince1970Utc = -1L;
        }

    internal static unsafe void cju(SfTime* c, long t)
        {
            c->_secondsSince1970Utc = t;
        }

    internal static unsafe long cjv(SfTime* c)
        {
            return c->_secondsSince1970Utc;
        }

    internal static unsafe void cjw(SfTime* c, long totalSeconds)
        {
            c->_secondsSince1970Utc = totalSeconds;
        }

    internal static unsafe long cjx(SfTime* c)
        {
            return c->_secondsSince1970Utc;
        }

    internal static unsafe SfTime* cjy(SfTime* c, SfTime* other)
        {
            c->_secondsSince1970Utc = other->_secondsSince1970Utc;
            return c;
        }

    /// <summary>
    /// Stamps the record with the current time from _time64(null); cka does the same and returns c.
    /// </summary>
    internal static unsafe void cjz(SfTime* c)
        {
            c->_secondsSince1970Utc = _time64(null);
        }

    internal static unsafe SfTime* cka(SfTime* c)
        {
            c->_secondsSince1970Utc = _time64(null);
            return c;
        }

    internal static unsafe SfDate* ckb(SfDate* c)
        {
            c->_daysSince1970Utc = -1;
            return c;
        }

    internal static unsafe SfDate* ckb(SfDate* c, SfDate* other)
        {
            c->_daysSince1970Utc = other->_daysSince1970Utc;
            return c;
        }

    /// <summary>
    /// Whole days are taken from the seconds by integer division, and a negative t becomes the
    /// unset -1; for example t = 90000 gives 1, and t = 86399 gives 0.
    /// </summary>
    internal static unsafe SfDate* ckb(SfDate* c, long t)
        {
            c->_daysSince1970Utc = (t < 0L ? -1 : (int)(t / 86400L));
            return c;
        }

    /// <summary>
    /// Day 0, which is 1970-01-01, is valid; only negative counts are unset.
    /// </summary>
    internal static unsafe bool ckc(SfDate* c)
        {
            return c->_daysSince1970Utc >= 0;
        }

    internal static unsafe void ckd(SfDate* c)
        {
            c->_daysSince1970Utc = -1;
        }

    internal static unsafe void ckg(SfDate* c, long t)
        {
            c->_daysSince1970Utc = (t < 0L ? -1 : (int)(t / 86400L));
        }

    /// <summary>
    /// Builds seconds since 1970 from the stored day plus a time of day; for example day 2 at
    /// 1:30:00 gives (60+30)*60 + 172800 = 178200. An unset date gives -1, and h, m and s are not
    /// range-checked.
    /// </summary>
    internal static unsafe long ckh(SfDate* c, int h, int m, int s)
        {
            int daysSince1970Utc = c->_daysSince1970Utc;
            return daysSince1970Utc < 0 ? -1L : ((h * 60 + m) * 60 + s + daysSince1970Utc * 86400L);
        }

    internal static unsafe int cki(SfDate* c)
        {
            return c->_daysSince1970Utc;
        }

    /// <summary>
    /// Any negative day count collapses to the single sentinel -1, so ckc sees one unset value and
    /// not several.
    /// </summary>
    internal static unsafe void ckj(SfDate* c, int days)
        {
            c->_daysSince1970Utc = unchecked((int)(days < 0 ? -1 : days));
        }

    /// <summary>
    /// Copy that normalises a negative source day to -1, like ckj.
    /// </summary>
    internal static unsafe SfDate* ckk(SfDate* c, SfDate* other)
        {
            c->_daysSince1970Utc = unchecked((int)(other->_daysSince1970Utc < 0 ? -1 : other->_daysSince1970Utc));
            return c;
        }

    /// <summary>
    /// Today's day number from the current _time64 value, truncated to whole UTC days.
    /// </summary>
    internal static unsafe SfDate* ckl(SfDate* c)
        {
            long t = _time64(null);
            c->_daysSince1970Utc = t < 0L ? -1 : (int)(t / 86400L);
            return c;
        }

    /// <summary>
    /// The time-zone offset and the time-of-day copies below copy their single stored minute count.
    /// </summary>
    internal static unsafe SfTZO* ckm(SfTZO* c, SfTZO* other)
        {
            c->_minutesWestOfUtc = other->_minutesWestOfUtc;
            return c;
        }

    internal static unsafe SfTimeOfDay* ckn(SfTimeOfDay* c, SfTimeOfDay* other)
        {
            c->_minutesSinceMidnight = other->_minutesSinceMidnight;
            return c;
        }

    internal static unsafe void cko(SfTimeOfDay* c, SfTimeOfDay* other)
        {
            c->_minutesSinceMidnight = other->_minutesSinceMidnight;
        }

    internal static unsafe SfTimeRange* ckp(SfTimeRange* c, SfTimeRange* other)
        {
            c->f0 = other->f0;
            c->f1 = other->f1;
            return c;
        }

    internal static unsafe void ckq(SfTimeRange* c, SfTimeRange* other)
        {
            c->f0 = other->f0;
            c->f1 = other->f1;
        }

    /// <summary>
    /// Copy of a date range: the begin day is normalised to -1 when negative, while the end day is
    /// copied exactly as stored.
    /// </summary>
    internal static unsafe SfDateRange* ckr(SfDateRange* c, SfDateRange* other)
        {
            c->_beginDaysSince1970Utc = -1;
            int daysSince1970Utc = other->_beginDaysSince1970Utc;
            c->_beginDaysSince1970Utc = unchecked((int)(daysSince1970Utc < 0 ? -1 : daysSince1970Utc));
            c->_endDaysSince1970Utc = other->_endDaysSince1970Utc;
            return c;
        }

    internal static unsafe void cks(SfDateRange* c, SfDateRange* other)
        {
            int daysSince1970Utc = other->_beginDaysSince1970Utc;
            c->_beginDaysSince1970Utc = unchecked((int)(daysSince1970Utc < 0 ? -1 : daysSince1970Utc));
            c->_endDaysSince1970Utc = other->_endDaysSince1970Utc;
        }

    /// <summary>
    /// Copies the start minute, the stop minute and the week-day mask together, so the copy keeps
    /// the same schedule.
    /// </summary>
    internal static unsafe SfTimeOfDayRange* ckt(SfTimeOfDayRange* c, SfTimeOfDayRange* other)
        {
            c->_startMinSinceMidnight = other->_startMinSinceMidnight;
            c->_stopMinSinceMidnight = other->_stopMinSinceMidnight;
            c->_weekDaysBmp = other->_weekDaysBmp;
            return c;
        }

    internal static unsafe SfTimeFilter* clb(SfTimeFilterSet* c)
        {
            SfTimeFilterSet* ptr = (SfTimeFilterSet*)@new(20U);
            bool flag = false;
            SfTimeFilterSet* result;
            try
            {
                if (ptr != null)
                {
                    result = cla(ptr, c);
                    flag = true;
                }
                else
                {
                    result = null;
                    flag = true;
                }
            }
            finally
            {
                if (!flag)
                {
                    delete((void*)ptr, 20U);
                }
            }

            return (SfTimeFilter*)result;
        }

    internal static unsafe void clh(std.hh* c)
        {
            dwu((std.mn*)c);
        }

    /// <summary>
    /// Bounded strlen: for "abc" with maxLen 5 it returns 3. With no terminator in the first maxLen
    /// bytes, it reads the byte at index maxLen and returns maxLen if that byte is 0, otherwise
    /// maxLen + 1 to show the limit was passed, as for "abcd" with maxLen 3, which gives 4.
    /// </summary>
    internal static unsafe uint strlenMAX(sbyte* s, uint maxLen)
        {
            uint num = maxLen;
            while (num > 0U)
            {
                sbyte b = *s;
                s++;
                if (b == 0)
                {
                    return maxLen - num;
                }

                num -= 1U;
            }

            // Reached only when the loop used all maxLen bytes, so s now points at index maxLen.
            return (*s == 0) ? maxLen : (maxLen + 1U);
        }

    /// <summary>
    /// Same bounded count as strlenMAX over 16-bit units: each s++ moves one char, which is two
    /// bytes, and the result is in characters, not bytes.
    /// </summary>
    internal static unsafe uint wcslenMAX(char* s, uint maxLen)
        {
            uint num = maxLen;
            while (num > 0U)
            {
                ushort num2 = *(ushort*)s;
                s++;
                if (num2 == 0)
                {
                    return maxLen - num;
                }

                num -= 1U;
            }

            return (*s == 0) ? maxLen : (maxLen + 1U);
        }

    /// <summary>
    /// Maps 0 to 9 onto ASCII '0' to '9' by adding 48, and 10 to 15 onto 'A' to 'F' by adding 55,
    /// so 10 gives 65, which is 'A'; any larger value gives 63, which is '?'.
    /// </summary>
    internal static sbyte nibbleToHexDigit(byte value)
        {
            if (value < 10)
            {
                return (sbyte)(value + 48);
            }

            if (value < 16)
            {
                return (sbyte)(value + 55);
            }

            return 63;
        }

    /// <summary>
    /// Mutex copying transfers nothing, so the target keeps its own state and c is returned.
    /// </summary>
    internal static unsafe SfMutex* cli(SfMutex* c, SfMutex* other)
        {
            return c;
        }

    /// <summary>
    /// Reinterprets the named mutex pointer as the std.gv type, without any offset.
    /// </summary>
    internal static unsafe std.gv* cll(SfNamedMutex* c)
        {
            return (std.gv*)c;
        }

    internal static unsafe SfEventHandle* clm(SfEventHandle* c)
        {
            c->_evHandle = 0;
            return c;
        }

    internal static unsafe SfEventHandle* clm(SfEventHandle* c, SfEventHandle* other)
        {
            c->_evHandle = other->_evHandle;
            return c;
        }

    /// <summary>
    /// A handle of 0 means no event is attached.
    /// </summary>
    internal static unsafe bool cln(SfEventHandle* c)
        {
            return c->_evHandle != 0;
        }

    internal static unsafe void* clo(SfEventHandle* c)
        {
            return (void*)(c->_evHandle);
        }

    /// <summary>
    /// The pointer is stored in a 32-bit int field, so only its low 32 bits are kept.
    /// </summary>
    internal static unsafe void clp(SfEventHandle* c, void* evHandle)
        {
            c->_evHandle = (int)evHandle;
        }

    internal static unsafe void clq(SfEventHandle* c)
        {
            c->_evHandle = 0;
        }

    /// <summary>
    /// Creates an unnamed event with default security through the Win32 CreateEventA: manual reset
    /// (1) and initially not signalled (0). If creation fails, the handle stays 0.
    /// </summary>
    internal static unsafe SfEvent* clr(SfEvent* c)
        {
            c->_evHandle = 0;
            c->_evHandle = CreateEventA(null, 1, 0, null);
            return c;
        }

    /// <summary>
    /// Closes the event only when a handle is held, then zeroes it, so a second call finds 0 and
    /// does nothing.
    /// </summary>
    internal static unsafe void cls(SfEvent* c)
        {
            uint num = (uint)c->_evHandle;
            if (num != 0U)
            {
                CloseHandle(num);
                c->_evHandle = 0;
            }
        }

    internal static unsafe SfFunctionBase* clt(SfFunctionBase* c)
        {
            c->_instance = 0;
            c->_fn = 0;
            return c;
        }

    internal static unsafe SfFunctionBase* clt(SfFunctionBase* c, SfFunctionBase* other)
        {
            c->_instance = other->_instance;
            c->_fn = other->_fn;
            return c;
        }

    internal static unsafe void clu(SfFunctionBase* c, SfFunctionBase* other)
        {
            c->_instance = other->_instance;
            c->_fn = other->_fn;
        }

    internal static unsafe void clv(SfFunctionBase* c)
        {
            c->_instance = 0;
            c->_fn = 0;
        }

    /// <summary>
    /// clw treats a record as empty when the function word is 0, whatever the instance, while clx
    /// needs both the function and the instance to be non-zero before a call counts as usable.
    /// </summary>
    internal static unsafe bool clw(SfFunctionBase* c)
        {
            return c->_fn == 0;
        }

    internal static unsafe bool clx(SfFunctionBase* c)
        {
            return c->_fn != 0 && c->_instance != 0;
        }

    /// <summary>
    /// Both pointers are cut to 32-bit ints, the same width as in clp.
    /// </summary>
    internal static unsafe void clu(SfFunctionBase* c, void* instancePtr, void* fnPtr)
        {
            c->_instance = (int)instancePtr;
            c->_fn = (int)fnPtr;
        }

    internal static unsafe SfFunction* clz(SfFunction* c)
        {
            c->_instance = 0;
            c->_fn = 0;
            return c;
        }

    internal static unsafe SfFunction* clz(SfFunction* c, SfFunction* other)
        {
            c->_instance = other->_instance;
            c->_fn = other->_fn;
            return c;
        }

    internal static unsafe SfFunction* cma(SfFunction* c, SfFunction* other)
        {
            c->_instance = other->_instance;
            c->_fn = other->_fn;
            return c;
        }

    /// <summary>
    /// Hands the function record to cly through its SfFunctionBase layout, which SfFunction shares
    /// field for field.
    /// </summary>
    internal static unsafe void cmb(SfFunction* c)
        {
            cly((SfFunctionBase*)c);
        }

    /// <summary>
    /// Records the start tick from MsCounter together with the timeout in milliseconds.
    /// </summary>
    internal static unsafe SfStopWatch* cmc(SfStopWatch* c, uint timeOutMs)
        {
            c->_start = (int)MsCounter();
            c->_timeOutMs = (int)timeOutMs;
            return c;
        }

    internal static unsafe void cmd(SfStopWatch* c)
        {
            c->_start = (int)MsCounter();
        }

    internal static unsafe void cmd(SfStopWatch* c, uint timeOutMs)
        {
            c->_timeOutMs = (int)timeOutMs;
            c->_start = (int)MsCounter();
        }

    /// <summary>
    /// Elapsed time is worked out in unsigned arithmetic, so a counter wrap still gives the right
    /// answer: a start of 0xFFFFFF00 and a now of 0x100 give 0x200, which is 512 ms.
    /// </summary>
    internal static unsafe uint cme(SfStopWatch* c)
        {
            return MsCounter() - (uint)c->_start;
        }

    /// <summary>
    /// Expired once elapsed time reaches the timeout, so a timeout of 0 is expired at once.
    /// </summary>
    internal static unsafe bool cmf(SfStopWatch* c)
        {
            return MsCounter() - (uint)c->_start >= (uint)c->_timeOutMs;
        }

    /// <summary>
    /// Remaining time is clamped at zero; with a timeout of 1000, an elapsed time of 300 gives 700,
    /// and an elapsed time of 1200 gives 0.
    /// </summary>
    internal static unsafe uint cmg(SfStopWatch* c)
        {
            uint value = MsCounter() - (uint)c->_start;
            uint timeOutMs = (uint)c->_timeOutMs;
            return (value <= timeOutMs) ? (timeOutMs - value) : 0U;
        }

    /// <summary>
    /// Copies the callback, stores the interval and the cycle flag, and sets the handle to -1,
    /// meaning not scheduled; cmj is called only when start is true.
    /// </summary>
    internal static unsafe SfTimer* cmh(SfTimer* c, SfFunction* fn, uint interval, [MarshalAs(UnmanagedType.U1)] bool cycle, [MarshalAs(UnmanagedType.U1)] bool start)
        {
            c->_instance = 0;
            c->_fn = 0;
            c->_instance = fn->_instance;
            c->_fn = fn->_fn;
            c->_interval = (int)interval;
            c->_cycle = cycle;
            c->_handle = -1;
            if (start)
            {
                cmj(c);
            }

            return c;
        }

    internal static unsafe void cmi(SfTimer* c)
        {
            cmk(c);
        }

    /// <summary>
    /// Returns false without calling CancelTimer when nothing is scheduled; otherwise the handle is
    /// reset to -1 whatever CancelTimer returns.
    /// </summary>
    internal static unsafe bool cmk(SfTimer* c)
        {
            int handle = c->_handle;
            if (handle < 0)
            {
                return false;
            }

            bool result = CancelTimer(handle);
            c->_handle = -1;
            return result;
        }

    internal static unsafe bool cml(SfTimer* c)
        {
            return c->_handle >= 0;
        }

    /// <summary>
    /// Fires only for the timer's current handle, so a stale handle is ignored. The handle is
    /// cleared before cly runs, so cml reports false during the callback, and a cycling timer is
    /// armed again through cmj only after cly returns.
    /// </summary>
    internal static unsafe void cmm(SfTimer* c, int timerHandle)
        {
            if (timerHandle == c->_handle)
            {
                c->_handle = -1;
                cly((SfFunctionBase*)c);
                if (c->_cycle)
                {
                    cmj(c);
                }
            }
        }

    internal static unsafe THpTickCount* cmn(THpTickCount* c, THpTickCount* other)
        {
            c->_hptTime = other->_hptTime;
            return c;
        }

    internal static unsafe void cmt(SfThreadBase* c)
        {
        }

    /// <summary>
    /// The thread's callback lives as an SfFunctionBase at byte offset 52 inside SfThread; it is
    /// stored there before hce is called, and cng and cnh call cly on that same slot.
    /// </summary>
    internal static unsafe bool cnf(SfThread* c, SfFunction* fn)
        {
            ((SfFunctionBase*)((byte*)c + 52))->_instance = fn->_instance;
            ((SfFunctionBase*)((byte*)c + 52))->_fn = fn->_fn;
            return hce((SfThreadBase*)c);
        }

    internal static unsafe void cng(SfThread* c)
        {
            cly((SfFunctionBase*)((byte*)c + 52));
        }

    internal static unsafe void cnh(SfThread* c)
        {
            cly((SfFunctionBase*)((byte*)c + 52));
        }

    /// <summary>
    /// Resets the empty-slot count, the options mask and the next notification number to 0.
    /// </summary>
    internal static unsafe void cnm(SfWaitHandleSet* c)
        {
            c->_emptySlotCount = 0;
            c->_optionsMask = 0;
            c->_nextOfferNotificationNum = 0;
        }

    /// <summary>
    /// Runs hcf on the task, then frees its 328 bytes only when bit 0 of flags is set; the pointer
    /// c is returned either way.
    /// </summary>
    internal static unsafe void* cnn(SfWaitHandleSet.TWaitTask* c, uint flags)
        {
            hcf((SfTask*)c);
            if ((flags & 1U) != 0U)
            {
                delete((void*)c, 328U);
            }

            return c;
        }

    internal static unsafe void cno(SfWaitHandleSet.TWaitTask* c)
        {
            hcf((SfTask*)c);
        }

    internal static unsafe SF.String.TCodePoint* cnq(SF.String.TCodePoint* c, SF.String.TCodePoint* other)
        {
            c->f0 = other->f0;
            return c;
        }

    /// <summary>
    /// A weak string borrows characters it does not own; the default form has no pointer and length
    /// 0.
    /// </summary>
    internal static unsafe SfWeakString* cnr(SfWeakString* c)
        {
            c->_begin = null;
            c->_length = 0U;
            return c;
        }

    internal static unsafe SfWeakString* cnr(SfWeakString* c, SfWeakString* other)
        {
            c->_begin = other->_begin;
            c->_length = other->_length;
            return c;
        }

    /// <summary>
    /// Length is the byte distance end - begin, and it is 0 when begin is null or end is not past
    /// begin, so a reversed pair gives an empty view.
    /// </summary>
    internal static unsafe SfWeakString* cnr(SfWeakString* c, sbyte* begin, sbyte* end)
        {
            c->_begin = begin;
            c->_length = ((begin != null && begin < end) ? ((uint)((long)end - (long)begin)) : 0U);
            return c;
        }

    /// <summary>
    /// Takes its length from strlen, so ptr must be NUL-terminated; a null ptr gives length 0.
    /// </summary>
    internal static unsafe SfWeakString* cnr(SfWeakString* c, sbyte* ptr)
        {
            c->_begin = ptr;
            c->_length = ((ptr != null) ? ((uint)((int)strlen(ptr))) : 0U);
            return c;
        }

    /// <summary>
    /// cns tests only for a null pointer, cnt only for length 0, and cnu counts either one as
    /// empty.
    /// </summary>
    internal static unsafe bool cns(SfWeakString* c)
        {
            return c->_begin == null;
        }

    internal static unsafe bool cnt(SfWeakString* c)
        {
            return c->_length == 0;
        }

    internal static unsafe bool cnu(SfWeakString* c)
        {
            return c->_length == 0 || c->_begin == null;
        }

    /// <summary>
    /// Compares the shared prefix without regard to case using _strnicmp, and when that prefix is
    /// equal the shorter string sorts first; for example "abc" against "ABCD" compares 3 equal
    /// bytes, and then 3 - 4, taken as unsigned and cast to int, gives -1.
    /// </summary>
    internal static unsafe int cnv(SfWeakString* c, SfWeakString* other)
        {
            uint length = c->_length;
            uint length2 = other->_length;
            uint count = (length < length2) ? length : length2;
            int num = _strnicmp(c->_begin, other->_begin, count);
            return (num != 0) ? num : ((int)(c->_length - other->_length));
        }

    internal static unsafe bool cnw(SfWeakString* c, SfWeakString* s)
        {
            return cnv(c, s) == 0;
        }

    /// <summary>
    /// Linear scan over exactly _length bytes for ch, ignoring any NUL; returns a pointer to the
    /// first match, or null.
    /// </summary>
    internal static unsafe sbyte* cnz(SfWeakString* c, sbyte ch)
        {
            sbyte* begin;
            uint num = c->_length;
            begin = c->_begin;
            while (num > 0U)
            {
                num -= 1U;
                if (*begin == ch)
                {
                    return begin;
                }

                begin++;
            }

            return null;
        }

    internal static unsafe void coa(SfWeakString* c)
        {
            c->_begin = null;
            c->_length = 0U;
        }

    internal static unsafe void cob(SfWeakString* c, sbyte* ptr, uint len)
        {
            c->_begin = ptr;
            c->_length = len;
        }

    internal static unsafe void cob(SfWeakString* c, SfWeakString* ws)
        {
            c->_begin = ws->_begin;
            c->_length = ws->_length;
        }

    internal static unsafe void coc(SfWeakString* c, sbyte* begin, sbyte* end)
        {
            c->_begin = begin;
            c->_length = ((begin != null && begin < end) ? ((uint)((long)end - (long)begin)) : 0U);
        }

    /// <summary>
    /// Passes the view's pointer and length to dxt with s as the destination, so embedded NULs are
    /// kept and no terminator is needed.
    /// </summary>
    internal static unsafe void cod(SfWeakString* c, std.gv* s)
        {
            dxt(s, c->_begin, (uint)c->_length);
        }

    /// <summary>
    /// Suffix from offset from: from equal to the length gives an empty view positioned at the end,
    /// while from past the end gives a null view; for example length 5 and from 2 give begin+2 with
    /// length 3.
    /// </summary>
    internal static unsafe SfWeakString* cof(SfWeakString* c, SfWeakString* d, uint from)
        {
            d->_begin = null;
            d->_length = 0U;
            uint length = c->_length;
            if (from > length)
            {
                d->_begin = null;
                d->_length = 0U;
            }
            else
            {
                d->_begin = c->_begin + from;
                d->_length = length - from;
            }

            return d;
        }
}
