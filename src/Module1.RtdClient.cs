internal unsafe partial class Module1
{
    /// <summary>
    /// A constant 4, which dli uses as the value to test against the peer's range.
    /// </summary>
    internal static unsafe int dle(RtdClient* c) {
        return 4;
    }

    /// <summary>
    /// Returns the ushort at 156 only while dlj holds, and -1 otherwise, so callers can tell a real
    /// zero from an unusable client.
    /// </summary>
    internal static unsafe int dlf(RtdClient* c) {
        int result;

        if (dlj(c)) {
            result = *(ushort*)((nint)c + 156);
        }
        else {
            result = -1;
        }

        return result;
    }

    /// <summary>
    /// Same scheme as dlf, but reads the ushort at 158.
    /// </summary>
    internal static unsafe int dlg(RtdClient* c) {
        int result;

        if (dlj(c)) {
            result = *(ushort*)((nint)c + 158);
        }
        else {
            result = -1;
        }

        return result;
    }

    /// <summary>
    /// Returns the int at 160 while dlj holds, and 0 otherwise.
    /// </summary>
    internal static unsafe uint dlh(RtdClient* c) {
        int result;

        if (dlj(c)) {
            result = *(int*)((nint)c + 160);
        }
        else {
            result = 0;
        }

        return (uint)(result);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dli(RtdClient* c) {
        if (dlj(c)) {
            int upperVersion = *(ushort*)((nint)c + 158);
            if (upperVersion < 4) {
                return false;
            }
        }

        if (dlj(c)) {
            int lowerVersion = *(ushort*)((nint)c + 156);
            if (lowerVersion <= 4) {
                return true;
            }
        }

        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dlj(RtdClient* c) {
        uint handle = (uint)(*(int*)c);
        if (handle != 0) {
            byte valid = (byte)(hch(handle) ? 1 : 0);
            if (valid != 0 && *(byte*)((nint)c + 154) != 0) {
                return true;
            }
        }

        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dlk(RtdClient* c) {
        uint handle = (uint)(*(int*)c);
        if (handle != 0) {
            byte valid = (byte)(hch(handle) ? 1 : 0);
            if (valid != 0 && *(byte*)((nint)c + 155) != 0) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns hco's result for a non-zero handle that hch accepts; otherwise it returns the
    /// all-ones pointer (void*)-1 as the failure value, not null.
    /// </summary>
    internal static unsafe void* dll(RtdClient* c) {
        uint handle = (uint)(*(int*)c);
        if (handle != 0) {
            byte valid = (byte)(hch(handle) ? 1 : 0);
            if (valid != 0) {
                return hco(*(int*)c);
            }
        }

        return (void*)(-1);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dlm(RtdClient* c, uint toutMs) {
        return daa((RtdConnectionBaseExt*)c, toutMs);
    }

    internal static unsafe SRtdMsg* dln(RtdClient* c) {
        return dab((RtdConnectionBaseExt*)c);
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dlo(RtdClient* c) {
        return dac((RtdConnectionBaseExt*)c);
    }
}
