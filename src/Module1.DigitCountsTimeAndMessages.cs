/*
 * Helpers over native layouts: decimal digit counting for 32- and 64-bit integers by a tree of
 * threshold comparisons, time and day stamps kept in the first field of SfTime and SfDate, and
 * thin wrappers that pass string, log, variant, topic and connection work on to native routines.
 * Digit counting starts at an entry such as DigitCountUInt32 or DigitCountInt64Small, narrows val
 * by comparing it with numbers made of nines, and ends in a leaf that returns a constant count.
 * The connection helpers read the SfSMFConnection pointer stored as the first field of the
 * connection object and check it for null and openness before asking anything else. Dispose
 * helpers tear an object down and free it with a fixed size only when bit 0 of flags is set, while
 * size helpers add a 16-byte header to a payload length and some reject lengths above 16777215 by
 * returning 0.
 */
using NativeLayouts;
using RtdObject;
using SF;
using SfStdCpp;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Ignores allocator and hands target and source to hxm; ForwardRawNodeCopyAlt below has the
    /// same body.
    /// </summary>
    internal unsafe static void ForwardRawNodeCopy(RawNodeAllocator* allocator, RawNode* target, RawNode* source)
    {
        hxm(target, source);
    }

    /// <summary>
    /// Identity: returns node unchanged, including null.
    /// </summary>
    internal unsafe static RawNode* PassThroughRawNode(RawNode* node)
    {
        return node;
    }

    internal unsafe static void ForwardRawNodeCopyAlt(RawNodeAllocator* allocator, RawNode* target, RawNode* source)
    {
        hxm(target, source);
    }

    /// <summary>
    /// Picks the count for values of six or more digits in two or three comparisons: above
    /// 999999999 gives 10, above 99999999 gives 9, and the rest go to DigitCountUInt32Mid. Mid's
    /// last branch returns 6, so every value up to 999999, 0 included, yields 6 here; for example
    /// 123456789 passes the first test, fails the second and returns 9. DigitCountUInt32Small
    /// covers the short counts.
    /// </summary>
    internal static byte DigitCountUInt32(uint val)
    {
        if (val > 99999999u)
        {
            if (val > 999999999u)
            {
                return DigitCountUInt32Of10(val);
            }
            return DigitCountUInt32Of9(val);
        }
        return DigitCountUInt32Mid(val);
    }

    /// <summary>
    /// Counts one to five digits: above 9999 gives 5, above 999 gives 4, and smaller values go
    /// through DigitCountUInt32Low. The top test stops at 5, so any value above 99999 still returns
    /// 5; for example 4321 returns 4 and 7 returns 1.
    /// </summary>
    internal static byte DigitCountUInt32Small(uint val)
    {
        if (val > 999u)
        {
            if (val > 9999u)
            {
                return DigitCountUInt32Of5(val);
            }
            return DigitCountUInt32Of4(val);
        }
        return DigitCountUInt32Low(val);
    }

    /// <summary>
    /// Signed twin of DigitCountUInt32 with the same thresholds. A negative val fails every
    /// comparison and falls through Mid to 6, like any value up to 999999; int.MaxValue 2147483647
    /// exceeds 999999999 and gives 10.
    /// </summary>
    internal static byte DigitCountInt32(int val)
    {
        if (val > 99999999)
        {
            if (val > 999999999)
            {
                return DigitCountInt32Of10(val);
            }
            return DigitCountInt32Of9(val);
        }
        return DigitCountInt32Mid(val);
    }

    /// <summary>
    /// Signed twin of DigitCountUInt32Small. Negative values fail every test in DigitCountInt32Low
    /// and return 1, and anything above 99999 returns 5.
    /// </summary>
    internal static byte DigitCountInt32Small(int val)
    {
        if (val > 999)
        {
            if (val > 9999)
            {
                return DigitCountInt32Of5(val);
            }
            return DigitCountInt32Of4(val);
        }
        return DigitCountInt32Low(val);
    }

    /// <summary>
    /// Splits the 64-bit range at 999999999999999: values of sixteen digits or more go to
    /// DigitCountInt64Tail, which reaches 19 for long.MaxValue, and the rest go to
    /// DigitCountInt64Mid, whose lowest result is 11. So this entry reports at least 11 for any
    /// val, negatives included; for example 1000000000000000, sixteen digits, goes to Tail and
    /// returns 16.
    /// </summary>
    internal static byte DigitCountInt64(long val)
    {
        if (val > 999999999999999L)
        {
            return DigitCountInt64Tail(val);
        }
        return DigitCountInt64Mid(val);
    }

    /// <summary>
    /// Short-range entry for longs: values above 99999 go to DigitCountInt64SmallTail (6 to 10
    /// digits) and the rest to DigitCountInt64Low (1 to 5). SmallTail tops out at 10, so any val
    /// beyond ten digits still gives 10, and negatives reach DigitCountInt64Above2 and give 1. For
    /// example 250000 takes the tail, fails the 99999999 and 9999999 tests and returns 6.
    /// </summary>
    internal static byte DigitCountInt64Small(long val)
    {
        if (val > 99999L)
        {
            return DigitCountInt64SmallTail(val);
        }
        return DigitCountInt64Low(val);
    }

    /// <summary>
    /// Same two-way split as the top branch of DigitCountUInt32, for callers that already know val
    /// exceeds 99999999.
    /// </summary>
    internal static byte DigitCountUInt32Tail(uint val)
    {
        if (val > 999999999u)
        {
            return DigitCountUInt32Of10(val);
        }
        return DigitCountUInt32Of9(val);
    }

    /// <summary>
    /// Resolves six to eight digits; the last branch returns 6 with no lower bound, so it relies on
    /// the caller having excluded smaller values.
    /// </summary>
    internal static byte DigitCountUInt32Mid(uint val)
    {
        if (val > 9999999u)
        {
            return DigitCountUInt32Of8(val);
        }
        if (val > 999999u)
        {
            return DigitCountUInt32Of7(val);
        }
        return DigitCountUInt32Of6(val);
    }

    /// <summary>
    /// Splits between four and five digits; a value at or below 999 still yields 4.
    /// </summary>
    internal static byte DigitCountUInt32SmallTail(uint val)
    {
        if (val > 9999u)
        {
            return DigitCountUInt32Of5(val);
        }
        return DigitCountUInt32Of4(val);
    }

    /// <summary>
    /// Resolves one to three digits; 0 fails both tests and returns 1.
    /// </summary>
    internal static byte DigitCountUInt32Low(uint val)
    {
        if (val > 99u)
        {
            return DigitCountUInt32Of3(val);
        }
        if (val > 9u)
        {
            return DigitCountUInt32Of2(val);
        }
        return DigitCountUInt32Of1(val);
    }

    /// <summary>
    /// Signed counterpart of DigitCountUInt32Tail.
    /// </summary>
    internal static byte DigitCountInt32Tail(int val)
    {
        if (val > 999999999)
        {
            return DigitCountInt32Of10(val);
        }
        return DigitCountInt32Of9(val);
    }

    /// <summary>
    /// Signed counterpart of DigitCountUInt32Mid; negatives also return 6.
    /// </summary>
    internal static byte DigitCountInt32Mid(int val)
    {
        if (val > 9999999)
        {
            return DigitCountInt32Of8(val);
        }
        if (val > 999999)
        {
            return DigitCountInt32Of7(val);
        }
        return DigitCountInt32Of6(val);
    }

    /// <summary>
    /// Signed counterpart of DigitCountUInt32SmallTail.
    /// </summary>
    internal static byte DigitCountInt32SmallTail(int val)
    {
        if (val > 9999)
        {
            return DigitCountInt32Of5(val);
        }
        return DigitCountInt32Of4(val);
    }

    /// <summary>
    /// Signed counterpart of DigitCountUInt32Low; every val at or below 9, negatives included,
    /// returns 1.
    /// </summary>
    internal static byte DigitCountInt32Low(int val)
    {
        if (val > 99)
        {
            return DigitCountInt32Of3(val);
        }
        if (val > 9)
        {
            return DigitCountInt32Of2(val);
        }
        return DigitCountInt32Of1(val);
    }

    /// <summary>
    /// Resolves sixteen to nineteen digits in at most three comparisons; for example
    /// 123456789012345678, eighteen digits, exceeds 99999999999999999 but not 999999999999999999
    /// and returns 18. Nineteen is the most a long can need.
    /// </summary>
    internal static byte DigitCountInt64Tail(long val)
    {
        if (val > 99999999999999999L)
        {
            if (val > 999999999999999999L)
            {
                return DigitCountInt64Of19(val);
            }
            return DigitCountInt64Of18(val);
        }
        if (val > 9999999999999999L)
        {
            return DigitCountInt64Of17(val);
        }
        return DigitCountInt64Of16(val);
    }

    /// <summary>
    /// Resolves fourteen and fifteen digits directly and defers the rest to DigitCountInt64Above12,
    /// whose lowest result is 11.
    /// </summary>
    internal static byte DigitCountInt64Mid(long val)
    {
        if (val > 9999999999999L)
        {
            if (val > 99999999999999L)
            {
                return DigitCountInt64Of15(val);
            }
            return DigitCountInt64Of14(val);
        }
        return DigitCountInt64Above12(val);
    }

    /// <summary>
    /// Resolves nine and ten digits and defers anything at or below 99999999 to
    /// DigitCountInt64Above7.
    /// </summary>
    internal static byte DigitCountInt64SmallTail(long val)
    {
        if (val > 99999999L)
        {
            if (val > 999999999L)
            {
                return DigitCountInt64Of10(val);
            }
            return DigitCountInt64Of9(val);
        }
        return DigitCountInt64Above7(val);
    }

    /// <summary>
    /// Resolves four and five digits and defers values at or below 999 to DigitCountInt64Above2.
    /// </summary>
    internal static byte DigitCountInt64Low(long val)
    {
        if (val > 999L)
        {
            if (val > 9999L)
            {
                return DigitCountInt64Of5(val);
            }
            return DigitCountInt64Of4(val);
        }
        return DigitCountInt64Above2(val);
    }

    /// <summary>
    /// Leaf of the digit tree: returns a fixed count and never reads val, so correctness rests on
    /// the comparisons that led here. Other functions named Of followed by a count have this same
    /// form.
    /// </summary>
    internal static byte DigitCountUInt32Of10(uint val)
    {
        return 10;
    }

    internal static byte DigitCountUInt32Of9(uint val)
    {
        return 9;
    }

    internal static byte DigitCountUInt32Of8(uint val)
    {
        return 8;
    }

    /// <summary>
    /// Two-way split between seven and six digits, matching the lower half of DigitCountUInt32Mid.
    /// </summary>
    internal static byte DigitCountUInt32Split6(uint val)
    {
        if (val > 999999u)
        {
            return DigitCountUInt32Of7(val);
        }
        return DigitCountUInt32Of6(val);
    }

    internal static byte DigitCountUInt32Of5(uint val)
    {
        return 5;
    }

    internal static byte DigitCountUInt32Of4(uint val)
    {
        return 4;
    }

    internal static byte DigitCountUInt32Of3(uint val)
    {
        return 3;
    }

    /// <summary>
    /// Splits between two digits and one; 0 returns 1.
    /// </summary>
    internal static byte DigitCountUInt32Pair(uint val)
    {
        if (val > 9u)
        {
            return DigitCountUInt32Of2(val);
        }
        return DigitCountUInt32Of1(val);
    }

    internal static byte DigitCountInt32Of10(int val)
    {
        return 10;
    }

    internal static byte DigitCountInt32Of9(int val)
    {
        return 9;
    }

    internal static byte DigitCountInt32Of8(int val)
    {
        return 8;
    }

    /// <summary>
    /// Signed counterpart of DigitCountUInt32Split6.
    /// </summary>
    internal static byte DigitCountInt32Split6(int val)
    {
        if (val > 999999)
        {
            return DigitCountInt32Of7(val);
        }
        return DigitCountInt32Of6(val);
    }

    internal static byte DigitCountInt32Of5(int val)
    {
        return 5;
    }

    internal static byte DigitCountInt32Of4(int val)
    {
        return 4;
    }

    internal static byte DigitCountInt32Of3(int val)
    {
        return 3;
    }

    /// <summary>
    /// Signed counterpart of DigitCountUInt32Pair; negatives return 1.
    /// </summary>
    internal static byte DigitCountInt32Pair(int val)
    {
        if (val > 9)
        {
            return DigitCountInt32Of2(val);
        }
        return DigitCountInt32Of1(val);
    }

    /// <summary>
    /// Splits nineteen from eighteen digits at 999999999999999999.
    /// </summary>
    internal static byte DigitCountInt64Above18(long val)
    {
        if (val > 999999999999999999L)
        {
            return DigitCountInt64Of19(val);
        }
        return DigitCountInt64Of18(val);
    }

    /// <summary>
    /// Splits seventeen from sixteen digits at 9999999999999999.
    /// </summary>
    internal static byte DigitCountInt64Above16(long val)
    {
        if (val > 9999999999999999L)
        {
            return DigitCountInt64Of17(val);
        }
        return DigitCountInt64Of16(val);
    }

    /// <summary>
    /// Splits fifteen from fourteen digits, the same test DigitCountInt64Mid uses inside its first
    /// branch.
    /// </summary>
    internal static byte DigitCountInt64Above14(long val)
    {
        if (val > 99999999999999L)
        {
            return DigitCountInt64Of15(val);
        }
        return DigitCountInt64Of14(val);
    }

    /// <summary>
    /// Three-way resolution into 13, 12 or 11 digits; anything at or below 99999999999, small and
    /// negative values included, returns 11.
    /// </summary>
    internal static byte DigitCountInt64Above12(long val)
    {
        if (val > 999999999999L)
        {
            return DigitCountInt64Of13(val);
        }
        if (val > 99999999999L)
        {
            return DigitCountInt64Of12(val);
        }
        return DigitCountInt64Of11(val);
    }

    /// <summary>
    /// Splits ten from nine digits at 999999999.
    /// </summary>
    internal static byte DigitCountInt64Above9(long val)
    {
        if (val > 999999999L)
        {
            return DigitCountInt64Of10(val);
        }
        return DigitCountInt64Of9(val);
    }

    /// <summary>
    /// Three-way resolution into 8, 7 or 6 digits; values at or below 999999 return 6.
    /// </summary>
    internal static byte DigitCountInt64Above7(long val)
    {
        if (val > 9999999L)
        {
            return DigitCountInt64Of8(val);
        }
        if (val > 999999L)
        {
            return DigitCountInt64Of7(val);
        }
        return DigitCountInt64Of6(val);
    }

    /// <summary>
    /// Splits five from four digits at 9999.
    /// </summary>
    internal static byte DigitCountInt64Above4(long val)
    {
        if (val > 9999L)
        {
            return DigitCountInt64Of5(val);
        }
        return DigitCountInt64Of4(val);
    }

    /// <summary>
    /// Resolves three, two or one digit; 0 and negatives return 1.
    /// </summary>
    internal static byte DigitCountInt64Above2(long val)
    {
        if (val > 99L)
        {
            return DigitCountInt64Of3(val);
        }
        if (val > 9L)
        {
            return DigitCountInt64Of2(val);
        }
        return DigitCountInt64Of1(val);
    }

    internal static byte DigitCountUInt32Of11(uint val)
    {
        return 11;
    }

    internal static byte DigitCountUInt32Of10Alt(uint val)
    {
        return 10;
    }

    internal static byte DigitCountUInt32Of9Alt(uint val)
    {
        return 9;
    }

    internal static byte DigitCountUInt32Of7(uint val)
    {
        return 7;
    }

    internal static byte DigitCountUInt32Of6(uint val)
    {
        return 6;
    }

    internal static byte DigitCountUInt32Of6Alt(uint val)
    {
        return 6;
    }

    internal static byte DigitCountUInt32Of5Alt(uint val)
    {
        return 5;
    }

    internal static byte DigitCountUInt32Of4Alt(uint val)
    {
        return 4;
    }

    internal static byte DigitCountUInt32Of2(uint val)
    {
        return 2;
    }

    internal static byte DigitCountUInt32Of1(uint val)
    {
        return 1;
    }

    internal static byte DigitCountInt32Of11(int val)
    {
        return 11;
    }

    internal static byte DigitCountInt32Of10Alt(int val)
    {
        return 10;
    }

    internal static byte DigitCountInt32Of9Alt(int val)
    {
        return 9;
    }

    internal static byte DigitCountInt32Of7(int val)
    {
        return 7;
    }

    internal static byte DigitCountInt32Of6(int val)
    {
        return 6;
    }

    internal static byte DigitCountInt32Of6Alt(int val)
    {
        return 6;
    }

    internal static byte DigitCountInt32Of5Alt(int val)
    {
        return 5;
    }

    internal static byte DigitCountInt32Of4Alt(int val)
    {
        return 4;
    }

    internal static byte DigitCountInt32Of2(int val)
    {
        return 2;
    }

    internal static byte DigitCountInt32Of1(int val)
    {
        return 1;
    }

    internal static byte DigitCountInt64Of19(long val)
    {
        return 19;
    }

    internal static byte DigitCountInt64Of18(long val)
    {
        return 18;
    }

    internal static byte DigitCountInt64Of17(long val)
    {
        return 17;
    }

    internal static byte DigitCountInt64Of16(long val)
    {
        return 16;
    }

    internal static byte DigitCountInt64Of15(long val)
    {
        return 15;
    }

    internal static byte DigitCountInt64Of14(long val)
    {
        return 14;
    }

    internal static byte DigitCountInt64Of13(long val)
    {
        return 13;
    }

    /// <summary>
    /// Splits twelve from eleven digits, the lower half of DigitCountInt64Above12.
    /// </summary>
    internal static byte DigitCountInt64Split11(long val)
    {
        if (val > 99999999999L)
        {
            return DigitCountInt64Of12(val);
        }
        return DigitCountInt64Of11(val);
    }

    internal static byte DigitCountInt64Of10(long val)
    {
        return 10;
    }

    internal static byte DigitCountInt64Of9(long val)
    {
        return 9;
    }

    internal static byte DigitCountInt64Of8(long val)
    {
        return 8;
    }

    /// <summary>
    /// Splits seven from six digits for longs.
    /// </summary>
    internal static byte DigitCountInt64Split6(long val)
    {
        if (val > 999999L)
        {
            return DigitCountInt64Of7(val);
        }
        return DigitCountInt64Of6(val);
    }

    internal static byte DigitCountInt64Of5(long val)
    {
        return 5;
    }

    internal static byte DigitCountInt64Of4(long val)
    {
        return 4;
    }

    internal static byte DigitCountInt64Of3(long val)
    {
        return 3;
    }

    /// <summary>
    /// Splits two from one digit for longs; 0 and negatives return 1.
    /// </summary>
    internal static byte DigitCountInt64Pair(long val)
    {
        if (val > 9L)
        {
            return DigitCountInt64Of2(val);
        }
        return DigitCountInt64Of1(val);
    }

    internal static byte DigitCountUInt32Of8Alt(uint val)
    {
        return 8;
    }

    internal static byte DigitCountUInt32Of7Alt(uint val)
    {
        return 7;
    }

    internal static byte DigitCountUInt32Of3Alt(uint val)
    {
        return 3;
    }

    internal static byte DigitCountUInt32Of2Alt(uint val)
    {
        return 2;
    }

    internal static byte DigitCountInt32Of8Alt(int val)
    {
        return 8;
    }

    internal static byte DigitCountInt32Of7Alt(int val)
    {
        return 7;
    }

    internal static byte DigitCountInt32Of3Alt(int val)
    {
        return 3;
    }

    internal static byte DigitCountInt32Of2Alt(int val)
    {
        return 2;
    }

    internal static byte DigitCountInt64Of20(long val)
    {
        return 20;
    }

    internal static byte DigitCountInt64Of19Alt(long val)
    {
        return 19;
    }

    internal static byte DigitCountInt64Of18Alt(long val)
    {
        return 18;
    }

    internal static byte DigitCountInt64Of17Alt(long val)
    {
        return 17;
    }

    internal static byte DigitCountInt64Of16Alt(long val)
    {
        return 16;
    }

    internal static byte DigitCountInt64Of15Alt(long val)
    {
        return 15;
    }

    internal static byte DigitCountInt64Of14Alt(long val)
    {
        return 14;
    }

    internal static byte DigitCountInt64Of12(long val)
    {
        return 12;
    }

    internal static byte DigitCountInt64Of11(long val)
    {
        return 11;
    }

    internal static byte DigitCountInt64Of11Alt(long val)
    {
        return 11;
    }

    internal static byte DigitCountInt64Of10Alt(long val)
    {
        return 10;
    }

    internal static byte DigitCountInt64Of9Alt(long val)
    {
        return 9;
    }

    internal static byte DigitCountInt64Of7(long val)
    {
        return 7;
    }

    internal static byte DigitCountInt64Of6(long val)
    {
        return 6;
    }

    internal static byte DigitCountInt64Of6Alt(long val)
    {
        return 6;
    }

    internal static byte DigitCountInt64Of5Alt(long val)
    {
        return 5;
    }

    internal static byte DigitCountInt64Of4Alt(long val)
    {
        return 4;
    }

    internal static byte DigitCountInt64Of2(long val)
    {
        return 2;
    }

    internal static byte DigitCountInt64Of1(long val)
    {
        return 1;
    }

    internal static byte DigitCountInt64Of13Alt(long val)
    {
        return 13;
    }

    internal static byte DigitCountInt64Of12Alt(long val)
    {
        return 12;
    }

    internal static byte DigitCountInt64Of8Alt(long val)
    {
        return 8;
    }

    internal static byte DigitCountInt64Of7Alt(long val)
    {
        return 7;
    }

    internal static byte DigitCountInt64Of3Alt(long val)
    {
        return 3;
    }

    internal static byte DigitCountInt64Of2Alt(long val)
    {
        return 2;
    }

    /// <summary>
    /// Placement form: returns where unchanged and ignores size and tag, so no memory is obtained
    /// and the object is built in storage the caller already owns.
    /// </summary>
    internal unsafe static void* PlacementNew(ulong size, void* where, ao.__clr_placement_new_t tag)
    {
        return where;
    }

    /// <summary>
    /// Matching placement delete does nothing, since PlacementNew allocated nothing.
    /// </summary>
    internal unsafe static void delete(void* memory, void* where, ao.__clr_placement_new_t tag)
    {
    }

    /// <summary>
    /// Forwards to the C runtime _time64, which returns seconds since the Unix epoch and also
    /// stores them through time when it is not null.
    /// </summary>
    internal unsafe static long ReadTime64(long* time)
    {
        return _time64(time);
    }

    /// <summary>
    /// Forwards to _gmtime64_s, which fills utc with the UTC breakdown of *time and returns 0 on
    /// success or an error code otherwise; utc should not be read when the result is nonzero.
    /// </summary>
    internal unsafe static int ConvertTimeToUtcStruct(tm* utc, long* time)
    {
        return _gmtime64_s(utc, time);
    }

    /// <summary>
    /// Returns null whatever iterator is passed.
    /// </summary>
    internal unsafe static _Container_base0* NullContainerBase(_Iterator_base0* c)
    {
        return null;
    }

    /// <summary>
    /// Returns the pointer held in the first field of the view.
    /// </summary>
    internal unsafe static void* ReadViewValue(SF.MemBlock.TView* c)
    {
        return *(void**)c;
    }

    /// <summary>
    /// SfTime keeps its seconds in its first eight bytes; this stores t there and returns c for
    /// chaining.
    /// </summary>
    internal unsafe static SfTime* SetTimeValue(SfTime* c, long t)
    {
        *(long*)c = t;
        return c;
    }

    /// <summary>
    /// A time counts as valid when the stored seconds are zero or more; -1, written by
    /// ResetTimeToInvalid2, marks it unset.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsTimeValid(SfTime* c)
    {
        return *(long*)c >= 0L;
    }

    /// <summary>
    /// Writes -1, the value IsTimeValid rejects.
    /// </summary>
    internal unsafe static void ResetTimeToInvalid2(SfTime* c)
    {
        *(long*)c = -1L;
    }

    /// <summary>
    /// Stores the current _time64 reading; passing null means only the return value is used.
    /// </summary>
    internal unsafe static void SetTimeToNow(SfTime* c)
    {
        *(long*)c = _time64(null);
    }

    /// <summary>
    /// Same as SetTimeToNow but returns c for chaining.
    /// </summary>
    internal unsafe static SfTime* SetTimeToNowAndReturn(SfTime* c)
    {
        *(long*)c = _time64(null);
        return c;
    }

    /// <summary>
    /// SfDate keeps a whole-day count in its first four bytes: t is divided by 86400 seconds per
    /// day with truncation, so t = 200000 gives day 2. A negative t stores -1, the marker
    /// IsDateValid rejects.
    /// </summary>
    internal unsafe static SfDate* SetDateFromTime(SfDate* c, long t)
    {
        int day;
        if (t >= 0L)
        {
            day = (int)(t / 86400L);
        }
        else
        {
            day = -1;
        }
        *(int*)c = day;
        return c;
    }

    /// <summary>
    /// Valid when the stored day count is zero or more.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsDateValid(SfDate* c)
    {
        return *(int*)c >= 0;
    }

    /// <summary>
    /// Writes -1, the value IsDateValid rejects.
    /// </summary>
    internal unsafe static void ResetDateToInvalid2(SfDate* c)
    {
        *(int*)c = -1;
    }

    /// <summary>
    /// Reads the clock and stores whole days since the epoch by the same rule as SetDateFromTime; a
    /// negative reading stores -1.
    /// </summary>
    internal unsafe static SfDate* SetDateToToday(SfDate* c)
    {
        long num = _time64(null);
        int num2;
        if (num >= 0L)
        {
            num2 = (int)(num / 86400L);
        }
        else
        {
            num2 = -1;
        }
        *(int*)c = num2;
        return c;
    }

    /// <summary>
    /// Maps 0 to 9 onto the ASCII digits by adding 48 and 10 to 15 onto uppercase A to F by adding
    /// 55, so 11 becomes 66, 'B'. Any value of 16 or more returns 63, the question mark, instead of
    /// a digit.
    /// </summary>
    internal static sbyte nibbleToHexDigit(byte value)
    {
        sbyte result;
        if (value < 10)
        {
            result = (sbyte)(value + 48);
        }
        else
        {
            if (value < 16)
            {
                result = (sbyte)(value + 55);
            }
            else
            {
                result = 63;
            }
        }
        return result;
    }

    /// <summary>
    /// Passes the function object to jps through its SfFunctionBase view.
    /// </summary>
    internal unsafe static void ResetFunction(SfFunction* c)
    {
        jps((SfFunctionBase*)c);
    }

    /// <summary>
    /// Records the start as the low 32 bits of MsCounter in the first int of the stopwatch.
    /// </summary>
    internal unsafe static void StartStopWatch(SfStopWatch* c)
    {
        *(int*)c = (int)MsCounter();
    }

    /// <summary>
    /// Subtracts the stored start from the current counter in unsigned 32-bit arithmetic, so the
    /// result stays right across a counter wrap: a start of 4294967290 and a reading of 5 give 11.
    /// StartStopWatch must have run first for the result to measure anything.
    /// </summary>
    internal unsafe static uint GetStopWatchElapsed(SfStopWatch* c)
    {
        return MsCounter() - (uint)(*(int*)c);
    }

    /// <summary>
    /// Forwards to jqc.
    /// </summary>
    internal unsafe static void ResetTimer(SfTimer* c)
    {
        jqc(c);
    }

    /// <summary>
    /// Tears the task down through RunTask, then frees its 624-byte block only when bit 0 of flags
    /// is set; c is returned either way, and after a free it must not be dereferenced.
    /// </summary>
    internal unsafe static void* DisposeWaitTask(SfWaitHandleSet.TWaitTask* c, uint flags)
    {
        RunTask((SfTask*)c);
        if ((flags & 0x1) != 0)
        {
            delete((void*)c, 624UL);
        }
        return c;
    }

    /// <summary>
    /// Teardown without freeing: the same RunTask call as DisposeWaitTask with no delete.
    /// </summary>
    internal unsafe static void FinalizeWaitTask(SfWaitHandleSet.TWaitTask* c)
    {
        RunTask((SfTask*)c);
    }

    /// <summary>
    /// Calls jaa and then jab on the same string, in that order.
    /// </summary>
    internal unsafe static void ResetWeakString(SfWeakString* c)
    {
        jaa(c);
        jab(c);
    }

    /// <summary>
    /// Returns the result of jri only when skipBlanks is true; otherwise the reader is untouched
    /// and 0 is returned.
    /// </summary>
    internal unsafe static ulong SkipBlanksIfRequested(SfStringReader* c, [MarshalAs(UnmanagedType.U1)] bool skipBlanks)
    {
        if (skipBlanks)
        {
            return jri(c);
        }
        return 0UL;
    }

    /// <summary>
    /// Returns the character buffer that idu gives for the builder after a pointer cast.
    /// </summary>
    internal unsafe static sbyte* GetStringBuilderBuffer(SfStringBuilder* c)
    {
        return idu((nr*)c);
    }

    /// <summary>
    /// Appends through jro and returns c so calls can be chained.
    /// </summary>
    internal unsafe static SfStringBuilder* AppendString(SfStringBuilder* c, sbyte* s)
    {
        jro(c, s);
        return c;
    }

    /// <summary>
    /// Length-bounded overload of jro; returns c for chaining.
    /// </summary>
    internal unsafe static SfStringBuilder* AppendStringWithLength(SfStringBuilder* c, sbyte* s, ulong len)
    {
        jro(c, s, len);
        return c;
    }

    /// <summary>
    /// Passes the builder as a GfValue to kum with the single character and returns c.
    /// </summary>
    internal unsafe static SfStringBuilder* AppendChar(SfStringBuilder* c, sbyte ch)
    {
        kum((GfValue*)c, ch);
        return c;
    }

    internal unsafe static void AssignWideStringBuffer(SfWStringMixedBufferModifiedT* c, char* ws, ulong len)
    {
        hrh(c);
        GgPointer* buffer = (GgPointer*)@new(32UL);
        bool constructed = false;
        GgPointer* result;
        try
        {
            if (buffer != null)
            {
                result = iaj(buffer, ws, len);
            }
            else
            {
                result = null;
            }
            constructed = true;
        }
        finally
        {
            if (!constructed)
            {
                delete((void*)buffer, 32UL);
            }
        }
        *(GgPointer**)c = result;
    }

    /// <summary>
    /// When the first field of c is still null this builds a new 32-byte buffer exactly as
    /// AssignWideStringBuffer does, with the same free-on-throw guard; when a buffer already exists
    /// it is handed to iag with ws and sMaxLen instead, and hrh is not called.
    /// </summary>
    internal unsafe static void AssignWideStringOrAppend(SfWStringMixedBufferModifiedT* c, char* ws, ulong sMaxLen)
    {
        GgPointer* current = *(GgPointer**)c;
        if (current == null)
        {
            hrh(c);
            GgPointer* buffer = (GgPointer*)@new(32UL);
            bool constructed = false;
            GgPointer* result;
            try
            {
                if (buffer != null)
                {
                    result = iaj(buffer, ws, sMaxLen);
                }
                else
                {
                    result = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)buffer, 32UL);
                }
            }
            *(GgPointer**)c = result;
        }
        else
        {
            iag(current, ws, sMaxLen);
        }
    }

    /// <summary>
    /// Reads the first byte as an ESfTypeID and returns the character GetTypeCode gives for it.
    /// </summary>
    internal unsafe static sbyte GetTypeIdChar(SfTypeID* c)
    {
        return GetTypeCode((ESfTypeID)(*(byte*)c));
    }

    /// <summary>
    /// Copies the single identifying byte and returns c for chaining.
    /// </summary>
    internal unsafe static SfTypeID* CopyTypeId(SfTypeID* c, SfTypeID* other)
    {
        *(byte*)c = *(byte*)other;
        return c;
    }

    /// <summary>
    /// Overloads chosen by the value's pointer type: GfValue goes to hsv, GgPointer to hsw, SfDate
    /// to jef and SfTime to jeg, and each returns c for chaining.
    /// </summary>
    internal unsafe static SfVariant* SetVariantValue(SfVariant* c, GfValue* value)
    {
        hsv(c, value);
        return c;
    }

    internal unsafe static SfVariant* SetVariantValue(SfVariant* c, GgPointer* value)
    {
        hsw(c, value);
        return c;
    }

    internal unsafe static SfVariant* SetVariantValue(SfVariant* c, SfDate* value)
    {
        jef(c, value);
        return c;
    }

    internal unsafe static SfVariant* SetVariantValue(SfVariant* c, SfTime* value)
    {
        jeg(c, value);
        return c;
    }

    /// <summary>
    /// These three return fixed LogStreamerManipulator values for passing into the log stream.
    /// </summary>
    internal static LogStreamerManipulator logStart()
    {
        return LogStreamerManipulator.logStart;
    }

    internal static LogStreamerManipulator logEnd()
    {
        return LogStreamerManipulator.logEnd;
    }

    internal static LogStreamerManipulator logHex()
    {
        return LogStreamerManipulator.logHex;
    }

    /// <summary>
    /// Converts the string to its character buffer with idu and writes it with jsk; the same steps
    /// as AppendToLog taking a GfValue.
    /// </summary>
    internal unsafe static LogStreamer* WriteLogString(LogStreamer* c, GfValue* str)
    {
        sbyte* ptr = idu((nr*)str);
        return jsk(c, ptr);
    }

    /// <summary>
    /// Character-string overload of jsk; returns the LogStreamer pointer jsk gives back.
    /// </summary>
    internal unsafe static LogStreamer* AppendToLog(LogStreamer* c, sbyte* s)
    {
        return jsk(c, s);
    }

    internal unsafe static LogStreamer* AppendToLog(LogStreamer* c, GfValue* s)
    {
        sbyte* ptr = idu((nr*)s);
        return jsk(c, ptr);
    }

    /// <summary>
    /// The int and uint overloads select the matching jsk overload.
    /// </summary>
    internal unsafe static LogStreamer* AppendToLog(LogStreamer* c, int i)
    {
        return jsk(c, i);
    }

    internal unsafe static LogStreamer* AppendToLog(LogStreamer* c, uint u)
    {
        return jsk(c, u);
    }

    /// <summary>
    /// Registers the listener with the object returned by jsq and passes back the result of jsj.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool RegisterLogListener(LogListenerBase* listener)
    {
        return jsj(jsq(), listener);
    }

    /// <summary>
    /// True when GetSmfConnectionId reports 2 or more; IsConnectionV2Ready uses the same test after
    /// checking the connection is open.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool HasProtocolVersion2Plus(SfSMFConnection* c)
    {
        return GetSmfConnectionId(c) >= 2u;
    }

    /// <summary>
    /// Returns the answer of IsNameEmpty for the name unchanged.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CheckAcceptorName(GfValue* acceptorName)
    {
        return IsNameEmpty(acceptorName);
    }

    /// <summary>
    /// Accepts message ids 48 through 55. Subtracting 48 in 16-bit unsigned arithmetic turns lower
    /// ids into large values: 50 becomes 2 and passes, 47 wraps to 65535 and fails, and 56 becomes
    /// 8 and fails.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isRtdMsgSegmentID(ERtdMsgID msgID)
    {
        return (ushort)((ushort)msgID - 48) <= 7;
    }

    /// <summary>
    /// Adds a fixed 16-byte header to the payload length, so 100 bytes need 116; the other size
    /// helpers without a limit below compute the same sum.
    /// </summary>
    internal static ulong GetTopicDataMessageSize(ulong topicDataSize)
    {
        return topicDataSize + 16UL;
    }

    /// <summary>
    /// Reserves three extra 4-byte slots beyond the handle count: 5 handles give (5 + 3) * 4 = 32
    /// bytes.
    /// </summary>
    internal static ulong GetSubscriptionHandlesSize(ulong subsHandleCount)
    {
        return (subsHandleCount + 3UL) * 4UL;
    }

    /// <summary>
    /// Rejects payloads above 16777215 (0xFFFFFF) by returning 0, so callers must treat 0 as too
    /// large; 16777215 itself gives 16777231. GetLimitedEnvelopeSize applies the same rule.
    /// </summary>
    internal static ulong GetDataMessageSizeLimited(ulong dataSize)
    {
        if (dataSize > 16777215UL)
        {
            return 0UL;
        }
        return dataSize + 16UL;
    }

    internal static ulong GetDataHeaderSize(ulong dataSize)
    {
        return dataSize + 16UL;
    }

    internal static ulong GetDataEnvelopeSize(ulong dataSize)
    {
        return dataSize + 16UL;
    }

    internal static ulong GetPayloadWithHeaderSize(ulong dataSize)
    {
        return dataSize + 16UL;
    }

    internal static ulong GetLimitedEnvelopeSize(ulong dataSize)
    {
        if (dataSize > 16777215UL)
        {
            return 0UL;
        }
        return dataSize + 16UL;
    }

    /// <summary>
    /// The first field of the connection object holds the SfSMFConnection pointer; null means no
    /// connection, otherwise the answer comes from IsSmfConnectionOpen. IsConnectionValid below
    /// performs the same check on the extended type.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsConnectionHandleValid(RtdConnectionBase_BAK* c)
    {
        SfSMFConnection* connection = *(SfSMFConnection**)c;
        if (connection == null)
        {
            return false;
        }
        return IsSmfConnectionOpen(connection);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsConnectionValid(RtdConnectionBaseExt* c)
    {
        SfSMFConnection* connection = *(SfSMFConnection**)c;
        if (connection == null)
        {
            return false;
        }
        return IsSmfConnectionOpen(connection);
    }

    /// <summary>
    /// Requires a non-null, open connection and then defers to IsSmfWritable; the || short-circuits
    /// so IsSmfConnectionOpen never receives null.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsConnectionAlive(RtdConnectionBaseExt* c)
    {
        SfSMFConnection* connection = *(SfSMFConnection**)c;
        if (connection == null || !IsSmfConnectionOpen(connection))
        {
            return false;
        }
        return IsSmfWritable(connection);
    }

    /// <summary>
    /// Open connection whose GetSmfConnectionId value is at least 2; a null or unopened connection
    /// gives false before that value is read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsConnectionV2Ready(RtdConnectionBaseExt* c)
    {
        SfSMFConnection* connection = *(SfSMFConnection**)c;
        if (connection == null || !IsSmfConnectionOpen(connection))
        {
            return false;
        }
        return GetSmfConnectionId(connection) >= 2u;
    }

    /// <summary>
    /// Prefers the V2 path: when tryV2 is set and IsConnectionV2Ready passes, PostConnectionMessage
    /// is called with msgSizeV2. Otherwise, if tryV0 is set, GetConnectionMessage is used, which
    /// takes no size. With tryV2 set but the connection not ready and tryV0 clear, or with both
    /// flags clear, null is returned.
    /// </summary>
    internal unsafe static RtdMessage* SelectMessageForConnection(RtdConnectionBaseExt* c, ERtdMsgID msgID, ulong msgSizeV2, [MarshalAs(UnmanagedType.U1)] bool tryV0, [MarshalAs(UnmanagedType.U1)] bool tryV2)
    {
        if (tryV2 && IsConnectionV2Ready(c))
        {
            return PostConnectionMessage(c, msgID, msgSizeV2);
        }
        if (tryV0)
        {
            return GetConnectionMessage(c, msgID);
        }
        return null;
    }

    /// <summary>
    /// Three gates in order: jux on the connection object, then a non-null open SMF connection,
    /// then IsSmfWritable; the first failure returns false without checking later gates.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool IsConnectionFullyReady(RtdConnectionBaseExt* c)
    {
        if (!jux(c))
        {
            return false;
        }
        SfSMFConnection* connection = *(SfSMFConnection**)c;
        if (connection == null || !IsSmfConnectionOpen(connection))
        {
            return false;
        }
        return IsSmfWritable(connection);
    }

    /// <summary>
    /// With an open connection, waits up to toutMs through CanSmfSend and returns its answer.
    /// Without one it still sleeps the full toutMs and returns false, so a caller polling in a loop
    /// is paced instead of spinning.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool WaitForConnection(RtdConnectionBaseExt* c, uint toutMs)
    {
        SfSMFConnection* connection = *(SfSMFConnection**)c;
        if (connection != null && IsSmfConnectionOpen(connection))
        {
            return CanSmfSend(connection, toutMs);
        }
        Sleep(toutMs);
        return false;
    }

    /// <summary>
    /// Returns 0 unless the connection is non-null and both IsSmfConnectionOpen and
    /// IsSmfConnectionClosed report true. When they do, a connection whose GetSmfConnectionId value
    /// is 2 or more reports GetSmfTimestamp, and any other reports GetSmfConnectionFlags.
    /// </summary>
    internal unsafe static ulong GetConnectionQueueSize(RtdConnectionBaseExt* c)
    {
        SfSMFConnection* connection = *(SfSMFConnection**)c;
        if (connection == null || !IsSmfConnectionOpen(connection))
        {
            return 0UL;
        }
        if (!IsSmfConnectionClosed(connection))
        {
            return 0UL;
        }
        if (GetSmfConnectionId(connection) >= 2u)
        {
            return GetSmfTimestamp(connection);
        }
        return GetSmfConnectionFlags(connection);
    }

    /// <summary>
    /// Returns GetSmfHandle for an open connection and otherwise the all-bits-set pointer
    /// (void*)-1, not null, so callers must test against -1.
    /// </summary>
    internal unsafe static void* GetConnectionBuffer(RtdConnectionBaseExt* c)
    {
        SfSMFConnection* connection = *(SfSMFConnection**)c;
        if (connection != null && IsSmfConnectionOpen(connection))
        {
            return GetSmfHandle(connection);
        }
        return (void*)-1L;
    }

    /// <summary>
    /// Forwards the flag to SetConnectionBlocking and returns c; the second overload instead
    /// attaches conn and connHandle through AttachSmfConnection.
    /// </summary>
    internal unsafe static RtdConnectionBaseSender* InitSender(RtdConnectionBaseSender* c, [MarshalAs(UnmanagedType.U1)] bool useAutoFlush)
    {
        SetConnectionBlocking((RtdConnectionBaseExt*)c, useAutoFlush);
        return c;
    }

    internal unsafe static RtdConnectionBaseSender* InitSender(RtdConnectionBaseSender* c, SfSMFConnection* conn, ushort connHandle, [MarshalAs(UnmanagedType.U1)] bool useAutoFlush)
    {
        AttachSmfConnection((RtdConnectionBaseExt*)c, conn, connHandle, useAutoFlush);
        return c;
    }

    /// <summary>
    /// Resets the shared connection base; the sender adds no teardown of its own.
    /// </summary>
    internal unsafe static void ReleaseSender(RtdConnectionBaseSender* c)
    {
        ResetConnectionBase((RtdConnectionBaseExt*)c);
    }

    /// <summary>
    /// Forwards to kmh after a pointer cast.
    /// </summary>
    internal unsafe static void ReleaseHandleTable(hw* c)
    {
        kmh((jo*)c);
    }

    /// <summary>
    /// Resets the connection base and frees the 184-byte object only when bit 0 of flags is set; c
    /// is returned either way.
    /// </summary>
    internal unsafe static void* DisposeServerConnection(RtdServerConnection* c, uint flags)
    {
        ResetConnectionBase((RtdConnectionBaseExt*)c);
        if ((flags & 0x1) != 0)
        {
            delete((void*)c, 184UL);
        }
        return c;
    }

    /// <summary>
    /// Same reset as DisposeServerConnection without freeing memory.
    /// </summary>
    internal unsafe static void CloseServerConnection(RtdServerConnection* c)
    {
        ResetConnectionBase((RtdConnectionBaseExt*)c);
    }

    /// <summary>
    /// Counts how many successive calls to jyz report true, stopping at the first false; if the
    /// first call is false the result is 0.
    /// </summary>
    internal unsafe static ulong CountMultiConnections(RtdServerMultiConnection* c)
    {
        ulong num = 0UL;
        while (jyz(c))
        {
            num += 1UL;
        }
        return num;
    }

    /// <summary>
    /// Passes the map to kkv after a pointer cast and returns c.
    /// </summary>
    internal unsafe static RtdClientRecord.RtdSubsToTopicHandleMap* InitSubsToTopicHandleMap(RtdClientRecord.RtdSubsToTopicHandleMap* c)
    {
        kkv((hx*)c);
        return c;
    }

    /// <summary>
    /// Both release forms end in the same klb call.
    /// </summary>
    internal unsafe static void ReleaseSubsToTopicHandleMap(RtdClientRecord.RtdSubsToTopicHandleMap* c)
    {
        klb((jh*)c);
    }

    internal unsafe static void ReleaseSubsToTopicHandleMapBase(hx* c)
    {
        klb((jh*)c);
    }

    /// <summary>
    /// Walks the list from kag, following kah until it yields null, and compares each record's
    /// leading ushort with handle; the first match returns true and an empty list returns false.
    /// The search is linear in the list length.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ContainsClientHandle(RtdClientRecordList* list, ushort handle)
    {
        RtdClientRecord* ptr = kag(list);
        while (ptr != null)
        {
            if (*(ushort*)ptr == handle)
            {
                return true;
            }
            ptr = kah(list, ptr);
        }
        return false;
    }

    /// <summary>
    /// Lookup by sid is left entirely to kaj.
    /// </summary>
    internal unsafe static RtdClientRecord* FindClientRecordBySid(RtdClientRecordList* list, GfValue* sid)
    {
        return kaj(list, sid);
    }

    /// <summary>
    /// Tears the record down with kal and frees 144 bytes only when bit 0 of flags is set.
    /// </summary>
    internal unsafe static void* DisposeClientRecord(RtdClientRecord* c, uint flags)
    {
        kal(c);
        if ((flags & 0x1) != 0)
        {
            delete((void*)c, 144UL);
        }
        return c;
    }

    /// <summary>
    /// The designator is handled as a GfValue throughout; initialisation goes to iar and c is
    /// returned.
    /// </summary>
    internal unsafe static RtdTopicDesignator* InitTopicDesignator(RtdTopicDesignator* c)
    {
        iar((GfValue*)c);
        return c;
    }

    /// <summary>
    /// Copies other into c through iap and returns c.
    /// </summary>
    internal unsafe static RtdTopicDesignator* AssignTopicDesignator2(RtdTopicDesignator* c, RtdTopicDesignator* other)
    {
        iap((GfValue*)c, (GfValue*)other);
        return c;
    }

    /// <summary>
    /// Equality is whatever igz reports for the two values; TopicDesignatorNotEquals is its
    /// negation.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TopicDesignatorEquals(RtdTopicDesignator* c, RtdTopicDesignator* other)
    {
        return igz((GfValue*)c, (GfValue*)other);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool TopicDesignatorNotEquals(RtdTopicDesignator* c, RtdTopicDesignator* other)
    {
        return !igz((GfValue*)c, (GfValue*)other);
    }

    /// <summary>
    /// Reinterprets the designator as its GfValue without copying.
    /// </summary>
    internal unsafe static GfValue* TopicDesignatorAsString(RtdTopicDesignator* c)
    {
        return (GfValue*)c;
    }

    /// <summary>
    /// Runs three steps in fixed order on the same string: kaz, then ParseTopicDesignatorPath,
    /// which rewrites s, then kay, which therefore sees the rewritten s.
    /// </summary>
    internal unsafe static void ParseTopicDesignator(RtdTopicDesignator* c, GfValue* s)
    {
        kaz(c, s);
        ParseTopicDesignatorPath(c, s);
        kay(c, s);
    }

    /// <summary>
    /// Gets a position from knu(s, 32, 0), takes the kuo slice of s from 0 to that position, and
    /// assigns it back into s through iap, the routine AssignTopicDesignator2 uses for assignment;
    /// c itself is not touched here.
    /// </summary>
    internal unsafe static void ParseTopicDesignatorPath(RtdTopicDesignator* c, GfValue* s)
    {
        ulong end = knu(s, 32, 0UL);
        GfValue* head = kuo(s, 0UL, end);
        iap(s, head);
    }

    /// <summary>
    /// Same as ParseTopicDesignator without the final kay step.
    /// </summary>
    internal unsafe static void ParseTopicDesignatorSimple(RtdTopicDesignator* c, GfValue* s)
    {
        kaz(c, s);
        ParseTopicDesignatorPath(c, s);
    }

    /// <summary>
    /// Forwards to kjd after a pointer cast.
    /// </summary>
    internal unsafe static void ReleaseTopicDesignatorList(RtdTopicDesignatorList* c)
    {
        kjd((it*)c);
    }

    /// <summary>
    /// Initialises through kjj and returns c; the two release forms below both end in kjq.
    /// </summary>
    internal unsafe static RtdSubscriptionRecordSet* InitSubscriptionRecordSet(RtdSubscriptionRecordSet* c)
    {
        kjj((hy*)c);
        return c;
    }

    internal unsafe static void ReleaseSubscriptionRecordSet(RtdSubscriptionRecordSet* c)
    {
        kjq((iv*)c);
    }

    internal unsafe static void ReleaseSubscriptionRecordSetBase(hy* c)
    {
        kjq((iv*)c);
    }

    /// <summary>
    /// Uses the first int of nextFrom, read as unsigned, as the argument to kbz, so nextFrom must
    /// point at a record.
    /// </summary>
    internal unsafe static RtdTopicRecord* GetNextTopicRecord(RtdTopicRecordList* list, RtdTopicRecord* nextFrom)
    {
        return kbz(list, (uint)(*(int*)nextFrom));
    }

    /// <summary>
    /// Forwards to kip after a pointer cast; ReleaseTopicRecordListBase does the same with kiu.
    /// </summary>
    internal unsafe static void ReleaseTopicRecordBase(hz* c)
    {
        kip((ip*)c);
    }

    internal unsafe static void ReleaseTopicRecordListBase(ia* c)
    {
        kiu((iq*)c);
    }

    /// <summary>
    /// Tears the record down with kcg and frees 144 bytes only when bit 0 of flags is set.
    /// </summary>
    internal unsafe static void* DisposeTopicRecord(RtdTopicRecord* c, uint flags)
    {
        kcg(c);
        if ((flags & 0x1) != 0)
        {
            delete((void*)c, 144UL);
        }
        return c;
    }

    /// <summary>
    /// Accepts any value: returns true without reading c or value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CanSetConstValue(RtdBusTopic.CConst* c, SfVariant* value)
    {
        return true;
    }

    /// <summary>
    /// Accepts any name: returns true without reading its arguments.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CanSetDefaultName(RtdBusTopic.CDefault* c, GfValue* name)
    {
        return true;
    }

    /// <summary>
    /// This and the four release helpers after it end in kde on the CBase view of the topic.
    /// </summary>
    internal unsafe static void ReleaseConstTopic(RtdBusTopic.CConst* c)
    {
        kde((RtdBusTopic.CBase*)c);
    }

    internal unsafe static void ReleaseIntervalCounterTopic(RtdBusTopic.CIntervalCounter* c)
    {
        kde((RtdBusTopic.CBase*)c);
    }

    internal unsafe static void ReleasePubSidListTopic(RtdBusTopic.CPubSidList* c)
    {
        kde((RtdBusTopic.CBase*)c);
    }

    internal unsafe static void ReleaseDefPubSidTopic(RtdBusTopic.TopicPubSid* c)
    {
        kde((RtdBusTopic.CBase*)c);
    }

    internal unsafe static void ReleaseDefaultTopic(RtdBusTopic.CDefault* c)
    {
        kde((RtdBusTopic.CBase*)c);
    }

    /// <summary>
    /// Passes 0 as the first ushort argument to kdn along with the topic handle and value.
    /// </summary>
    internal unsafe static void UpdateTopicValue(RtdServer* c, uint topicHandle, SfVariant* value)
    {
        kdn(c, (ushort)0, topicHandle, value);
    }

    /// <summary>
    /// Takes no action on a heartbeat reply.
    /// </summary>
    internal unsafe static void HandleHeartbeatReply(RtdServer* c, SRtdMsgHeartbeatRp* msg)
    {
    }

    /// <summary>
    /// Forwards the message's leading ushort to kdz.
    /// </summary>
    internal unsafe static void HandleUnsubscribeAllRequest(RtdServer* c, SRtdMsgUnsubscribeAllRq* msg)
    {
        kdz(c, *(ushort*)msg);
    }

    /// <summary>
    /// Takes no action on a connected notification.
    /// </summary>
    internal unsafe static void HandleConnectedNotification(RtdServer* c, SRtdMsgConnectedNtf* msg)
    {
    }

    /// <summary>
    /// Initialises through klg and returns c; ReleaseConnHandleSet tears down through klm.
    /// </summary>
    internal unsafe static RtdConnHandleSet* InitConnHandleSet(RtdConnHandleSet* c)
    {
        klg((ig*)c);
        return c;
    }

    internal unsafe static void ReleaseConnHandleSet(RtdConnHandleSet* c)
    {
        klm((jk*)c);
    }

    /// <summary>
    /// Tears the list down with kfv and frees 440 bytes only when bit 0 of flags is set; c is
    /// returned either way.
    /// </summary>
    internal unsafe static void* DisposeTopicList(RtdBusTopic.CList* c, uint flags)
    {
        kfv(c);
        if ((flags & 0x1) != 0)
        {
            delete((void*)c, 440UL);
        }
        return c;
    }
}
