internal unsafe partial class Module1
{
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dmw(std.jh* c, std.jh* _Right) {
        return (byte)(((byte)(*(int*)c == *(int*)_Right ? 1 : 0) == 0) ? 1 : 0) != 0;
    }

    /// <summary>
    /// The first int is a node address, and the result points 16 bytes into that node.
    /// </summary>
    internal static unsafe uint* dmy(std.jh* c) {
        return (uint*)(*(int*)c + 16);
    }

    internal static unsafe std.jg* dmz(std.jg* c) {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        ein((std.ji*)c);
        return c;
    }

    /// <summary>
    /// The head node is read from offset 0, and esx gets the link at head+4. Then all three of the
    /// head's links point back to the head itself and the size at offset 4 is set to 0, which
    /// leaves an empty ring around the head node.
    /// </summary>
    internal static unsafe void dna(std.ji* c) {
        std.nq* head = (std.nq*)(*(int*)c);
        esx((std.nr*)c, (std.pq*)c, *(int*)((nint)head + 4));
        *(int*)((nint)head + 4) = (int)head;
        *(int*)head = (int)head;
        *(int*)((nint)head + 8) = (int)head;
        *(int*)((nint)c + 4) = 0;
    }

    internal static unsafe std.jh* dnc(std.ji* c, std.jh* result) {
        hai(result, *(int*)c, (std.nr*)c);
        return result;
    }

    internal static unsafe void dne(std.ji* c) {
        esy((std.nr*)c, (std.pq*)c);
    }
}
