internal unsafe partial class Module1
{
    /// <summary>
    /// Clears the two ints at offsets 0 and 4 before passing the same pointer to eit, and returns c
    /// so the call can be used as an expression.
    /// </summary>
    internal static unsafe std.jf* dnn(std.jf* c) {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        eit((std.jl*)c);
        return c;
    }

    internal static unsafe void dno(std.jl* c) {
        ete((std.ps*)c, (std.pt*)c);
    }

    /// <summary>
    /// The count at offset 12 is reset only after ecy has run on the same object.
    /// </summary>
    internal static unsafe void dnp(je* c) {
        ecy((ku*)c);
        *(int*)((nint)c + 12) = 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dnq(je* c, SRtdQueueMsg** elem) {
        int hasElement;
        SRtdQueueMsg* head = (SRtdQueueMsg*)(*(int*)c);
        if (head != null) {
            int next = *(int*)((nint)head + 128);
            *(int*)c = next;
            if (next == 0) {
                *(int*)((nint)c + 4) = 0;
            }
        }

        *(int*)elem = (int)head;
        if (head == null) {
            hasElement = 0;
        }
        else {
            hasElement = 1;
        }

        if ((byte)(hasElement) == 0) {
            return false;
        }

        *(int*)((nint)c + 12) = *(int*)((nint)c + 12) + -1;
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dnr(je* c, SRtdQueueMsg* elem) {
        // Links the element in front of the current head, not behind the tail. The tail is set
        // only when the queue was empty, so after pushing A and then B the head is B, B links to
        // A, and the tail stays A.
        if (elem != null) {
            *(int*)((nint)elem + 128) = *(int*)c;
            *(int*)c = (int)elem;
            if (*(int*)((nint)c + 4) == 0) {
                *(int*)((nint)c + 4) = (int)elem;
            }
        }

        *(int*)((nint)c + 12) = *(int*)((nint)c + 12) + 1;
        return true;
    }

    internal static unsafe std.jm* dnt(std.jm* c) {
        eiv((std.fi*)c);
        return c;
    }

    /// <summary>
    /// The first int is read as the address of a node, and the result points 16 bytes into that
    /// node.
    /// </summary>
    internal static unsafe std.jn* dnu(std.jm* c) {
        return (std.jn*)(*(int*)c + 16);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dnv(std.jo* c, std.jo* _Right) {
        return (byte)(((byte)(*(int*)c == *(int*)_Right ? 1 : 0) == 0) ? 1 : 0) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dnw(std.jo* c, std.jo* _Right) {
        return (byte)(*(int*)c == *(int*)_Right ? 1 : 0) != 0;
    }

    internal static unsafe std.jd* dny(std.jd* c) {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        eix((std.jp*)c);
        return c;
    }
}
