internal partial class Module1 {
    internal static unsafe std.gv* dfz(RtdTopicDesignator* c) {
        return (std.gv*)c;
    }

    /// <summary>
    /// Runs dgc, dgd and dgb on s in that order. dge below is the same sequence without dgb.
    /// </summary>
    internal static unsafe void dga(RtdTopicDesignator* c, std.gv* s) {
        dgc(c, s);
        dgd(c, s);
        dgb(c, s);
    }

    /// <summary>
    /// 32 is the space character: dxj finds its position from index 0, ehr is given 0 and that
    /// position, and the result goes to dxy together with s.
    /// </summary>
    internal static unsafe void dgd(RtdTopicDesignator* c, std.gv* s) {
        std.gv* part;

        uint position = dxj(s, 32, 0);
        part = ehr(s, (uint)(0), position);
        dxy(s, part);
    }

    internal static unsafe void dge(RtdTopicDesignator* c, std.gv* s) {
        dgc(c, s);
        dgd(c, s);
    }
}
