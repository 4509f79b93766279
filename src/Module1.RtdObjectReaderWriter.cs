internal unsafe partial class Module1
{
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe RtdServerFacet* dlp(RtdServerFacet* c, RtdServerFacet* other) {
        return c;
    }

    /// <summary>
    /// Clears the int at 16 and the slot returned by hks, then runs csd on the variant at 24 and
    /// dom on the object at 40.
    /// </summary>
    internal static unsafe void dlr(RtdObject.VariantNode* c) {
        *(int*)((nint)c + 16) = 0;
        *hks((std.pc*)c) = 0;
        csd((SfVariant*)((nint)c + 24));
        dom((std.jb*)((nint)c + 40));
    }

    /// <summary>
    /// Zeroes 24 bytes as six ints, which are the three 8-byte fields at 0, 8 and 16 that dmp later
    /// hands to had.
    /// </summary>
    internal static unsafe RtdObject.RawNode* dls(RtdObject.RawNode* c) {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;
        *(int*)((nint)c + 8 + 4) = 0;
        *(int*)((nint)c + 16) = 0;
        *(int*)((nint)c + 16 + 4) = 0;
        return c;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe RtdObject.RawNode* dls(RtdObject.RawNode* c, RtdObject.RawNode* other) {
        *(int*)c = *(int*)other;
        *(int*)((nint)c + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)c + 8) = *(int*)((nint)other + 8);
        *(int*)((nint)c + 8 + 4) = *(int*)((nint)other + 8 + 4);
        *(int*)((nint)c + 16) = *(int*)((nint)other + 16);
        *(int*)((nint)c + 16 + 4) = *(int*)((nint)other + 16 + 4);
        return c;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dlt(RtdObject.RawNode* c) {
        int isEmpty;
        if (*(int*)c != 0 && *(int*)((nint)c + 4) != 0) {
            isEmpty = 0;
        }
        else {
            isEmpty = 1;
        }

        return (byte)(((byte)(isEmpty) == 0) ? 1 : 0) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dlw(RtdObject.RawNode* c) {
        return (byte)(!dlu(c) ? 1 : 0) != 0;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dma(RtdObject.RawNode* c) {
        return (byte)(!dlz(c) ? 1 : 0) != 0;
    }

    internal static unsafe std.gv* dmc(RtdObject.Writer* c) {
        return (std.gv*)c;
    }

    /// <summary>
    /// Takes the length from the int at offset 16 of s and the data from ehw, then passes both to
    /// the three-argument overload.
    /// </summary>
    internal static unsafe RtdObject.Writer* dme(RtdObject.Writer* c, std.gv* s) {
        sbyte* data;

        uint length = (uint)(*(int*)((nint)s + 16));
        data = ehw((std.pc*)s);
        return dme(c, data, length);
    }

    internal static unsafe RtdObject.Writer* dmf(RtdObject.Writer* c, std.gv* val) {
        return dmd(c, val);
    }

    internal static unsafe RtdObject.Writer* dmf(RtdObject.Writer* c, char* val) {
        return dmd(c, val);
    }

    /// <summary>
    /// dmh with false; dmj below is the same call with true.
    /// </summary>
    internal static unsafe RtdObject.Writer* dmh(RtdObject.Writer* c) {
        return dmh(c, false);
    }

    internal static unsafe RtdObject.Writer* dmj(RtdObject.Writer* c) {
        return dmh(c, true);
    }

    /// <summary>
    /// A reader keeps three ints: the start at 0, a second pointer at 4 that begins equal to the
    /// start, and an int at 8 that starts at zero.
    /// </summary>
    internal static unsafe RtdObject.Reader* dmk(RtdObject.Reader* c) {
        *(int*)((nint)c + 4) = 0;
        *(int*)c = 0;
        *(int*)((nint)c + 8) = 0;
        return c;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe RtdObject.Reader* dmk(RtdObject.Reader* c, RtdObject.Reader* other) {
        *(int*)c = *(int*)other;
        *(int*)((nint)c + 4) = *(int*)((nint)other + 4);
        *(int*)((nint)c + 8) = *(int*)((nint)other + 8);
        return c;
    }

    /// <summary>
    /// Points both pointers at the string's data from ehw and clears the int at 8.
    /// </summary>
    internal static unsafe RtdObject.Reader* dmk(RtdObject.Reader* c, std.gv* s) {
        sbyte* data = ehw((std.pc*)s);
        *(int*)((nint)c + 4) = (int)data;
        *(int*)c = (int)data;
        *(int*)((nint)c + 8) = 0;
        return c;
    }

    internal static unsafe void dml(RtdObject.Reader* c) {
        *(int*)((nint)c + 4) = 0;
        *(int*)c = 0;
        *(int*)((nint)c + 8) = 0;
    }

    internal static unsafe void dmm(RtdObject.Reader* c, sbyte* s) {
        *(int*)((nint)c + 4) = (int)s;
        *(int*)c = (int)s;
        *(int*)((nint)c + 8) = 0;
    }

    /// <summary>
    /// Copies the start pointer at 0 back into the pointer at 4, leaving the int at 8 untouched.
    /// </summary>
    internal static unsafe void dmn(RtdObject.Reader* c) {
        *(int*)((nint)c + 4) = *(int*)c;
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dmp(RtdObject.Reader* c, RtdObject.RawNode* node) {
        return had(c, (SfWeakString*)node, (SfWeakString*)((nint)node + 8), (SfWeakString*)((nint)node + 16));
    }

    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dmq(RtdObject.Reader* c, SfWeakString* encName, SfWeakString* valType, SfWeakString* encContent) {
        return had(c, encName, valType, encContent);
    }
}
