internal unsafe partial class Module1
{
    internal static unsafe RtdConnHandleSet* dkx(RtdConnHandleSet* c) {
        dsa((std.iz*)c);
        return c;
    }

    internal static unsafe void dky(RtdConnHandleSet* c) {
        dsg((std.kp*)c);
    }

    /// <summary>
    /// Runs dld and frees the 360 bytes only when bit 0 of A_0 is set. The pointer is returned even
    /// after it was freed, so a caller that set the bit must not use it.
    /// </summary>
    internal static unsafe void* dkz(RtdBusTopic.CList* c, uint A_0) {
        dld(c);
        if ((A_0 & 1) != 0) {
            delete(c, 360);
        }

        return c;
    }

    internal static unsafe void dla(std.ix* c) {
        drl((std.ki*)c);
    }

    internal static unsafe void dlb(std.iy* c) {
        drb((std.kh*)c);
    }

    internal static unsafe void dlc(std.iz* c) {
        dsg((std.kp*)c);
    }
}
