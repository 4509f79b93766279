/*
 * Provides low-level helpers over raw memory layouts in which pointers are stored as 32-bit ints.
 * Typed array allocators check an element count against a per-type maximum, multiply it by the
 * element size, and send blocks of 4096 bytes or more to gff and smaller ones to @new. Other
 * helpers zero three-word (first, last, end) triples or two-word pairs, grow and reserve buffers,
 * free buffers, and compare elements. Number routines parse decimal text between two pointers and
 * format integers right to left into caller buffers. Reserve code first checks the maximum
 * capacity, then allocates and resets the triple; grow code derives the new capacity from that
 * same maximum.
 */
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Zeroes only the first int of the object and returns the same pointer, so it can be chained
    /// into construction.
    /// </summary>
    internal static std.ex* eik(std.ex* c)
    {
        *(int*)c = 0;

        return c;
    }

    internal static std.nr* hjg(std.ji* c)
        => (std.nr*)c;

    internal static std.pr* fcf(std.ji* c)
        => (std.pr*)c;

    /// <summary>
    /// Allocates room for _Count 20-byte elements. The limit 214748364 is the largest count whose
    /// byte size fits in a uint: 214748364 * 20 = 4294967280. Larger counts go to cgx before the
    /// multiplication.
    /// </summary>
    internal static std.nq* fcg(std.pq* c, uint _Count)
    {
        if (_Count > 214748364U)
            cgx();

        var _Count_bytes = _Count * 20U;

        void* _Ptr;

        // A zero count yields null rather than an allocation; large blocks use gff and small ones
        // @new.
        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.nq*)_Ptr;
    }

    internal static uint* fch(uint* _Val) => _Val;

    /// <summary>
    /// Resets the three words first, last and end to zero, which describes an empty buffer with no
    /// storage.
    /// </summary>
    internal static std.aev* fci(std.aev* c)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;
        ((int*)c)[2] = 0;

        return c;
    }

    /// <summary>
    /// The first word holds the data start; adding _Pos gives the address of element _Pos in a
    /// double array, with no bounds check here.
    /// </summary>
    internal static double* fcj(std.jk* c, uint _Pos)
        => (double*)*(int*)c + _Pos;

    /// <summary>
    /// Element count is (last - first) &gt;&gt; 3 for 8-byte elements. For first 0x1000 and last
    /// 0x1018 this gives 24 &gt;&gt; 3 = 3.
    /// </summary>
    internal static uint fck(std.jk* c)
        => (uint)(((int*)c)[1] - ((int*)c)[0] >> 3);

    internal static std.rv* fcl(std.rv* c)
        => c;

    /// <summary>
    /// Calls chl when the second word equals the maximum from fgd (97612893).
    /// </summary>
    internal static void fcm(std.jl* c)
    {
        if ((int)fgd(c) == ((int*)c)[1])
            chl();
    }

    /// <summary>
    /// Passes the first word and the container itself to gtq to fill d, then returns d so the
    /// caller can use it in the same expression.
    /// </summary>
    internal static std.pg* fcn(std.jl* c, std.pg* d)
    {
        gtq(d, *(int*)c, (std.ps*)c);

        return d;
    }

    /// <summary>
    /// Fills d through hbe with the first word and an offset of 0.
    /// </summary>
    internal static std.aew* fcp(std.jm* c, std.aew* d)
    {
        hbe(d, *(int*)c, 0);

        return d;
    }

    /// <summary>
    /// Same check as fcm, against fgh's maximum of 178956970.
    /// </summary>
    internal static void fcr(std.jp* c)
    {
        if ((int)fgh(c) == ((int*)c)[1])
            chl();
    }

    /// <summary>
    /// 24-byte element allocator. 178956970 * 24 = 4294967280 still fits in a uint, while one
    /// element more would not.
    /// </summary>
    internal static std.ns* fct(std.pv* c, uint _Count)
    {
        if (_Count > 178956970U)
            cgx();

        var _Count_bytes = _Count * 24U;

        void* _Ptr;

        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.ns*)_Ptr;
    }

    internal static std.aex* fcu(std.aex* c)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;
        ((int*)c)[2] = 0;

        return c;
    }

    internal static std.pw* fcv(std.pw* c)
        => c;

    internal static std.aey* fcw(std.aey* c)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;
        ((int*)c)[2] = 0;

        return c;
    }

    /// <summary>
    /// Reserve: calls fgi when the requested capacity exceeds fgl's maximum, then fgj allocates and
    /// resets the triple.
    /// </summary>
    internal static void fcx(std.jb* c, uint _Newcapacity)
    {
        if (_Newcapacity > fgl(c))
            fgi();

        fgj(c, _Newcapacity);
    }

    internal static std.px* fcy(std.px* c)
        => c;

    /// <summary>
    /// Fills d through hbf with the first word and an offset of 0.
    /// </summary>
    internal static std.aez* fcz(std.dh* c, std.aez* d)
    {
        hbf(d, *(int*)c, 0);

        return d;
    }

    internal static std.pr* fdb(std.jv* c)
        => (std.pr*)c;

    /// <summary>
    /// Same maximum-count check, using fgn.
    /// </summary>
    internal static void fdc(std.jv* c)
    {
        if ((int)fgn(c) == ((int*)c)[1])
            chl();
    }

    /// <summary>
    /// Same 24-byte allocation scheme as fct.
    /// </summary>
    internal static std.nu* fdd(std.pz* c, uint _Count)
    {
        if (_Count > 178956970U)
            cgx();

        var _Count_bytes = _Count * 24U;

        void* _Ptr;

        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.nu*)_Ptr;
    }

    internal static std.nx* hjq(std.jw* c)
        => (std.nx*)c;

    internal static std.pu* fde(std.jw* c)
        => (std.pu*)c;

    /// <summary>
    /// 44-byte element allocator. 97612893 * 44 = 4294967292 is the largest product that fits in a
    /// uint.
    /// </summary>
    internal static std.nw* fdg(std.qa* c, uint _Count)
    {
        if (_Count > 97612893U)
            cgx();

        var _Count_bytes = _Count * 44U;

        void* _Ptr;

        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.nw*)_Ptr;
    }

    internal static std.acg* fdh(std.acg* c)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;
        ((int*)c)[2] = 0;

        return c;
    }

    /// <summary>
    /// Forwards the element pointer and the container base to ham to build d.
    /// </summary>
    internal static std.jx* fdi(std.jy* c, std.jx* d, RtdTopicDesignator* _Ptr)
    {
        ham(d, _Ptr, (std._Container_base0*)c);

        return d;
    }

    internal static std.qb* fdj(std.qb* c)
        => c;

    /// <summary>
    /// Strict-weak ordering on records. It compares the ushort at offset 0 first, and the uint at
    /// offset 4 only when those are equal. Example: (3, 9) &lt; (4, 1) because 3 &lt; 4; (3, 2)
    /// &lt; (3, 9) because 2 &lt; 9; equal records return false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fdk(std.qd* c, RtdSubscriptionRecord* _Left, RtdSubscriptionRecord* _Right)
    {
        ushort _Lefttopicid = *(ushort*)_Left;
        ushort _Righttopicid = *(ushort*)_Right;

        if (_Lefttopicid < _Righttopicid)
            return true;
        else if (_Lefttopicid == _Righttopicid)
            return ((uint*)_Left)[1] < ((uint*)_Right)[1];
        else
            return false;
    }

    internal static std.qd* fdl(std.ka* c)
        => (std.qd*)c;

    internal static std.ny* fdm(std.qc* c, uint _Count)
    {
        if (_Count > 178956970U)
            cgx();

        var _Count_bytes = _Count * 24U;

        void* _Ptr;

        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.ny*)_Ptr;
    }

    internal static RtdSubscriptionRecord* fdn(RtdSubscriptionRecord* _Val)
        => _Val;

    /// <summary>
    /// Delegates the less-than test entirely to err.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fdp(std.pu* c, std.gv* _Left, std.gv* _Right)
        => err(_Left, _Right);

    internal static std.pu* fdq(std.kh* c)
        => (std.pu*)c;

    internal static void fdr(std.kh* c)
    {
        if ((int)fgs(c) == ((int*)c)[1])
            chl();
    }

    /// <summary>
    /// Same 44-byte scheme as fdg.
    /// </summary>
    internal static std.oa* fds(std.qe* c, uint _Count)
    {
        if (_Count > 97612893U)
            cgx();

        var _Count_bytes = _Count * 44U;

        void* _Ptr;

        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.oa*)_Ptr;
    }

    internal static std.qg* fdu(std.ki* c)
        => (std.qg*)c;

    internal static void fdv(std.ki* c)
    {
        if ((int)fgu(c) == ((int*)c)[1])
            chl();
    }

    /// <summary>
    /// Same 24-byte scheme as fct.
    /// </summary>
    internal static std.oc* fdw(std.qf* c, uint _Count)
    {
        if (_Count > 178956970U)
            cgx();

        var _Count_bytes = _Count * 24U;

        void* _Ptr;

        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.oc*)_Ptr;
    }

    internal static std.pr* fdy(std.km* c)
        => (std.pr*)c;

    internal static void fdz(std.km* c)
    {
        if ((int)fgw(c) == ((int*)c)[1])
            chl();
    }

    /// <summary>
    /// Same 24-byte scheme as fct.
    /// </summary>
    internal static std.oe* fea(std.qh* c, uint _Count)
    {
        if (_Count > 178956970U)
            cgx();

        var _Count_bytes = _Count * 24U;

        void* _Ptr;

        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.oe*)_Ptr;
    }

    internal static std.qg* feb(std.kp* c)
        => (std.qg*)c;

    /// <summary>
    /// 16-byte element allocator: 268435455 * 16 = 4294967280.
    /// </summary>
    internal static std.og* fec(std.qj* c, uint _Count)
    {
        if (_Count > 268435455U)
            cgx();

        var _Count_bytes = _Count * 16U;

        void* _Ptr;

        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.og*)_Ptr;
    }

    internal static ushort* fed(ushort* _Val)
        => _Val;

    /// <summary>
    /// Fills d through hbg with the first word and an offset of 0.
    /// </summary>
    internal static std.afd* fee(std.dd* c, std.afd* d)
    {
        hbg(d, *(int*)c, 0);

        return d;
    }

    /// <summary>
    /// Plain less-than on ushort values, usable as a sort comparer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool feg(std.qg* c, ushort* _Left, ushort* _Right)
        => *_Left < *_Right;

    internal static void feh(std.kt* c)
    {
        if ((int)fhb(c) == ((int*)c)[1])
            chl();
    }

    /// <summary>
    /// Same 24-byte scheme as fct.
    /// </summary>
    internal static std.oi* fej(std.qk* c, uint _Count)
    {
        if (_Count > 178956970U)
            cgx();

        var _Count_bytes = _Count * 24U;

        void* _Ptr;

        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.oi*)_Ptr;
    }

    /// <summary>
    /// Case-insensitive ordering. It returns true when the text of s1 sorts before that of s2 under
    /// _stricmp, and false for strings that differ only in letter case.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fel(ht.ci_less* c, std.gv* s1, std.gv* s2)
    {
        sbyte* rightChars = ehw((std.pc*)s2);

        return _stricmp(ehw((std.pc*)s1), rightChars) < 0;
    }

    internal static ht.ci_less* fem(std.lj* c)
        => (ht.ci_less*)c;

    internal static void fen(std.lj* c)
    {
        if ((int)fhd(c) == ((int*)c)[1])
            chl();
    }

    /// <summary>
    /// Same 44-byte scheme as fdg.
    /// </summary>
    internal static std.rs* feo(std.pt* c, uint _Count)
    {
        if (_Count > 97612893U)
            cgx();

        var _Count_bytes = _Count * 44U;

        void* _Ptr;

        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.rs*)_Ptr;
    }

    /// <summary>
    /// Same empty-triple reset as fci.
    /// </summary>
    internal static std.acr* fep(std.acr* c)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;
        ((int*)c)[2] = 0;

        return c;
    }

    internal static std.qm* feq(std.qm* c)
        => c;

    internal static std.afg* fer(std.afg* c)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;
        ((int*)c)[2] = 0;

        return c;
    }

    internal static std.qp* fet(std.qp* c)
        => c;

    internal static std.afi* feu(std.afi* c)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;
        ((int*)c)[2] = 0;

        return c;
    }

    /// <summary>
    /// Does nothing with its two byte pointers.
    /// </summary>
    internal static void fev(std.lo* c, byte* A_0, byte* A_1)
    {
    }

    /// <summary>
    /// Reserve for a byte buffer: calls fhe past fhh's maximum (2147483647), then fhf allocates.
    /// </summary>
    internal static void few(std.lo* c, uint _Newcapacity)
    {
        if (_Newcapacity > fhh(c))
            fhe();

        fhf(c, _Newcapacity);
    }

    internal static std.qr* fey(std.qr* c)
        => c;

    internal static std.acu* fez(std.acu* c)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;
        ((int*)c)[2] = 0;

        return c;
    }

    internal static std.qu* ffa(std.qu* c)
        => c;

    internal static std.afj* ffb(std.afj* c)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;
        ((int*)c)[2] = 0;

        return c;
    }

    internal static std.qw* ffc(std.qw* c)
        => c;

    internal static std.acw* ffd(std.acw* c)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;
        ((int*)c)[2] = 0;

        return c;
    }

    internal static std.qx* ffe(std.qx* c)
        => c;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool fff(std.pr* c, uint* _Left, uint* _Right)
        => *_Left < *_Right;

    /// <summary>
    /// Same empty-triple reset as fci.
    /// </summary>
    internal static std.adb* ffg(std.adb* c)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;
        ((int*)c)[2] = 0;

        return c;
    }

    /// <summary>
    /// Reserve for 24-byte elements: calls fhi past fhk's maximum, then fhj allocates.
    /// </summary>
    internal static void ffh(std.hi* c, uint _Newcapacity)
    {
        if (_Newcapacity > fhk(c))
            fhi();

        fhj(c, _Newcapacity);
    }

    /// <summary>
    /// Reinterprets the first word as a char pointer.
    /// </summary>
    internal static sbyte* ffi(std.cg* c)
        => (sbyte*)*(int*)c;

    internal static void ffj(std.ml* c, int _Off)
    {
    }

    /// <summary>
    /// Same 20-byte scheme as fcg.
    /// </summary>
    internal static std.ot* ffk(std.rf* c, uint _Count)
    {
        if (_Count > 214748364U)
            cgx();

        var _Count_bytes = _Count * 20U;

        void* _Ptr;

        if (_Count_bytes == 0)
            _Ptr = null;
        else if (_Count_bytes >= 4096)
            _Ptr = gff(_Count_bytes);
        else
            _Ptr = @new(_Count_bytes);

        return (std.ot*)_Ptr;
    }

    internal static uint ffm(std.gw* c)
        => 2147483646U;

    internal static std.rk* ffo(std.rk* c)
        => c;

    /// <summary>
    /// Three-way comparison through fsp. Each side passes its character data from ehw and its
    /// length from the uint at offset 16.
    /// </summary>
    internal static int ffq(std.gv* c, std.gv* _Right)
        => fsp(ehw((std.pc*)c), ((uint*)c)[4], ehw((std.pc*)_Right), ((uint*)_Right)[4]);

    /// <summary>
    /// Same inputs as ffq, but fsq returns a bool result instead of an ordering.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ffr(std.gv* c, std.gv* _Right)
        => fsq(ehw((std.pc*)c), ((uint*)c)[4], ehw((std.pc*)_Right), ((uint*)_Right)[4]);

    internal static uint ffs(std.gv* c)
        => 2147483647U;

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool ffu(sbyte _Left, sbyte _Right)
        => _Left == _Right;

    /// <summary>
    /// Frees the buffer whose address is in the second word, passing the element size 24; a zero
    /// address is skipped. The pattern repeats through fgb with sizes 24 or 44.
    /// </summary>
    internal static void ffv(std.aec* c)
    {
        uint _Ptr = ((uint*)c)[1];

        if (_Ptr != 0)
            delete(_Ptr, 24U);
    }

    internal static void ffw(std.aee* c)
    {
        uint _Ptr = ((uint*)c)[1];

        if (_Ptr != 0)
            delete(_Ptr, 24U);
    }

    internal static void ffx(std.aeg* c)
    {
        uint _Ptr = ((uint*)c)[1];

        if (_Ptr != 0)
            delete(_Ptr, 24U);
    }

    /// <summary>
    /// Same as ffv, but with element size 44.
    /// </summary>
    internal static void ffy(std.aei* c)
    {
        uint _Ptr = ((uint*)c)[1];

        if (_Ptr != 0)
            delete(_Ptr, 44U);
    }

    internal static void ffz(std.aem* c)
    {
        uint _Ptr = ((uint*)c)[1];

        if (_Ptr != 0)
            delete(_Ptr, 24U);
    }

    internal static void fga(std.aep* c)
    {
        uint _Ptr = ((uint*)c)[1];

        if (_Ptr != 0)
            delete(_Ptr, 24U);
    }

    internal static void fgb(std.aer* c)
    {
        uint _Ptr = ((uint*)c)[1];

        if (_Ptr != 0)
            delete(_Ptr, 44U);
    }

    internal static std.pr* fgc(std.adf* c)
        => (std.pr*)c;

    internal static std.ps* hji(std.jl* c)
        => (std.ps*)c;

    internal static uint fgd(std.jl* c)
        => 97612893U;

    internal static uint fgh(std.jp* c)
        => 178956970U;

    /// <summary>
    /// Allocates room for _Newcapacity 56-byte nodes through fux. It sets first and last to the
    /// start, so the buffer is empty, and end to start + capacity * 56.
    /// </summary>
    internal static void fgj(std.jb* c, uint _Newcapacity)
    {
        RtdObject.VariantNode* d = fux((std.px*)c, _Newcapacity);

        ((int*)c)[0] = (int)d;
        ((int*)c)[1] = (int)d;
        ((int*)c)[2] = (int)((byte*)d + _Newcapacity * 56U);
    }

    /// <summary>
    /// Growth policy: the capacity grows by half. Old capacity 10 gives 15, or the requested size
    /// when that is larger (20 requested gives 20). When old &gt; max - half, the method returns
    /// the maximum, so half + old never exceeds it. Example: old 60000000, max 76695844, max - half
    /// = 46695844, so the result is 76695844.
    /// </summary>
    internal static uint fgk(std.jb* c, uint _Newsize)
    {
        var _Oldcapacity = (uint)((((int*)c)[2] - ((int*)c)[0]) / 56);
        var _Masscapacity = fgl(c);
        var _Half = _Oldcapacity >> 1;

        if (_Oldcapacity > _Masscapacity - _Half)
            return _Masscapacity;

        var _New = _Half + _Oldcapacity;

        return _New < _Newsize ? _Newsize : _New;
    }

    /// <summary>
    /// 76695844 * 56 = 4294967264 is the largest count whose byte size fits in a uint.
    /// </summary>
    internal static uint fgl(std.jb* c)
        => 76695844U;

    internal static std.pr* fgm(std.adi* c)
        => (std.pr*)c;

    internal static uint fgn(std.jv* c)
        => 178956970U;

    internal static std.pu* fgo(std.adj* c)
        => (std.pu*)c;

    internal static std.qd* fgq(std.adk* c)
        => (std.qd*)c;

    internal static std.pu* fgr(std.adl* c)
        => (std.pu*)c;

    internal static uint fgs(std.kh* c)
        => 97612893U;

    internal static std.qg* fgt(std.adm* c)
        => (std.qg*)c;

    internal static uint fgu(std.ki* c)
        => 178956970U;

    internal static std.pr* fgv(std.adn* c)
        => (std.pr*)c;

    internal static uint fgw(std.km* c)
        => 178956970U;

    internal static std.qg* fgx(std.ado* c)
        => (std.qg*)c;

    internal static uint fhb(std.kt* c)
        => 178956970U;

    internal static ht.ci_less* fhc(std.adu* c)
        => (ht.ci_less*)c;

    internal static uint fhd(std.lj* c)
        => 97612893U;

    /// <summary>
    /// Same layout as fgj, but for 1-byte elements: end is start + _Newcapacity.
    /// </summary>
    internal static void fhf(std.lo* c, uint _Newcapacity)
    {
        byte* _Ptr = fwp((std.qr*)c, _Newcapacity);

        ((int*)c)[0] = (int)_Ptr;
        ((int*)c)[1] = (int)_Ptr;
        ((int*)c)[2] = (int)(_Ptr + _Newcapacity);
    }

    /// <summary>
    /// Same 1.5x growth as fgk, but measured in bytes, with fhh's maximum.
    /// </summary>
    internal static uint fhg(std.lo* c, uint _Newsize)
    {
        uint _Oldcapacity = (uint)(((int*)c)[2] - ((int*)c)[0]);
        uint _Masscapacity = fhh(c);
        uint _Half = _Oldcapacity >> 1;

        if (_Oldcapacity > _Masscapacity - _Half)
            return _Masscapacity;

        uint _New = _Half + _Oldcapacity;

        return _New < _Newsize ? _Newsize : _New;
    }

    internal static uint fhh(std.lo* c)
        => 2147483647U;

    /// <summary>
    /// Same layout as fgj for 24-byte elements allocated through fwv.
    /// </summary>
    internal static void fhj(std.hi* c, uint _Newcapacity)
    {
        std.gv* _Ptr = fwv((std.rc*)c, _Newcapacity);

        ((int*)c)[0] = (int)_Ptr;
        ((int*)c)[1] = (int)_Ptr;
        ((int*)c)[2] = (int)((byte*)_Ptr + _Newcapacity * 24U);
    }

    internal static uint fhk(std.hi* c)
        => 178956970U;

    internal static uint fhm(std.rk* A_0)
        => 2147483647U;

    internal static uint fho(std.rm* A_0)
        => 4294967295U;

    internal static std.pt* hjj(std.jl* c)
        => (std.pt*)c;

    internal static std.pv* hjl(std.jp* c)
        => (std.pv*)c;

    internal static uint fhq(std.pv* A_0)
        => 178956970U;

    /// <summary>
    /// Capacity is (end - first) / 56, the count of node slots, not the count in use.
    /// </summary>
    internal static uint fhs(std.jb* c)
        => (uint)((((int*)c)[2] - ((int*)c)[0]) / 56);

    internal static uint fht(std.px* A_0)
        => 76695844U;

    internal static std.pz* hjp(std.jv* c)
        => (std.pz*)c;

    internal static uint fhu(std.pz* A_0)
        => 178956970U;

    internal static std.qe* hjw(std.kh* c)
        => (std.qe*)c;

    internal static uint fhz(std.qe* A_0)
        => 97612893U;

    internal static std.qf* hjy(std.ki* c)
        => (std.qf*)c;

    internal static uint fib(std.qf* A_0)
        => 178956970U;

    internal static std.qh* hka(std.km* c)
        => (std.qh*)c;

    internal static uint fid(std.qh* A_0)
        => 178956970U;

    internal static std.qk* hke(std.kt* c)
        => (std.qk*)c;

    internal static uint fig(std.qk* A_0)
        => 178956970U;

    internal static std.pt* hkg(std.lj* c)
        => (std.pt*)c;

    internal static uint fii(std.pt* A_0)
        => 97612893U;

    /// <summary>
    /// Capacity in bytes, end minus first.
    /// </summary>
    internal static uint fik(std.lo* c)
        => (uint)(((int*)c)[2] - ((int*)c)[0]);

    internal static uint fil(std.qr* A_0)
        => 4294967295U;

    internal static uint fim(std.rc* A_0)
        => 178956970U;

    internal static std.pv* hkv(std.rw* c)
        => (std.pv*)c;

    internal static std.pz* hky(std.rz* c)
        => (std.pz*)c;

    internal static std.qe* hlc(std.sd* c)
        => (std.qe*)c;

    internal static std.qf* hld(std.se* c)
        => (std.qf*)c;

    internal static std.qh* hle(std.sf* c)
        => (std.qh*)c;

    internal static std.qk* hlg(std.si* c)
        => (std.qk*)c;

    internal static std.pt* hlh(std.sm* c)
        => (std.pt*)c;

    /// <summary>
    /// Parses an int from [begin, end). Any number of leading '-' and '+' may appear: each '-'
    /// flips the sign and '+' is skipped. The first other character starts the digit scan, which
    /// stops at the first non-digit. Examples: "--+42x" gives 42, "-7" gives -7, and empty input or
    /// a leading space gives 0.
    /// </summary>
    internal static int esc(sbyte* begin, sbyte* end)
    {
        int _Num = 0;

        bool isNegative = false;

        for (var current = begin; current != end; current++)
            if (*current == '-')
                isNegative = !isNegative;
            else if (*current != '+')
            {
                for (; current != end; current++)
                {
                    var digit = *current - '0';

                    // The unsigned cast also turns characters below '0' into large values, so one
                    // compare rejects both sides of the digit range.
                    if ((uint)digit > 9U)
                        break;

                    _Num = _Num * 10 + digit;
                }

                break;
            }

        return isNegative ? -_Num : _Num;
    }

    /// <summary>
    /// Same parsing rules as esc, accumulating into a long.
    /// </summary>
    internal static long esd(sbyte* begin, sbyte* end)
    {
        long _Num = 0;

        bool isNegative = false;

        for (var current = begin; current != end; current++)
            if (*current == '-')
                isNegative = !isNegative;
            else if (*current != '+')
            {
                for (; current != end; current++)
                {
                    long digit = *current - '0';

                    if ((ulong)digit > 9UL)
                        break;

                    _Num = _Num * 10 + digit;
                }

                break;
            }

        return isNegative ? -_Num : _Num;
    }

    /// <summary>
    /// Zeroes a two-word object; the tag argument only selects this overload. The same pattern
    /// repeats through fiy.
    /// </summary>
    internal static std.ru* fin(std.ru* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static std.sm* fio(std.sm* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static std.rw* fip(std.rw* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static std.rz* fiq(std.rz* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static std.sa* fir(std.sa* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static std.sc* fis(std.sc* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static std.sd* fit(std.sd* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static std.se* fiu(std.se* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static std.sf* fiv(std.sf* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static std.sh* fiw(std.sh* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static std.si* fix(std.si* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static std.tc* fiy(std.tc* c, std._Zero_then_variadic_args_t _)
    {
        ((int*)c)[0] = 0;
        ((int*)c)[1] = 0;

        return c;
    }

    internal static void fjb(std.cg* _First, std.cg* _Last)
    {
    }

    /// <summary>
    /// Copies the pointer value into the iterator's first word.
    /// </summary>
    internal static void fjc(std.cg* _It, sbyte** _UIt)
    {
        *(int*)_It = *(int*)_UIt;
    }

    /// <summary>
    /// Formats an int as NUL-terminated decimal text, writing right to left from index val_size -
    /// 1. It returns null when the sign, ghe's width and the terminator do not fit in buffSize.
    /// ~val + 1 negates in two's complement.
    /// </summary>
    internal static sbyte* fjd(sbyte* buff, uint buffSize, int val)
    {
        uint val_size = (val < 0 ? 1u : 0u) + ghe(val) + 1;

        if (val_size > buffSize)
            return null;

        var str = &buff[val_size - 1];

        *str = 0;

        bool isNegative = val < 0;

        if (isNegative)
        {
            // int.MinValue has no positive counterpart, so its last digit '8' is written first and
            // the rest continues from -214748364. That value negates to 214748364 and then prints
            // "214748364", giving "-2147483648".
            if (val == int.MinValue)
            {
                *--str = (sbyte)'8';
                val = -214748364;
            }

            val = ~val + 1;
        }

        *--str = (sbyte)((val % 10) + 0x30);

        if ((val /= 10) != 0)
            do
                *--str = (sbyte)((val % 10) + 0x30);
            while ((val /= 10) != 0);

        if (isNegative)
            *--str = 0x2d;

        return str;
    }

    /// <summary>
    /// Unsigned version of fjd, with no sign handling, sized from ghf.
    /// </summary>
    internal static sbyte* fje(sbyte* buff, uint buffSize, uint val)
    {
        uint val_size = ghf(val) + 1;

        if (val_size > buffSize)
            return null;

        var str = &buff[val_size - 1];

        *str = 0;

        *--str = (sbyte)((val % 10) + 0x30);

        if ((val /= 10) != 0)
            do
                *--str = (sbyte)((val % 10) + 0x30);
            while ((val /= 10) != 0);

        return str;
    }

    /// <summary>
    /// Long version of fjd. long.MinValue writes '8', then continues from -922337203685477580, so
    /// the text becomes "-9223372036854775808".
    /// </summary>
    internal static sbyte* fjf(sbyte* buff, uint buffSize, long val)
    {
        uint val_size = (uint)((val < 0 ? 1 : 0) + ghg(val) + 1);

        if (val_size > buffSize)
            return null;

        var str = &buff[val_size - 1];

        *str = 0;

        bool isNegative = val < 0;

        if (isNegative)
        {
            if (val == long.MinValue)
            {
                *--str = (sbyte)'8';
                val = -922337203685477580;
            }

            val = ~val + 1;
        }

        *--str = (sbyte)((val % 10) + 0x30);

        if ((val /= 10) != 0)
            do
                *--str = (sbyte)((val % 10) + 0x30);
            while ((val /= 10) != 0);

        if (isNegative)
            *--str = 0x2d;

        return str;
    }

    /// <summary>
    /// Returns the same address untyped.
    /// </summary>
    internal static void* fjg(SfTimer* src)
    {
        return (void*)src;
    }

    internal static void* fji(RtdServerMultiConnection* src)
    {
        return (void*)src;
    }

    /// <summary>
    /// Stores the two pointer values into the two words of the pair.
    /// </summary>
    internal static std.ec* fjm(std.ec* c, std.og** _Val1, std.og** _Val2)
    {
        ((int*)c)[0] = *(int*)_Val1;
        ((int*)c)[1] = *(int*)_Val2;

        return c;
    }

    /// <summary>
    /// Reinterprets the same address as a uint pointer.
    /// </summary>
    internal static uint* fjn(std.kk* _Val)
        => (uint*)_Val;

    internal static std.eb* fjo(std.eb* c, std.oe** _Val1, std.oe** _Val2)
    {
        ((int*)c)[0] = *(int*)_Val1;
        ((int*)c)[1] = *(int*)_Val2;

        return c;
    }

    internal static ushort* fjp(std.kf* _Val)
        => (ushort*)_Val;

    internal static std.ea* fjq(std.ea* c, std.oc** _Val1, std.oc** _Val2)
    {
        ((int*)c)[0] = *(int*)_Val1;
        ((int*)c)[1] = *(int*)_Val2;

        return c;
    }

    /// <summary>
    /// Reinterprets the same address as a string-object pointer.
    /// </summary>
    internal static std.gv* fjr(std.kc* _Val)
        => (std.gv*)_Val;
}
