/*
 * Gives raw-offset access to fixed byte layouts: variants, named-value lists, a log topic with a
 * listener array, a log streamer, shared-memory files and file chains, chain-queue senders and
 * receivers, RTD message headers and connection objects. Pointers are stored and read as 32-bit
 * ints, so every offset here must match the layout that the other code of Module1 uses. Log text
 * passes through the builder at offset 4 of a LogStreamer, and listeners go into the one LogTopic
 * that GetLogTopic creates lazily and keeps in cdp. The shared-memory types build on each other:
 * TFile views fill TFileChain slots, and BlockChain, Sender and Receiver wrap a chain whose name
 * sits at the chain's start.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// The byte at offset 9 is the variant's type tag. csd runs only when the tag differs from 12,
    /// so calling this again on a variant already tagged 12 leaves its contents alone; the pointer
    /// returned is the same address as c.
    /// </summary>
    internal static unsafe hq* SfVariantEnsureType12(SfVariant* c)
    {
        if (*(byte*)((nint)c + 9) != 12)
        {
            csd(c);
            *(sbyte*)((nint)c + 9) = 12;
        }

        return (hq*)c;
    }

    /// <summary>
    /// Works the same way as SfVariantEnsureType12, with tag 13: csd runs only on a tag change,
    /// then the tag is stored.
    /// </summary>
    internal static unsafe hr* SfVariantEnsureType13(SfVariant* c)
    {
        if (*(byte*)((nint)c + 9) != 13)
        {
            csd(c);
            *(sbyte*)((nint)c + 9) = 13;
        }

        return (hr*)c;
    }

    internal static unsafe void SfStringValueAssign(SfStringValue* c, SfStringValue* other)
    {
        dxy((std.gv*)c, (std.gv*)other);
    }

    /// <summary>
    /// Looks the name up in the table at offset 12 through dty; the element array at offsets 0 and
    /// 4 is not scanned.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SfNamedValuesContains(SfNamedValues* c, std.gv* name)
    {
        return dty((ht*)((nint)c + 12), name);
    }

    /// <summary>
    /// Offsets 0 and 4 hold the first and end addresses of a packed array of 48-byte entries, so
    /// count = (end - first) / 48. Example: first 1000, end 1144 gives 3 entries; index 2 yields
    /// 1096, and index 3 or more yields null.
    /// </summary>
    internal static unsafe SfNamedValue* SfNamedValuesAt(SfNamedValues* c, uint index)
    {
        int first = *(int*)c;
        if (index >= (uint)((*(int*)((nint)c + 4) - first) / 48))
        {
            return (SfNamedValue*)0;
        }

        return (SfNamedValue*)((int)(index * 48) + first);
    }

    /// <summary>
    /// Returns the first entry only when the count computed as in SfNamedValuesAt is above zero; an
    /// empty list gives null, which ends the loop in SfNamedValuesCountMatches.
    /// </summary>
    internal static unsafe SfNamedValue* SfNamedValuesFirst(SfNamedValues* c)
    {
        int first = *(int*)c;
        SfNamedValue* result = ((0 < (uint)((*(int*)((nint)c + 4) - first) / 48)) ? ((SfNamedValue*)first) : ((SfNamedValue*)0));

        return result;
    }

    /// <summary>
    /// The position of prev is not derived from its address. It is found by passing prev's field at
    /// offset 24 to dtw on the table at offset 12, so the table and the array must stay in step. A
    /// negative result or a null prev ends iteration with null.
    /// </summary>
    internal static unsafe SfNamedValue* SfNamedValuesNext(SfNamedValues* c, SfNamedValue* prev)
    {
        if (prev == null)
        {
            return (SfNamedValue*)0;
        }

        int prevIndex = dtw((ht*)((nint)c + 12), (std.gv*)((nint)prev + 24));
        if (prevIndex < 0)
        {
            return (SfNamedValue*)0;
        }

        // Example: if dtw gives 1 on a three-entry list, nextIndex is 2 and the entry at first +
        // 96 is returned; with a result of 2, nextIndex 3 reaches the count and null comes back.
        uint nextIndex = (uint)(prevIndex + 1);
        int first = *(int*)c;
        if (nextIndex >= (uint)((*(int*)((nint)c + 4) - first) / 48))
        {
            return (SfNamedValue*)0;
        }

        return (SfNamedValue*)((int)nextIndex * 48 + first);
    }

    /// <summary>
    /// Walks other with First/Next and counts the entries for which cum(c, entry) is true; an empty
    /// other gives 0.
    /// </summary>
    internal static unsafe uint SfNamedValuesCountMatches(SfNamedValues* c, SfNamedValues* other)
    {
        uint count = 0u;
        for (SfNamedValue* i = SfNamedValuesFirst(other); i != null; i = SfNamedValuesNext(other, i))
        {
            if (cum(c, i))
            {
                count++;
            }
        }

        return count;
    }

    internal static unsafe void StdHuReset(std.hu* c)
    {
        dtv((std.lj*)c);
    }

    /// <summary>
    /// Copies only the first byte of other into c.
    /// </summary>
    [SpecialName]
    internal unsafe static SfAny.AnyType* SfAnyTypeAssign(SfAny.AnyType* c, SfAny.AnyType* other)
    {
        *(byte*)c = *(byte*)other;
        return c;
    }

    /// <summary>
    /// Clears the category and message fields, stamps offset 8 with _time64 (seconds since the
    /// epoch), and zeroes the two bytes that LogEventArgsGetText uses as a built flag and as the
    /// start of the text buffer.
    /// </summary>
    internal static unsafe LogEventArgs* LogEventArgsInit(LogEventArgs* c)
    {
        *(long*)((nint)c + 8) = -1L;
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(long*)((nint)c + 8) = _time64(null);
        *(sbyte*)((nint)c + 16) = 0;
        *(sbyte*)((nint)c + 17) = 0;
        return c;
    }

    /// <summary>
    /// The message pointer is stored as a 32-bit int at offset 4. Clearing bytes 16 and 17 drops
    /// any text built earlier, so the next LogEventArgsGetText rebuilds it from the new category
    /// and message.
    /// </summary>
    internal static unsafe void LogEventArgsSet(LogEventArgs* c, ELogCategory logCategory, sbyte* message)
    {
        *(int*)c = (int)logCategory;
        *(int*)((nint)c + 4) = (int)message;
        *(long*)((nint)c + 8) = _time64(null);
        *(sbyte*)((nint)c + 16) = 0;
        *(sbyte*)((nint)c + 17) = 0;
    }

    /// <summary>
    /// Byte 16 is a built-once flag: the first call runs hcq and sets it, and later calls return
    /// the buffer at offset 17 without rebuilding until LogEventArgsSet clears the flag.
    /// </summary>
    internal static unsafe sbyte* LogEventArgsGetText(LogEventArgs* c)
    {
        if (*(byte*)((nint)c + 16) == 0)
        {
            hcq(c);
            *(sbyte*)((nint)c + 16) = 1;
        }

        return (sbyte*)((nint)c + 17);
    }

    /// <summary>
    /// The LogTopic begins with a LogEventArgs. The int at 31144 is the index of the last filled
    /// listener slot, so -1 means no listeners.
    /// </summary>
    internal static unsafe LogTopic* LogTopicInit(LogTopic* c)
    {
        LogEventArgsInit((LogEventArgs*)c);
        *(int*)((nint)c + 31144) = -1;
        return c;
    }

    /// <summary>
    /// Increments the last-slot index first and then writes into the slot array at offset 30744, so
    /// the first listener goes to slot 0, the next to slot 1, and so on. Adding the same listener
    /// twice fills two slots.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LogTopicAddListener(LogTopic* c, LogListenerBase* listener)
    {
        *(int*)((nint)c + 31144) = *(int*)((nint)c + 31144) + 1;
        *(int*)(*(int*)((nint)c + 31144) * 4 + (nint)c + 30744) = (int)listener;
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool LogTopicRemoveListener(LogTopic* c, LogListenerBase* listener)
    {
        // Linear search over slots 0..lastIndex for the listener pointer; if the list is empty
        // (lastIndex -1) or the pointer is absent, the result is false and nothing changes.
        int index = 0;
        int lastIndex;
        if (0 <= (lastIndex = *(int*)((nint)c + 31144)))
        {
            LogTopic* slot = (LogTopic*)((nint)c + 30744);
            while ((nint)listener != *(int*)slot)
            {
                index++;
                slot = (LogTopic*)((nint)slot + 4);
                if (index > lastIndex)
                {
                    return false;
                }
            }

            // Removal keeps the order by shifting each later slot down one place. Example: slots
            // A,B,C with last index 2, remove B: index is 1, target starts at slot 1 (30740 +
            // 4*2), C is copied into it, and the last index drops to 1.
            int next = index + 1;
            if (next <= lastIndex)
            {
                // 30740 is one slot below the array start, so next*4 + 30740 addresses slot index,
                // the slot being removed.
                LogTopic* target = (LogTopic*)(next * 4 + (nint)c + 30740);
                do
                {
                    *(int*)target = *(int*)((nint)target + 4);
                    next++;
                    target = (LogTopic*)((nint)target + 4);
                }
                while (next <= *(int*)((nint)c + 31144));
            }

            *(int*)((nint)c + 31144) = *(int*)((nint)c + 31144) + -1;
            return true;
        }

        return false;
    }

    /// <summary>
    /// logStart, logEnd and logHex return the matching enum values for use with LogStreamerShift.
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
    /// Byte 32 is set by the logStart manipulator. While it is set, text is appended to the builder
    /// at offset 4. Otherwise the builder is emptied, this text alone is written, and cvc runs
    /// right away, so each call stands alone.
    /// </summary>
    internal static unsafe LogStreamer* LogStreamerWrite(LogStreamer* c, sbyte* str)
    {
        if (*(byte*)((nint)c + 32) != 0)
        {
            cpi((SfStringBuilder*)((nint)c + 4), str);
        }
        else
        {
            // Zeroing the int at builder offset 16 and the first byte at hks resets the builder
            // before the append.
            SfStringBuilder* builder = (SfStringBuilder*)((nint)c + 4);
            *(int*)((nint)builder + 16) = 0;
            *hks((std.pc*)builder) = 0;
            cpi(builder, str);
            cvc(c);
        }

        return c;
    }

    /// <summary>
    /// Gets the text from the gv through ehw and takes the same path as the sbyte* overload.
    /// </summary>
    internal unsafe static LogStreamer* LogStreamerWrite(LogStreamer* c, std.gv* str)
    {
        sbyte* text = ehw((std.pc*)str);
        return LogStreamerWrite(c, text);
    }

    internal unsafe static LogStreamer* LogStreamerShift(LogStreamer* c, sbyte* s)
    {
        return LogStreamerWrite(c, s);
    }

    internal unsafe static LogStreamer* LogStreamerShift(LogStreamer* c, std.gv* s)
    {
        sbyte* text = ehw((std.pc*)s);
        return LogStreamerWrite(c, text);
    }

    /// <summary>
    /// The int and uint overloads pass the number on to the matching LogStreamerWrite overload; the
    /// radix those use can be read through LogStreamerRadix.
    /// </summary>
    internal unsafe static LogStreamer* LogStreamerShift(LogStreamer* c, int i)
    {
        return LogStreamerWrite(c, i);
    }

    internal unsafe static LogStreamer* LogStreamerShift(LogStreamer* c, uint u)
    {
        return LogStreamerWrite(c, u);
    }

    /// <summary>
    /// logStart turns on accumulation (byte 32), logEnd calls cvc for the accumulated text, and
    /// logHex/logDec set or clear byte 33, which LogStreamerRadix reads. Values outside these four
    /// fall through and change nothing.
    /// </summary>
    internal unsafe static LogStreamer* LogStreamerShift(LogStreamer* c, LogStreamerManipulator manip)
    {
        switch (manip)
        {
            case LogStreamerManipulator.logStart:
                    *(sbyte*)((nint)c + 32) = 1;
                break;
            case LogStreamerManipulator.logEnd:
                    cvc(c);
                break;
            case LogStreamerManipulator.logHex:
                    *(sbyte*)((nint)c + 33) = 1;
                break;
            case LogStreamerManipulator.logDec:
                    *(sbyte*)((nint)c + 33) = 0;
                break;
        }

        return c;
    }

    internal static unsafe int LogStreamerRadix(LogStreamer* c)
    {
        // Byte 33 set gives 16, clear gives 10.
        int result = ((*(byte*)((nint)c + 33) == 0) ? 10 : 16);
        return result;
    }

    /// <summary>
    /// Inlines the same increment-then-store steps as LogTopicAddListener, applied to the shared
    /// topic from GetLogTopic.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool AddLogListener(LogListenerBase* listener)
    {
        LogTopic* topic = GetLogTopic();
        *(int*)((nint)topic + 31144) = *(int*)((nint)topic + 31144) + 1;
        *(int*)(*(int*)((nint)topic + 31144) * 4 + (nint)topic + 30744) = (int)listener;
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RemoveLogListener(LogListenerBase* listener)
    {
        return LogTopicRemoveListener(GetLogTopic(), listener);
    }

    /// <summary>
    /// Creates the shared topic on first use and caches it in cdp, so later calls return the same
    /// pointer. The constructed flag and the finally block free the 31152-byte allocation if the
    /// initialisation steps throw before the flag is set.
    /// </summary>
    internal static unsafe LogTopic* GetLogTopic()
    {
        if (cdp == null)
        {
            LogTopic* topic = (LogTopic*)@new(31152u);
            bool constructed = false;
            LogTopic* result;
            try
            {
                if (topic != null)
                {
                    LogEventArgsInit((LogEventArgs*)topic);
                    *(int*)((nint)topic + 31144) = -1;
                    result = topic;
                    constructed = true;
                }
                else
                {
                    result = (LogTopic*)0;
                    constructed = true;
                }
            }
            finally
            {
                if (!constructed)
                {
                    delete((void*)topic, 31152u);
                }
            }

            cdp = result;
        }

        return cdp;
    }

    /// <summary>
    /// TFile layout as read here: the name is at offset 0, the view size at 28 and the view address
    /// at 36 (a 32-bit pointer).
    /// </summary>
    internal static unsafe std.gv* ShMemFileName(SF.ShMem.TFile* c)
    {
        return (std.gv*)c;
    }

    internal static unsafe uint ShMemFileViewSize(SF.ShMem.TFile* c)
    {
        return *(uint*)((nint)c + 28);
    }

    internal static unsafe byte* ShMemFileView(SF.ShMem.TFile* c)
    {
        return (byte*)*(int*)((nint)c + 36);
    }

    /// <summary>
    /// The TFileMT starts with a TFile and holds a named mutex at offset 40. hda and hbw are called
    /// first, the same pair ShMemFileMTClose uses, so an open file is reset before reopening. If
    /// cwf(c, name) is false, the method returns false before the mutex is used.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ShMemFileMTOpen(SF.ShMem.TFileMT* c, std.gv* name, uint size)
    {
        hda((SF.ShMem.TFile*)c);
        SF.ShMem.TFileMT* mutex = (SF.ShMem.TFileMT*)((nint)c + 40);
        hbw((SfNamedMutex*)mutex);
        if (!cwf(c, name))
        {
            return false;
        }

        // hcz runs between hbx and hby, the same calls that ShMemFileMTLock and ShMemFileMTUnlock
        // make on the mutex. A false result from hcz runs the close pair again before returning
        // false.
        hbx((SfNamedMutex*)mutex);
        bool created = hcz((SF.ShMem.TFile*)c, name, size);
        hby((SfNamedMutex*)mutex);
        if (!created)
        {
            hda((SF.ShMem.TFile*)c);
            hbw((SfNamedMutex*)mutex);
            return false;
        }

        return true;
    }

    internal static unsafe void ShMemFileMTClose(SF.ShMem.TFileMT* c)
    {
        hda((SF.ShMem.TFile*)c);
        hbw((SfNamedMutex*)((nint)c + 40));
    }

    internal static unsafe std.gv* ShMemFileMTName(SF.ShMem.TFileMT* c)
    {
        return (std.gv*)c;
    }

    internal static unsafe uint ShMemFileMTViewSize(SF.ShMem.TFileMT* c)
    {
        return *(uint*)((nint)c + 28);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ShMemFileMTLock(SF.ShMem.TFileMT* c)
    {
        return hbx((SfNamedMutex*)((nint)c + 40));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ShMemFileMTUnlock(SF.ShMem.TFileMT* c)
    {
        return hby((SfNamedMutex*)((nint)c + 40));
    }

    /// <summary>
    /// TFileChain keeps its base name at offset 0 and sixteen 32-bit TFile pointers starting at
    /// offset 24, one per index 0..15.
    /// </summary>
    internal static unsafe std.gv* FileChainBaseName(SF.ShMem.TFileChain* c)
    {
        return (std.gv*)c;
    }

    /// <summary>
    /// Only a different name has any effect: cwu, the same call FileChainClose makes, runs first
    /// and then dxy stores the new name. Setting the current name again keeps the open files.
    /// </summary>
    internal static unsafe void FileChainSetBaseName(SF.ShMem.TFileChain* c, std.gv* baseName)
    {
        if (!eqp((std.gv*)c, baseName))
        {
            cwu(c);
            dxy((std.gv*)c, baseName);
        }
    }

    /// <summary>
    /// Each index doubles the size. Index 0 gives 16384, index 3 gives 131072 and index 15 gives
    /// 536870912; index 16 or higher gives 0.
    /// </summary>
    internal static uint FileChainBlockSize(uint index)
    {
        if (index < 16u)
        {
            return 16384u << (int)index;
        }

        return 0u;
    }

    /// <summary>
    /// Reads the view size at offset 28 of the file in that slot. An index past 15 or an empty slot
    /// gives 0.
    /// </summary>
    internal static unsafe uint FileChainViewSize(SF.ShMem.TFileChain* c, uint index)
    {
        if (index < 16u)
        {
            SF.ShMem.TFile* file = (SF.ShMem.TFile*)*(int*)((int)(index * 4) + (nint)c + 24);
            if (file != null)
            {
                return (uint)(*(int*)((nint)file + 28));
            }
        }

        return 0u;
    }

    /// <summary>
    /// Same slot lookup as FileChainViewSize, returning the view address at file offset 36, or
    /// null.
    /// </summary>
    internal static unsafe void* FileChainView(SF.ShMem.TFileChain* c, uint index)
    {
        if (index < 16u)
        {
            SF.ShMem.TFile* file = (SF.ShMem.TFile*)*(int*)((int)(index * 4) + (nint)c + 24);
            if (file != null)
            {
                return (void*)*(int*)((nint)file + 36);
            }
        }

        return (void*)0;
    }

    /// <summary>
    /// cww opens or fetches the file for the index with the given owner flag; a null file gives a
    /// null view.
    /// </summary>
    internal unsafe static void* FileChainOpenView(SF.ShMem.TFileChain* c, uint index, [MarshalAs(UnmanagedType.U1)] bool isOwner)
    {
        SF.ShMem.TFile* file = cww(c, index, isOwner);
        if (file != null)
        {
            return (void*)*(int*)((nint)file + 36);
        }

        return (void*)0;
    }

    /// <summary>
    /// Continues only when cwx is false, and then opens as owner; FileChainAttachView needs the
    /// opposite cwx result and opens as non-owner, so for a given cwx result at most one of the two
    /// can succeed.
    /// </summary>
    internal unsafe static void* FileChainCreateView(SF.ShMem.TFileChain* c, uint index)
    {
        if (cwx(c, index))
        {
            return (void*)0;
        }

        SF.ShMem.TFile* file = cww(c, index, true);
        if (file != null)
        {
            return (void*)*(int*)((nint)file + 36);
        }

        return (void*)0;
    }

    internal unsafe static void* FileChainAttachView(SF.ShMem.TFileChain* c, uint index)
    {
        if (!cwx(c, index))
        {
            return (void*)0;
        }

        SF.ShMem.TFile* file = cww(c, index, false);
        if (file != null)
        {
            return (void*)*(int*)((nint)file + 36);
        }

        return (void*)0;
    }

    internal static unsafe void FileChainClose(SF.ShMem.TFileChain* c)
    {
        cwu(c);
    }

    /// <summary>
    /// Raw slot access: null for index 16 and above, otherwise whatever pointer the slot holds,
    /// null included.
    /// </summary>
    internal static unsafe SF.ShMem.TFile* FileChainFile(SF.ShMem.TFileChain* c, uint index)
    {
        return (index < 16u) ? (SF.ShMem.TFile*)*(int*)((int)(index * 4) + (nint)c + 24) : ((SF.ShMem.TFile*)0);
    }

    /// <summary>
    /// hcy runs every time; bit 0 of A_0 decides whether the 40-byte TFile memory is also freed. c
    /// is returned either way.
    /// </summary>
    internal static unsafe void* ShMemFileDestroy(SF.ShMem.TFile* c, uint A_0)
    {
        hcy(c);
        if ((A_0 & 1) != 0)
        {
            delete((void*)c, 40u);
        }

        return (void*)c;
    }

    /// <summary>
    /// Returns c without copying anything from block; QueueConnectBlockAssign and MsgFactoryAssign
    /// below behave the same way.
    /// </summary>
    [SpecialName]
    internal unsafe static SF.ShMem.ChainQueue.TBlock* BlockAssign(SF.ShMem.ChainQueue.TBlock* c, SF.ShMem.ChainQueue.TBlock* block) => c;

    internal unsafe static std.gv* BlockChainBaseName(SF.ShMem.ChainQueue.TBlockChain* c)
    {
        return (std.gv*)c;
    }

    internal unsafe static void BlockChainSetBaseName(SF.ShMem.ChainQueue.TBlockChain* c, std.gv* baseName)
    {
        FileChainSetBaseName((SF.ShMem.TFileChain*)c, baseName);
    }

    /// <summary>
    /// Fails with null if this chain already has a view at the index, so an existing block is never
    /// reinitialised. A new view is passed to cwz with the size of its view.
    /// </summary>
    internal static unsafe SF.ShMem.ChainQueue.TBlock* BlockChainCreateBlock(SF.ShMem.ChainQueue.TBlockChain* c, uint index)
    {
        SF.ShMem.ChainQueue.TBlock* result;
        if (FileChainView((SF.ShMem.TFileChain*)c, index) != null)
        {
            return (SF.ShMem.ChainQueue.TBlock*)0;
        }

        result = (SF.ShMem.ChainQueue.TBlock*)FileChainCreateView((SF.ShMem.TFileChain*)c, index);
        if (result != null)
        {
            cwz(result, FileChainViewSize((SF.ShMem.TFileChain*)c, index));
        }

        return result;
    }

    /// <summary>
    /// Also refuses an index already viewed; otherwise attaches through FileChainAttachView without
    /// calling cwz.
    /// </summary>
    internal static unsafe SF.ShMem.ChainQueue.TBlock* BlockChainAttachBlock(SF.ShMem.ChainQueue.TBlockChain* c, uint index)
    {
        if (FileChainView((SF.ShMem.TFileChain*)c, index) != null)
        {
            return (SF.ShMem.ChainQueue.TBlock*)0;
        }

        return (SF.ShMem.ChainQueue.TBlock*)FileChainAttachView((SF.ShMem.TFileChain*)c, index);
    }

    internal static unsafe void BlockChainClose(SF.ShMem.ChainQueue.TBlockChain* c)
    {
        cwu((SF.ShMem.TFileChain*)c);
    }

    /// <summary>
    /// TSender layout: the block pointer at offset 0 and the TFileChain from offset 4. Reopening
    /// with the same name when already open returns true and keeps the current block; a different
    /// name drops the block and closes the chain first.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SenderOpen(SF.ShMem.ChainQueue.TSender* c, std.gv* baseName)
    {
        if (SenderIsOpen(c))
        {
            if (eqp((std.gv*)((nint)c + 4), baseName))
            {
                return true;
            }

            *(int*)c = 0;
            cwu((SF.ShMem.TFileChain*)((nint)c + 4));
        }

        FileChainSetBaseName((SF.ShMem.TFileChain*)((nint)c + 4), baseName);
        // A zero int at offset 16 of baseName skips block creation, so the sender stays closed and
        // false is returned. The same field is added to 17 by the *StringMsgSize helpers.
        if (*(int*)((nint)baseName + 16) != 0)
        {
            *(int*)c = (int)BlockChainCreateBlock((SF.ShMem.ChainQueue.TBlockChain*)((nint)c + 4), 0u);
        }

        return SenderIsOpen(c);
    }

    internal static unsafe void SenderClose(SF.ShMem.ChainQueue.TSender* c)
    {
        *(int*)c = 0;
        cwu((SF.ShMem.TFileChain*)((nint)c + 4));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SenderIsOpen(SF.ShMem.ChainQueue.TSender* c)
    {
        // Offset 20 is offset 16 of the chain's stored name, the same field SenderOpen checks, so
        // both a non-zero value there and a block are needed.
        return *(int*)((nint)c + 20) != 0 && *(int*)c != 0;
    }

    internal static unsafe std.gv* SenderBaseName(SF.ShMem.ChainQueue.TSender* c)
    {
        return (std.gv*)((nint)c + 4);
    }

    /// <summary>
    /// TReceiver layout: block pointer at 0, an int at 4 that every open, close and reset clears to
    /// 0, and the TFileChain from offset 8. The reopen rules follow SenderOpen.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ReceiverOpen(SF.ShMem.ChainQueue.TReceiver* c, std.gv* baseName)
    {
        if (ReceiverIsOpen(c))
        {
            if (eqp((std.gv*)((nint)c + 8), baseName))
            {
                return true;
            }

            *(int*)c = 0;
            *(int*)((nint)c + 4) = 0;
            cwu((SF.ShMem.TFileChain*)((nint)c + 8));
        }

        FileChainSetBaseName((SF.ShMem.TFileChain*)((nint)c + 8), baseName);
        if (*(int*)((nint)baseName + 16) != 0)
        {
            SF.ShMem.TFileChain* chain = (SF.ShMem.TFileChain*)((nint)c + 8);
            SF.ShMem.ChainQueue.TBlock* block;
            // Matches BlockChainAttachBlock: block 0 is attached only when the chain has no view
            // there yet, otherwise the block stays null and the receiver is not open.
            if (FileChainView(chain, 0u) != null)
            {
                block = (SF.ShMem.ChainQueue.TBlock*)0;
            }
            else
            {
                block = (SF.ShMem.ChainQueue.TBlock*)FileChainAttachView(chain, 0u);
            }

            *(int*)c = (int)block;
            *(int*)((nint)c + 4) = 0;
        }

        return ReceiverIsOpen(c);
    }

    internal static unsafe void ReceiverClose(SF.ShMem.ChainQueue.TReceiver* c)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        cwu((SF.ShMem.TFileChain*)((nint)c + 8));
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ReceiverIsOpen(SF.ShMem.ChainQueue.TReceiver* c)
    {
        // Offset 24 is offset 16 of the name stored in the chain at offset 8, checked together
        // with the block pointer.
        return *(int*)((nint)c + 24) != 0 && *(int*)c != 0;
    }

    internal static unsafe std.gv* ReceiverBaseName(SF.ShMem.ChainQueue.TReceiver* c)
    {
        return (std.gv*)((nint)c + 8);
    }

    /// <summary>
    /// Clears the block pointer and the int at 4 but leaves the chain and its views open, unlike
    /// ReceiverClose.
    /// </summary>
    internal static unsafe void ReceiverReset(SF.ShMem.ChainQueue.TReceiver* c)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
    }

    [SpecialName]
    internal unsafe static SF.ShMem.ChainQueue.TQueueConnectBlock* QueueConnectBlockAssign(SF.ShMem.ChainQueue.TQueueConnectBlock* c, SF.ShMem.ChainQueue.TQueueConnectBlock* other) => c;

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SmfConnectionIsV2(SfSMFConnection* c)
    {
        // True when hcg reports 2 or more.
        return !(hcg(c) < 2u);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AcceptorExists(std.gv* acceptorName)
    {
        return hbq(acceptorName);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool isRtdMsgSegmentID(ERtdMsgID msgID)
    {
        // Adding 65488 in 16-bit arithmetic subtracts 48 with wraparound, so only IDs 48 through
        // 55 pass. Example: 50 gives 2, which passes; 47 wraps to 65535, which fails.
        return (ushort)((ushort)msgID + 65488) <= 7;
    }

    /// <summary>
    /// All three accessors return the same address, offset 4 of the buffer, typed for data or text.
    /// </summary>
    internal static unsafe void* VarLengthBufferData(SfVarLengthBuffer* c)
    {
        return (void*)((nint)c + 4);
    }

    internal static unsafe void* VarLengthBufferDataConst(SfVarLengthBuffer* c)
    {
        return (void*)((nint)c + 4);
    }

    internal static unsafe sbyte* VarLengthBufferText(SfVarLengthBuffer* c)
    {
        return (sbyte*)((nint)c + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool RtdMsgIsSegment(SRtdMsg* c)
    {
        // The message ID is the ushort at offset 2, the field ConnBakInitMsg writes; the range
        // test is the one in isRtdMsgSegmentID.
        ERtdMsgID msgID = (ERtdMsgID)(*(ushort*)((nint)c + 2));
        return (ushort)((ushort)msgID + 65488) <= 7;
    }

    internal static uint TopicDataMsgSize(uint topicDataSize)
    {
        return topicDataSize + 16;
    }

    internal static unsafe uint TopicStringMsgSize(std.gv* topicStr)
    {
        return (uint)(*(int*)((nint)topicStr + 16) + 17);
    }

    /// <summary>
    /// The uint at offset 8 is divided by 4, so 12 gives 3 handles; the handles themselves start at
    /// offset 12.
    /// </summary>
    internal static unsafe uint RefreshRqHandleCount(SRtdMsgRefreshRq_V2* c)
    {
        return *(uint*)((nint)c + 8) >> 2;
    }

    internal static unsafe uint* RefreshRqHandles(SRtdMsgRefreshRq_V2* c)
    {
        return (uint*)((nint)c + 12);
    }

    /// <summary>
    /// The reverse of RefreshRqHandleCount plus the 12 bytes before the handles: 3 handles give 24
    /// bytes.
    /// </summary>
    internal static uint RefreshRqMsgSize(uint subsHandleCount)
    {
        return subsHandleCount * 4 + 12;
    }

    /// <summary>
    /// The limit 16777215 is the largest value that fits in the three size bytes PublishValueGet
    /// reads; larger data gives 0. Otherwise 16 header bytes are added, which matches the data
    /// offset used by PublishValueData.
    /// </summary>
    internal static uint PublishValueMsgSize(uint dataSize)
    {
        if (dataSize > 16777215)
        {
            return 0u;
        }

        return dataSize + 16;
    }

    internal static unsafe void* PublishValueData(SRtdMsgPublishValue_V2* c)
    {
        return (void*)((nint)c + 16);
    }

    internal static unsafe void* PublishValueDataConst(SRtdMsgPublishValue_V2* c)
    {
        return (void*)((nint)c + 16);
    }

    /// <summary>
    /// The type byte is at offset 12 and the size is a little-endian 24-bit value in bytes 13..15.
    /// Example: bytes 0x10, 0x02, 0x00 give 0x000210 = 528. A zero size yields a null pointer and
    /// length 0, and true is returned in every case.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool PublishValueGet(SRtdMsgPublishValue_V2* c, ESfTypeID* typeID, SF.MemBlock.TView* dataView)
    {
        *(byte*)typeID = *(byte*)((nint)c + 12);
        uint size = ((uint)(*(byte*)((nint)c + 15)) << 8 | *(byte*)((nint)c + 14)) << 8 | *(byte*)((nint)c + 13);
        void* data = size != 0u ? ((void*)((nint)c + 16)) : ((void*)0);
        *(int*)dataView = (int)data;
        uint value = (data != null) ? size : 0u;
        *(int*)((nint)dataView + 4) = (int)value;
        return true;
    }

    /// <summary>
    /// Adds 16 with no upper limit, unlike PublishValueMsgSize and TopicValueMsgSize.
    /// </summary>
    internal static uint StatusMsgSize(uint dataSize)
    {
        return dataSize + 16;
    }

    /// <summary>
    /// The int at offset 16 of the gv plus 17; for example 5 gives 22.
    /// </summary>
    internal static unsafe uint StatusTextMsgSize(std.gv* statusText)
    {
        return (uint)(*(int*)((nint)statusText + 16) + 17);
    }

    internal static uint ErrorMsgSize(uint dataSize)
    {
        return dataSize + 16;
    }

    internal static unsafe uint ErrorTextMsgSize(std.gv* errorText)
    {
        return (uint)(*(int*)((nint)errorText + 16) + 17);
    }

    internal static uint TopicRqDataMsgSize(uint dataSize)
    {
        return dataSize + 16;
    }

    internal static unsafe uint TopicRqStringMsgSize(std.gv* topic)
    {
        return (uint)(*(int*)((nint)topic + 16) + 17);
    }

    /// <summary>
    /// Same 24-bit cap and 16-byte header as PublishValueMsgSize.
    /// </summary>
    internal static uint TopicValueMsgSize(uint dataSize)
    {
        if (dataSize > 16777215)
        {
            return 0u;
        }

        return dataSize + 16;
    }

    internal static unsafe void* TopicValueData(SRtdMsgTopicValue_V2* c)
    {
        return (void*)((nint)c + 16);
    }

    internal static unsafe void* TopicValueDataConst(SRtdMsgTopicValue_V2* c)
    {
        return (void*)((nint)c + 16);
    }

    /// <summary>
    /// Decodes the same layout as PublishValueGet: type at 12, 24-bit little-endian size in 13..15,
    /// data at 16, null view when the size is zero.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool TopicValueGet(SRtdMsgTopicValue_V2* c, ESfTypeID* typeID, SF.MemBlock.TView* dataView)
    {
        *(byte*)typeID = *(byte*)((nint)c + 12);
        uint size = ((uint)(*(byte*)((nint)c + 15)) << 8 | *(byte*)((nint)c + 14)) << 8 | *(byte*)((nint)c + 13);
        void* data = size != 0u ? ((void*)((nint)c + 16)) : ((void*)0);
        *(int*)dataView = (int)data;
        uint value = (data != null) ? size : 0u;
        *(int*)((nint)dataView + 4) = (int)value;
        return true;
    }

    [SpecialName]
    internal unsafe static RtdQueueMsgFactory* MsgFactoryAssign(RtdQueueMsgFactory* c, RtdQueueMsgFactory* A_0) => c;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnBakIsConnected(RtdConnectionBase_BAK* c)
    {
        // The connection value at offset 0 must be non-zero and accepted by hch; zero
        // short-circuits, so hch is never called with 0.
        uint connection = *(uint*)c;
        if (connection == 0 || !hch(connection))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Message header as written here: connection handle at offset 0, message ID at 2 and the
    /// MsCounter value at 4. A null message is skipped.
    /// </summary>
    internal static unsafe void ConnBakInitMsg(RtdConnectionBase_BAK* c, SRtdMsg* pMsg, ERtdMsgID msgID)
    {
        if (pMsg != null)
        {
            *(ushort*)((nint)pMsg + 2) = (ushort)msgID;
            *(ushort*)pMsg = *(ushort*)((nint)c + 4);
            *(int*)((nint)pMsg + 4) = (int)MsCounter();
        }
    }

    /// <summary>
    /// Sets both timestamps to the same counter value; ConnBakTouch later advances only offset 36,
    /// so offset 40 keeps the value set here.
    /// </summary>
    internal static unsafe void ConnBakResetTimers(RtdConnectionBase_BAK* c)
    {
        uint now = MsCounter();
        *(int*)((nint)c + 40) = (int)now;
        *(int*)((nint)c + 36) = (int)now;
    }

    internal static unsafe void ConnBakTouch(RtdConnectionBase_BAK* c)
    {
        *(int*)((nint)c + 36) = (int)MsCounter();
    }

    /// <summary>
    /// Frees the 8-byte block at offset 44 and zeroes the field, so a second call finds 0 and
    /// returns false. ConnBakReleaseLarge does the same for the 128-byte block at offset 48.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnBakReleaseSmall(RtdConnectionBase_BAK* c)
    {
        uint pointer = (uint)(*(int*)((nint)c + 44));
        if (pointer != 0)
        {
            delete((void*)pointer, 8u);
            *(int*)((nint)c + 44) = 0;
            return true;
        }

        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnBakReleaseLarge(RtdConnectionBase_BAK* c)
    {
        uint pointer = (uint)(*(int*)((nint)c + 48));
        if (pointer != 0)
        {
            delete((void*)pointer, 128u);
            *(int*)((nint)c + 48) = 0;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Zeroes the three bytes at offsets 8, 9 and 10.
    /// </summary>
    internal static unsafe SRtdMsgDisconnectRq* DisconnectRqInit(SRtdMsgDisconnectRq* c)
    {
        *(short*)((nint)c + 8) = 0;
        *(sbyte*)((nint)c + 8 + 2) = 0;
        return c;
    }

    internal static unsafe ushort ConnExtGetHandle(RtdConnectionBaseExt* c)
    {
        return *(ushort*)((nint)c + 4);
    }

    internal static unsafe void ConnExtSetHandle(RtdConnectionBaseExt* c, ushort connHandle)
    {
        *(ushort*)((nint)c + 4) = connHandle;
    }

    /// <summary>
    /// Same test as ConnBakIsConnected on the value at offset 0. ConnExtIsConnected adds hcn, and
    /// ConnExtIsV2 adds hcg of at least 2.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnExtIsValid(RtdConnectionBaseExt* c)
    {
        uint connection = (uint)(*(int*)c);
        if (connection == 0 || !hch(connection))
        {
            return false;
        }

        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnExtIsConnected(RtdConnectionBaseExt* c)
    {
        uint connection = *(uint*)c;
        if (connection != 0 && hch(connection))
        {
            return hcn(*(int*)c);
        }

        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnExtIsV2(RtdConnectionBaseExt* c)
    {
        uint connection = (uint)(*(int*)c);
        if (connection != 0)
        {
            if (hch(connection) && hcg(*(int*)c) >= 2u)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The V2 path with msgSizeV2 is taken only when tryV2 is set and the connection passes
    /// ConnExtIsV2; otherwise gzu builds a message without a size when tryV0 is set. With neither
    /// path usable, null is returned.
    /// </summary>
    internal static unsafe SRtdMsg* ConnExtAllocMsg(RtdConnectionBaseExt* c, ERtdMsgID msgID, uint msgSizeV2, [MarshalAs(UnmanagedType.U1)] bool tryV0, [MarshalAs(UnmanagedType.U1)] bool tryV2)
    {
        if (tryV2 && ConnExtIsV2(c))
        {
            return gzw(c, msgID, msgSizeV2);
        }

        if (tryV0)
        {
            return gzu(c, msgID);
        }

        return (SRtdMsg*)0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnExtSendMsg(RtdConnectionBaseExt* c, [MarshalAs(UnmanagedType.U1)] bool flush)
    {
        // Byte 33 takes precedence and sends through gzv with the flush flag; byte 34 is checked
        // only when byte 33 is clear, and gzx ignores flush. With both clear, nothing is sent and
        // false is returned.
        if (*(byte*)((nint)c + 33) != 0)
        {
            return gzv(c, flush);
        }

        if (*(byte*)((nint)c + 34) != 0)
        {
            return gzx(c);
        }

        return false;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnExtHasPending(RtdConnectionBaseExt* c)
    {
        // A non-zero int at offset 12 counts as pending work.
        return *(int*)((nint)c + 12) != 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ConnExtIsReady(RtdConnectionBaseExt* c)
    {
        // Ready means pending work plus a connection that passes both the hch and hcn checks, the
        // same checks ConnExtIsConnected makes.
        if (ConnExtHasPending(c))
        {
            uint connection = (uint)(*(int*)c);
            if (connection != 0 && hch(connection))
            {
                if (hcn(*(int*)c))
                {
                    return true;
                }
            }
        }

        return false;
    }
}
