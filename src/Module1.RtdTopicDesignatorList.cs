internal unsafe partial class Module1
{
    /// <summary>
    /// Three ints: element begin at 0, element end at 4, and a third int at 8. Elements are 24
    /// bytes each.
    /// </summary>
    internal static unsafe RtdTopicDesignatorList* dgf(RtdTopicDesignatorList* c) {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;
        return c;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dgg(RtdTopicDesignatorList* c) {
        // Empty exactly when begin equals end.
        return (byte)(*(int*)c == *(int*)((nint)c + 4) ? 1 : 0) != 0;
    }

    internal static unsafe uint dgi(RtdTopicDesignatorList* c) {
        // The byte span divided by 24; a span of 72 bytes gives 3.
        return (uint)((*(int*)((nint)c + 4) - *(int*)c) / 24);
    }

    internal static unsafe RtdTopicDesignator* dgj(RtdTopicDesignatorList* c, uint index) {
        // Index 2 gives begin plus 48; the index is not checked against the count.
        return (RtdTopicDesignator*)((int)(index * 24) + *(int*)c);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dgk(RtdTopicDesignatorList* c, RtdTopicDesignatorList* other) {
        int offset;

        int first = *(int*)c;

        uint index;

        int count = (*(int*)((nint)c + 4) - first) / 24;
        if (count != (*(int*)((nint)other + 4) - *(int*)other) / 24) {
            return false;
        }

        index = 0;
        offset = 0;
        while (index < (uint)((*(int*)((nint)c + 4) - first) / 24)) {
            RtdTopicDesignator* theirs = (RtdTopicDesignator*)(offset + *(int*)other);
            if (!eqp((std.gv*)(offset + first), (std.gv*)theirs)) {
                return false;
            }

            index = index + 1;
            offset = offset + 24;
            first = *(int*)c;
        }

        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dgl(RtdTopicDesignatorList* c, RtdTopicDesignator* value) {
        int first;

        int offset;

        uint index = 0;

        first = *(int*)c;
        offset = 0;
        while (index < (uint)((*(int*)((nint)c + 4) - first) / 24)) {
            RtdTopicDesignator* item = (RtdTopicDesignator*)(offset + first);
            if (eqp((std.gv*)value, (std.gv*)item)) {
                return true;
            }

            index = index + 1;
            offset = offset + 24;
            first = *(int*)c;
        }

        return false;
    }

    internal static unsafe void dgp(RtdTopicDesignatorList* c, RtdTopicDesignator* item) {
        eug((std.jy*)c, item);
    }

    internal static unsafe void dgs(RtdTopicDesignatorList* c) {
        dpu((std.jy*)c);
    }

    internal static unsafe void dgx(RtdTopicDesignatorList* c) {
        ebe((std.jy*)c);
    }
}
