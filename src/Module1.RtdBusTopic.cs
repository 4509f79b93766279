internal unsafe partial class Module1
{
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dhr(RtdBusTopic.CBase* c) {
        // True when the int at offset 40 is non-zero.
        return (byte)(*(int*)((nint)c + 40) != 0 ? 1 : 0) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dhy(RtdBusTopic.CConst* c, SfVariant* value) {
        // Returns true whatever the value is; the value is never read.
        return true;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dia(RtdBusTopic.CDefault* c, std.gv* name) {
        // Returns true whatever the name is.
        return true;
    }

    /// <summary>
    /// A list holds five CBase-shaped members at offsets 0, 80, 160, 224 and 288, plus a counter at
    /// 352, in 360 bytes. This call touches only the first two members.
    /// </summary>
    internal static unsafe void dig(RtdBusTopic.CList* c) {
        dhv((RtdBusTopic.CBase*)c);
        dhv((RtdBusTopic.CBase*)((nint)c + 80));
    }

    /// <summary>
    /// Does nothing unless isPublisher is set; otherwise it reaches only the members at 160 and
    /// 224.
    /// </summary>
    internal static unsafe void dih(RtdBusTopic.CList* c, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isPublisher) {
        if (isPublisher) {
            dhv((RtdBusTopic.CBase*)((nint)c + 160));
            dhv((RtdBusTopic.CBase*)((nint)c + 224));
        }
    }

    /// <summary>
    /// Has the same body as dih: members at 160 and 224, and only for a publisher.
    /// </summary>
    internal static unsafe void dii(RtdBusTopic.CList* c, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool isPublisher) {
        if (isPublisher) {
            dhv((RtdBusTopic.CBase*)((nint)c + 160));
            dhv((RtdBusTopic.CBase*)((nint)c + 224));
        }
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dij(RtdBusTopic.CList* c, RtdTopicRecord* topic) {
        *(int*)((nint)c + 352) = *(int*)((nint)c + 352) + 1;
        if (dht((RtdBusTopic.CBase*)c, topic)) {
            return true;
        }

        if (dht((RtdBusTopic.CBase*)((nint)c + 80), topic)) {
            return true;
        }

        if (dht((RtdBusTopic.CBase*)((nint)c + 160), topic)) {
            return true;
        }

        if (dht((RtdBusTopic.CBase*)((nint)c + 224), topic)) {
            return true;
        }

        dht((RtdBusTopic.CBase*)((nint)c + 288), topic);
        return false;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dik(RtdBusTopic.CList* c, uint topicHandle) {
        *(int*)((nint)c + 352) = *(int*)((nint)c + 352) + -1;
        if (dhu((RtdBusTopic.CBase*)c, topicHandle)) {
            return true;
        }

        if (dhu((RtdBusTopic.CBase*)((nint)c + 80), topicHandle)) {
            return true;
        }

        if (dhu((RtdBusTopic.CBase*)((nint)c + 160), topicHandle)) {
            return true;
        }

        if (dhu((RtdBusTopic.CBase*)((nint)c + 224), topicHandle)) {
            return true;
        }

        dhu((RtdBusTopic.CBase*)((nint)c + 288), topicHandle);
        return false;
    }

    internal static unsafe void dil(RtdBusTopic.CList* c) {
        dhv((RtdBusTopic.CBase*)((nint)c + 160));
        dhv((RtdBusTopic.CBase*)((nint)c + 224));
    }

    /// <summary>
    /// Reinterprets the signed counter as unsigned, so a counter driven to -1 by dik reads as
    /// 4294967295.
    /// </summary>
    internal static unsafe uint dim(RtdBusTopic.CList* c) {
        return (uint)(*(int*)((nint)c + 352));
    }

    internal static unsafe void dio(RtdBusTopic.CConst* c) {
        din((RtdBusTopic.CBase*)c);
    }

    internal static unsafe void dip(RtdBusTopic.CIntervalCounter* c) {
        din((RtdBusTopic.CBase*)c);
    }

    internal static unsafe void diq(RtdBusTopic.CPubSidList* c) {
        din((RtdBusTopic.CBase*)c);
    }

    internal static unsafe void dir(RtdBusTopic.CDefPubSid* c) {
        din((RtdBusTopic.CBase*)c);
    }

    internal static unsafe void dis(RtdBusTopic.CDefault* c) {
        din((RtdBusTopic.CBase*)c);
    }
}
