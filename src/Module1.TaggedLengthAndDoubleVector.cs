internal unsafe partial class Module1
{
    /// <summary>
    /// The tag byte at 0 picks how the ushort at 2 becomes a length. With value 10: tag 5 gives 9,
    /// tag 6 gives 10/2 - 1 = 4, and tag 7 or any other tag gives 10. For tag 5, a value of 0 wraps
    /// to 4294967295.
    /// </summary>
    internal static unsafe uint dnf(jj* c) {
        int kind;
        kind = *(byte*)c;
        switch (kind) {
            case 5:
                return *(ushort*)((nint)c + 2) - 1u;

            case 6:
                return ((uint)(*(ushort*)((nint)c + 2)) >> 1) - 1u;

            case 7:
                return *(ushort*)((nint)c + 2);
        }

        return *(ushort*)((nint)c + 2);
    }

    /// <summary>
    /// Clears the tag, the byte at 1 and the ushort at 2.
    /// </summary>
    internal static unsafe jj* dni(jj* c) {
        *(sbyte*)c = 0;
        *(sbyte*)((nint)c + 1) = 0;
        *(short*)((nint)c + 2) = 0;
        return c;
    }

    internal static unsafe void dnj(std.jk* c, double* _Val) {
        eta(c, _Val);
    }

    internal static unsafe void dnk(std.jk* c) {
        dzt(c);
    }

    /// <summary>
    /// Zeroes three ints and returns c.
    /// </summary>
    internal static unsafe std.jk* dnl(std.jk* c) {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;
        return c;
    }
}
