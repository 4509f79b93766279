internal unsafe partial class Module1
{
    /// <summary>
    /// Returns the int at offset 4 as unsigned.
    /// </summary>
    internal static unsafe uint dhc(RtdTopicRecordList* c) {
        return (uint)(*(int*)((nint)c + 4));
    }

    internal static unsafe RtdTopicRecord* dhi(RtdTopicRecordList* c, RtdTopicRecord* nextFrom) {
        return dhi(c, (uint)(*(int*)nextFrom));
    }

    /// <summary>
    /// Hands out handles from the counter at 16 and never returns 0. The byte at 20 is set once the
    /// counter wraps: from 0xFFFFFFFF the handle is 0xFFFFFFFF and next is 0, so handle greater
    /// than next sets the flag. After that, handles dhd reports are skipped, and 0 is passed over
    /// by the loop.
    /// </summary>
    internal static unsafe uint dhk(RtdTopicRecordList* c) {
        uint handle;

        while (true) {
            uint next;

            uint current = (uint)(*(int*)((nint)c + 16));
            handle = current;

            next = current + 1;
            *(int*)((nint)c + 16) = (int)(next);
            if (*(byte*)((nint)c + 20) != 0) {
                if (dhd(c, handle)) {
                    continue;
                }
            }
            else {
                int wrapped = (handle) > (next) ? 1 : 0;
                *(sbyte*)((nint)c + 20) = (sbyte)(wrapped);
            }

            if (handle != 0) {
                break;
            }
        }

        return handle;
    }

    internal static unsafe void dhl(std.iu* c) {
        dpe((std.jv*)c);
    }

    internal static unsafe void dhm(std.iv* c) {
        dpj((std.jw*)c);
    }

    /// <summary>
    /// Runs dhp and frees 96 bytes only when bit 0 of A_0 is set; the pointer is returned even
    /// after it was freed.
    /// </summary>
    internal static unsafe void* dhn(RtdTopicRecord* c, uint A_0) {
        dhp(c);
        if ((A_0 & 1) != 0) {
            delete(c, 96);
        }

        return c;
    }
}
