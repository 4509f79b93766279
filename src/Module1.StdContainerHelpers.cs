internal partial class Module1
{
    /// <summary>
    /// Native routine with no managed body. dxp and dxq pass it a destination, a byte address
    /// inside a container and the container itself, then return the destination themselves and
    /// ignore this result. SuppressUnmanagedCodeSecurity skips the runtime's security stack walk on
    /// each call.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe global::std.cg* hat(global::std.cg* p0, sbyte* p1, global::std._Container_base0* p2);

    /// <summary>
    /// Native routine. dwi and hja call it right after storing a non-null lock pointer; hcu is its
    /// counterpart on the release path in dwh.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void hct(global::SfLock* p0);

    /// <summary>
    /// Native counterpart of hct. Only dwh calls it, and only when the stored lock word is
    /// non-zero.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Unmanaged | System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
    [System.Security.SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void hcu(global::SfLock* p0);

    /// <summary>
    /// Sends a zero-terminated text either to a separate object or to an overload working on c
    /// itself. The byte at offset 7 of c chooses the route, the same flag that dvf tests.
    /// </summary>
    internal static unsafe void dvc(global::hq* c, sbyte* s)
    {
        int t;
        // A non-zero byte at offset 7 sets t to 1. t is only a flag, so the later (byte) cast
        // keeps 0 and 1 unchanged.
        if (*(sbyte*)((nint)c + 7) == 0)
        {
            t = 0;
        }
        else
        {
            t = 1;
        }

        sbyte* d, h;
        int i;
        if ((byte)t != 0)
        {
            int m;
            // When the flag is set, the first 32-bit word of c holds the address of another
            // object, and the text goes there.
            global::std.gv* r = (global::std.gv*)(*(int*)c);
            h = s;
            // Counts bytes up to the terminator. For an empty string the guard skips the loop, so
            // h stays at s and the length is 0; for "abc", h stops three bytes on and m is 3.
            if (*s != 0)
            {
                do
                {
                    h = (sbyte*)((nint)h + 1);
                } while (*h != 0);
            }
            m = (int)((nint)h - (nint)s);
            // The length excludes the terminator, so dxv receives exactly the visible bytes.
            dxv(r, s, (uint)m);
        }
        else
        {
            // Inline case: the same length scan, but the result goes to the four-argument dvc
            // overload rather than to another object.
            d = s;
            if (*s != 0)
            {
                do
                {
                    d = (sbyte*)((nint)d + 1);
                } while (*d != 0);
            }
            i = (int)((nint)d - (nint)s);
            // The trailing true is the only difference from a plain pointer-and-length call; its
            // meaning lies in that overload.
            dvc(c, s, (uint)i, true);
        }
    }

    /// <summary>
    /// Forwards the bytes of s to the four-argument dvd overload. It passes the 32-bit count stored
    /// at offset 16 of s and the data pointer that ehw yields for s.
    /// </summary>
    internal static unsafe void dvd(global::hq* c, global::std.gv* s)
    {
        sbyte* d;
        uint h = (uint)(*(int*)((nint)s + 16));
        d = ehw((global::std.pc*)s);
        dvd(c, d, h, true);
    }

    /// <summary>
    /// Pure forwarder to efx with the same pointer.
    /// </summary>
    internal static unsafe void dve(global::hq* c)
    {
        efx(c);
    }

    /// <summary>
    /// Yields the address of c's bytes using the offset-7 flag from dvc. A zero flag means the
    /// bytes start at c itself; otherwise the first word of c is an object address, and ehw finds
    /// that object's data.
    /// </summary>
    internal static unsafe sbyte* dvf(global::hq* c)
    {
        global::hq* d;
        if ((byte)(*(sbyte*)((nint)c + 7) == 0 ? 1 : 0) != 0)
        {
            d = c;
        }
        else
        {
            d = (global::hq*)ehw((global::std.pc*)(*(int*)c));
        }
        return (sbyte*)d;
    }

    /// <summary>
    /// Address of element _Pos: base word plus _Pos bytes, with no bounds check; base 0x1000 and
    /// _Pos 5 give 0x1005. Addresses in these helpers are stored in 32-bit words, so all of them
    /// rely on 4-byte pointers.
    /// </summary>
    internal static unsafe byte* dvh(global::std.lo* c, uint _Pos)
    {
        return (byte*)(*(int*)c + (int)_Pos);
    }

    /// <summary>
    /// Size in bytes is the second word minus the first; words 0x1000 and 0x1008 give 8. With both
    /// words zero, as after dvm, the size is 0.
    /// </summary>
    internal static unsafe uint dvi(global::std.lo* c)
    {
        return (uint)(*(int*)((nint)c + 4) - *(int*)c);
    }

    /// <summary>
    /// Empties the range by moving the second word back onto the first. The third word and the
    /// memory are left as they are. The comparison only avoids a store when the range is already
    /// empty.
    /// </summary>
    internal static unsafe void dvj(global::std.lo* c)
    {
        uint d = (uint)(*(int*)c);
        if ((int)d != *(int*)((nint)c + 4))
        {
            *(int*)((nint)c + 4) = (int)d;
        }
    }

    /// <summary>
    /// Self-assignment returns c at once without calling evw. Otherwise evw receives _Right's first
    /// word and its byte count, second word minus first.
    /// </summary>
    internal static unsafe global::std.lo* dvk(global::std.lo* c, global::std.lo* _Right)
    {
        if ((nint)c == (nint)_Right)
        {
            return c;
        }
        uint d = (uint)(*(int*)_Right);
        evw(c, d, (uint)(*(int*)((nint)_Right + 4)) - d);
        return c;
    }

    /// <summary>
    /// Pure forwarder to efz.
    /// </summary>
    internal static unsafe void dvl(global::std.lo* c)
    {
        efz(c);
    }

    /// <summary>
    /// Builds c from _Right. All three words are zeroed first, so evy starts on an empty range,
    /// then evy gets _Right's size and the addresses of its two boundary words.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe global::std.lo* dvm(global::std.lo* c, global::std.lo* _Right)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;
        // d is the address of _Right's second word. Together with _Right itself, it gives evy
        // pointers to both ends of the source.
        global::std.lo* d = (global::std.lo*)((nint)_Right + 4);
        evy(c, (uint)(*(int*)d - *(int*)_Right), (byte**)_Right, (byte**)d);
        return c;
    }

    /// <summary>
    /// Default construction: three zero words, which dvi reports as size 0.
    /// </summary>
    internal static unsafe global::std.lo* dvm(global::std.lo* c)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// elt runs first, then the byte at offset 14 is cleared, so that byte is zero when dvn returns
    /// whatever elt left there.
    /// </summary>
    internal static unsafe void dvn(global::SF.MemBlock.lp* c)
    {
        elt(c);
        *(sbyte*)((nint)c + 14) = 0;
    }

    /// <summary>
    /// The byte at offset 14 of c is cleared before egc copies from other, so egc sees it as zero.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal static unsafe global::SF.MemBlock.lp* dvo(global::SF.MemBlock.lp* c, global::SF.MemBlock.lp* other)
    {
        *(sbyte*)((nint)c + 14) = 0;
        egc(c, other);
        return c;
    }

    /// <summary>
    /// The first word is the current element's address, returned as a pointer to a pointer slot.
    /// </summary>
    internal static unsafe global::std.gv** dvq(global::std.lq* c)
    {
        return (global::std.gv**)(*(int*)c);
    }

    /// <summary>
    /// Inequality of the first words: the nested ternaries reduce to *c != *_Right.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dvr(global::std.lr* c, global::std.lr* _Right)
    {
        return (byte)((byte)(*(int*)c == *(int*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Slots are 4 bytes each, so _Pos 3 yields base + 12. No bounds check is made against the end
    /// word.
    /// </summary>
    internal static unsafe global::std.gv** dvs(global::std.ls* c, uint _Pos)
    {
        return (global::std.gv**)((int)(_Pos * 4u) + *(int*)c);
    }

    /// <summary>
    /// Subtraction binds tighter than &gt;&gt;, so this is (end - begin) / 4; 16 bytes give 4
    /// slots.
    /// </summary>
    internal static unsafe uint dvt(global::std.ls* c)
    {
        return (uint)(*(int*)((nint)c + 4) - *(int*)c >> 2);
    }

    /// <summary>
    /// Fills d through gtk with c's end word and c as the owner, then returns the caller's d.
    /// </summary>
    internal static unsafe global::std.lq* dvu(global::std.ls* c, global::std.lq* d)
    {
        gtk(d, *(int*)((nint)c + 4), (global::std._Container_base0*)c);
        return d;
    }

    /// <summary>
    /// Same as dvu but starts from the begin word.
    /// </summary>
    internal static unsafe global::std.lq* dvv(global::std.ls* c, global::std.lq* d)
    {
        gtk(d, *(int*)c, (global::std._Container_base0*)c);
        return d;
    }

    /// <summary>
    /// Empties the slot range by resetting the end word to the begin word; nothing is freed.
    /// </summary>
    internal static unsafe void dvw(global::std.ls* c)
    {
        uint d = (uint)(*(int*)c);
        if ((int)d != *(int*)((nint)c + 4))
        {
            *(int*)((nint)c + 4) = (int)d;
        }
    }

    /// <summary>
    /// Pure forwarder that passes the element pointer on to ewd.
    /// </summary>
    internal static unsafe void dvx(global::std.ls* c, global::std.gv** _Val)
    {
        ewd(c, _Val);
    }

    /// <summary>
    /// Pure forwarder to egk.
    /// </summary>
    internal static unsafe void dvy(global::std.ls* c)
    {
        egk(c);
    }

    /// <summary>
    /// Zero-initializes all three words, so dvt reports 0 slots.
    /// </summary>
    internal static unsafe global::std.ls* dvz(global::std.ls* c)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// Same 4-byte slot indexing as dvs, for a range of a different pointer type.
    /// </summary>
    internal static unsafe global::SfWaitHandleSet.TWaitTask** dwa(global::std.lx* c, uint _Pos)
    {
        return (global::SfWaitHandleSet.TWaitTask**)((int)(_Pos * 4u) + *(int*)c);
    }

    /// <summary>
    /// Slot count: (end - begin) &gt;&gt; 2, as in dvt.
    /// </summary>
    internal static unsafe uint dwb(global::std.lx* c)
    {
        return (uint)(*(int*)((nint)c + 4) - *(int*)c >> 2);
    }

    /// <summary>
    /// Empties by moving the end word back to the begin word; capacity memory is untouched.
    /// </summary>
    internal static unsafe void dwc(global::std.lx* c)
    {
        uint d = (uint)(*(int*)c);
        if ((int)d != *(int*)((nint)c + 4))
        {
            *(int*)((nint)c + 4) = (int)d;
        }
    }

    /// <summary>
    /// Pure forwarder to egm.
    /// </summary>
    internal static unsafe void dwd(global::std.lx* c)
    {
        egm(c);
    }

    /// <summary>
    /// Zero-initializes the three words.
    /// </summary>
    internal static unsafe global::std.lx* dwe(global::std.lx* c)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// Pure forwarder to ego.
    /// </summary>
    internal static unsafe void dwf(global::std.ly* c)
    {
        ego(c);
    }

    /// <summary>
    /// Zero-initializes the three words.
    /// </summary>
    internal static unsafe global::std.ly* dwg(global::std.ly* c)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        *(int*)((nint)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// Releases at most once. A non-zero word goes to hcu and is then zeroed, so a second call, or
    /// one after dwi with null, does nothing.
    /// </summary>
    internal static unsafe void dwh(global::mf* c)
    {
        uint d = (uint)(*(int*)c);
        if (d != 0u)
        {
            hcu((global::SfLock*)d);
            *(int*)c = 0;
        }
    }

    /// <summary>
    /// The word is stored before hct is called. A null plock leaves the word at 0 and hct is not
    /// called, which keeps dwh from calling hcu for it.
    /// </summary>
    internal static unsafe global::mf* dwi(global::mf* c, global::SfLock* plock)
    {
        *(int*)c = (int)plock;
        if (plock != null)
        {
            hct(plock);
        }
        return c;
    }

    /// <summary>
    /// Same steps as dwi: store the pointer, then call hct only when it is non-null.
    /// </summary>
    internal static unsafe global::mf* hja(global::mf* c, global::SfLock* @lock)
    {
        *(int*)c = (int)@lock;
        if (@lock != null)
        {
            hct(@lock);
        }
        return c;
    }

    /// <summary>
    /// Pure forwarder to egs.
    /// </summary>
    internal static unsafe void dwj(global::std.hi* c)
    {
        egs(c);
    }

    /// <summary>
    /// Inequality of the stored addresses.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dwk(global::std.ml* c, global::std.ml* _Right)
    {
        return (byte)((byte)(*(int*)c == *(int*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Pre-increment: moves the stored address forward one byte, matching the single-byte elements
    /// that dwm returns.
    /// </summary>
    internal static unsafe global::std.ml* dwl(global::std.ml* c)
    {
        *(int*)c = *(int*)c + 1;
        return c;
    }

    /// <summary>
    /// Returns the stored address as a byte pointer, with no check against an end address.
    /// </summary>
    internal static unsafe sbyte* dwm(global::std.ml* c)
    {
        return (sbyte*)(*(int*)c);
    }

    /// <summary>
    /// Inequality of the first words.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dwn(global::std.mm* c, global::std.mm* _Right)
    {
        return (byte)((byte)(*(int*)c == *(int*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advancing is left to egx, which receives the same memory viewed as another type; c is
    /// returned for chaining.
    /// </summary>
    internal static unsafe global::std.mm* dwo(global::std.mm* c)
    {
        egx((global::std.re*)c);
        return c;
    }

    /// <summary>
    /// The element value sits 16 bytes past the address held in the first word.
    /// </summary>
    internal static unsafe global::SfTimeFilter** dwp(global::std.mm* c)
    {
        return (global::SfTimeFilter**)(*(int*)c + 16);
    }

    /// <summary>
    /// Both words are zeroed before emk runs on the same memory.
    /// </summary>
    internal static unsafe global::std.hh* dwq(global::std.hh* c)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        emk((global::std.mn*)c);
        return c;
    }

    /// <summary>
    /// Resets the structure reached through c. d is the object whose address is c's first word; ewk
    /// gets d's word at offset 4, then d's three link words are pointed back at d, and c's word at
    /// offset 4 is set to 0.
    /// </summary>
    internal static unsafe void dwr(global::std.mn* c)
    {
        global::std.ot* d = (global::std.ot*)(*(int*)c);
        // d's word at offset 4 is read here, before the stores below overwrite it with d's own
        // address.
        ewk((global::std.ou*)c, (global::std.rf*)c, *(int*)((nint)d + 4));
        *(int*)((nint)d + 4) = (int)d;
        *(int*)d = (int)d;
        *(int*)((nint)d + 8) = (int)d;
        *(int*)((nint)c + 4) = 0;
    }

    /// <summary>
    /// gtl builds d from c's first word, with c passed as the owner.
    /// </summary>
    internal static unsafe global::std.mm* dws(global::std.mn* c, global::std.mm* d)
    {
        gtl(d, *(int*)c, (global::std.ou*)c);
        return d;
    }

    /// <summary>
    /// Same body as dws.
    /// </summary>
    internal static unsafe global::std.mm* hjb(global::std.mn* c, global::std.mm* d)
    {
        gtl(d, *(int*)c, (global::std.ou*)c);
        return d;
    }

    /// <summary>
    /// Pure forwarder to ewl, passing c under two pointer types.
    /// </summary>
    internal static unsafe void dwu(global::std.mn* c)
    {
        ewl((global::std.ou*)c, (global::std.rf*)c);
    }

    /// <summary>
    /// Returns the 32-bit count at offset 16.
    /// </summary>
    internal static unsafe uint dwx(global::std.gw* c)
    {
        return (uint)(*(int*)((nint)c + 16));
    }

    /// <summary>
    /// The data pointer comes from ehk, not from a fixed offset.
    /// </summary>
    internal static unsafe char* dwy(global::std.gw* c)
    {
        return ehk((global::std.pb*)c);
    }

    /// <summary>
    /// Count 0 plus a 16-bit zero written at the start of the buffer from hkq, so the buffer again
    /// begins with a terminator.
    /// </summary>
    internal static unsafe void dwz(global::std.gw* c)
    {
        *(int*)((nint)c + 16) = 0;
        *(short*)hkq((global::std.pb*)c) = 0;
    }

    /// <summary>
    /// ehg does the work with the 16-bit character; c is returned for chaining.
    /// </summary>
    internal static unsafe global::std.gw* dxe(global::std.gw* c, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)] char _Ch)
    {
        ehg(c, _Ch);
        return c;
    }

    /// <summary>
    /// ewu receives the data pointer, the count at offset 16, the start offset and the character.
    /// </summary>
    internal static unsafe uint dxi(global::std.gv* c, sbyte _Ch, uint _Off)
    {
        return ewu(ehw((global::std.pc*)c), (uint)(*(int*)((nint)c + 16)), _Off, _Ch);
    }

    /// <summary>
    /// Finds the first position at or after _Off whose byte differs from _Ch. For "aab", _Ch 'a'
    /// and _Off 0 the result is 2; for "aaa", or when _Off is not below the count, it is
    /// uint.MaxValue.
    /// </summary>
    internal static unsafe uint dxj(global::std.gv* c, sbyte _Ch, uint _Off)
    {
        sbyte* d, h;
        sbyte* m;
        uint r = (uint)(*(int*)((nint)c + 16));
        h = ehw((global::std.pc*)c);
        if (_Off < r)
        {
            m = (sbyte*)((nint)h + (int)r);
            d = (sbyte*)((nint)h + (int)_Off);
            // m is one past the last counted byte, so the terminator is never compared.
            while ((nuint)(nint)d < (nuint)(nint)m)
            {
                if (*d != _Ch)
                {
                    // The returned offset is measured from the buffer start, not from _Off.
                    return (uint)(int)((nint)d - (nint)h);
                }
                d = (sbyte*)((nint)d + 1);
            }
        }
        return uint.MaxValue;
    }

    /// <summary>
    /// True exactly when the count at offset 16 is zero.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dxk(global::std.gv* c)
    {
        return (byte)(*(int*)((nint)c + 16) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Reads the count at offset 16.
    /// </summary>
    internal static unsafe uint dxl(global::std.gv* c)
    {
        return (uint)(*(int*)((nint)c + 16));
    }

    /// <summary>
    /// Same read as dxl.
    /// </summary>
    internal static unsafe uint dxm(global::std.gv* c)
    {
        return (uint)(*(int*)((nint)c + 16));
    }

    /// <summary>
    /// Pure forwarder returning ehw's data pointer.
    /// </summary>
    internal static unsafe sbyte* dxn(global::std.gv* c)
    {
        return ehw((global::std.pc*)c);
    }

    /// <summary>
    /// Data pointer plus _Off, with no check against the count.
    /// </summary>
    internal static unsafe sbyte* dxo(global::std.gv* c, uint _Off)
    {
        return (sbyte*)((nint)ehw((global::std.pc*)c) + (int)_Off);
    }

    /// <summary>
    /// Stores the address one past the last counted byte: data pointer plus the count at offset 16.
    /// </summary>
    internal static unsafe global::std.ml* dxp(global::std.gv* c, global::std.ml* d)
    {
        sbyte* h = ehw((global::std.pc*)c);
        *(int*)d = (int)(*(int*)((nint)c + 16) + (nint)h);
        return d;
    }

    /// <summary>
    /// Same end address, but the pointer comes from hks and d is built by the native hat with c as
    /// its container.
    /// </summary>
    internal static unsafe global::std.cg* dxp(global::std.gv* c, global::std.cg* d)
    {
        sbyte* h = hks((global::std.pc*)c);
        hat(d, (sbyte*)(*(int*)((nint)c + 16) + (nint)h), (global::std._Container_base0*)c);
        return d;
    }

    /// <summary>
    /// Stores the data pointer itself, the begin address paired with dxp's end address.
    /// </summary>
    internal static unsafe global::std.ml* dxq(global::std.gv* c, global::std.ml* d)
    {
        *(int*)d = (int)ehw((global::std.pc*)c);
        return d;
    }

    /// <summary>
    /// Begin counterpart of the hat-based dxp.
    /// </summary>
    internal static unsafe global::std.cg* dxq(global::std.gv* c, global::std.cg* d)
    {
        sbyte* h = hks((global::std.pc*)c);
        hat(d, h, (global::std._Container_base0*)c);
        return d;
    }

    /// <summary>
    /// Count 0, then a zero byte at the start of the buffer from hks, so the bytes stay
    /// zero-terminated.
    /// </summary>
    internal static unsafe void dxr(global::std.gv* c)
    {
        *(int*)((nint)c + 16) = 0;
        *hks((global::std.pc*)c) = 0;
    }

    /// <summary>
    /// emv is called only when _Off exceeds the count; _Off equal to the count passes. ehr then
    /// handles _Off and _Count.
    /// </summary>
    internal static unsafe global::std.gv* dxs(global::std.gv* c, uint _Off, uint _Count)
    {
        if ((uint)(*(int*)((nint)c + 16)) < _Off)
        {
            emv();
        }
        return ehr(c, _Off, _Count);
    }

    /// <summary>
    /// Truncates at _Off. After the same check, the count becomes _Off and a zero byte is written
    /// there; count 10 and _Off 4 leave four bytes and a terminator.
    /// </summary>
    internal static unsafe global::std.gv* dxs(global::std.gv* c, uint _Off)
    {
        if ((uint)(*(int*)((nint)c + 16)) < _Off)
        {
            emv();
        }
        *(int*)((nint)c + 16) = (int)_Off;
        *(sbyte*)((nint)hks((global::std.pc*)c) + (int)_Off) = 0;
        return c;
    }

    /// <summary>
    /// Measures the zero-terminated length as in dvc, then calls the pointer-and-length dxt
    /// overload.
    /// </summary>
    internal static unsafe global::std.gv* dxt(global::std.gv* c, sbyte* _Ptr)
    {
        sbyte* d = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                d = (sbyte*)((nint)d + 1);
            } while (*d != 0);
        }
        int h = (int)((nint)d - (nint)_Ptr);
        return dxt(c, _Ptr, (uint)h);
    }

    /// <summary>
    /// Same length scan, passed on to the pointer-and-length dxv overload.
    /// </summary>
    internal static unsafe global::std.gv* dxv(global::std.gv* c, sbyte* _Ptr)
    {
        sbyte* d = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                d = (sbyte*)((nint)d + 1);
            } while (*d != 0);
        }
        int h = (int)((nint)d - (nint)_Ptr);
        return dxv(c, _Ptr, (uint)h);
    }

    /// <summary>
    /// Passes _Right's data pointer and count to dxv. Unlike dxy, it makes no check for c equal to
    /// _Right.
    /// </summary>
    internal static unsafe global::std.gv* dxv(global::std.gv* c, global::std.gv* _Right)
    {
        return dxv(c, ehw((global::std.pc*)_Right), (uint)(*(int*)((nint)_Right + 16)));
    }

    /// <summary>
    /// ehp does the work with the single byte; c is returned.
    /// </summary>
    internal static unsafe global::std.gv* dxx(global::std.gv* c, sbyte _Ch)
    {
        ehp(c, _Ch);
        return c;
    }

    /// <summary>
    /// Same steps as dxv(sbyte*), which makes it an alias that also routes to dxv.
    /// </summary>
    internal static unsafe global::std.gv* dxx(global::std.gv* c, sbyte* _Ptr)
    {
        sbyte* d = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                d = (sbyte*)((nint)d + 1);
            } while (*d != 0);
        }
        int h = (int)((nint)d - (nint)_Ptr);
        return dxv(c, _Ptr, (uint)h);
    }

    /// <summary>
    /// Same as dxv(gv*): _Right's data and count go to dxv.
    /// </summary>
    internal static unsafe global::std.gv* dxx(global::std.gv* c, global::std.gv* _Right)
    {
        return dxv(c, ehw((global::std.pc*)_Right), (uint)(*(int*)((nint)_Right + 16)));
    }

    /// <summary>
    /// Same steps as dxt(sbyte*).
    /// </summary>
    internal static unsafe global::std.gv* dxy(global::std.gv* c, sbyte* _Ptr)
    {
        sbyte* d = _Ptr;
        if (*_Ptr != 0)
        {
            do
            {
                d = (sbyte*)((nint)d + 1);
            } while (*d != 0);
        }
        int h = (int)((nint)d - (nint)_Ptr);
        return dxt(c, _Ptr, (uint)h);
    }

    /// <summary>
    /// Self-assignment returns early. Otherwise _Right's data pointer and count go to dxt.
    /// </summary>
    internal static unsafe global::std.gv* dxy(global::std.gv* c, global::std.gv* _Right)
    {
        if ((nint)c == (nint)_Right)
        {
            return c;
        }
        dxt(c, ehw((global::std.pc*)_Right), (uint)(*(int*)((nint)_Right + 16)));
        return c;
    }

    /// <summary>
    /// Self-assignment returns early. Otherwise ehn runs on c before ehs takes _Right, in that
    /// order.
    /// </summary>
    internal static unsafe global::std.gv* hje(global::std.gv* c, global::std.gv* _Right)
    {
        if ((nint)c == (nint)_Right)
        {
            return c;
        }
        ehn(c);
        ehs(c, _Right);
        return c;
    }

    /// <summary>
    /// Inequality of the first words.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dyb(global::std.pg* c, global::std.pg* _Right)
    {
        return (byte)((byte)(*(int*)c == *(int*)_Right ? 1 : 0) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Value address is 16 bytes past the address in the first word.
    /// </summary>
    internal static unsafe global::std.ph* dyc(global::std.pg* c)
    {
        return (global::std.ph*)(*(int*)c + 16);
    }

    /// <summary>
    /// Returns its argument unchanged, as do the other one-line functions below it that take and
    /// return the same pointer type.
    /// </summary>
    internal static unsafe global::std.kq* dyd(global::std.kq* _Val)
    {
        return _Val;
    }

    internal static unsafe global::std.kk* dye(global::std.kk* _Val)
    {
        return _Val;
    }

    internal static unsafe global::std.kf* dyf(global::std.kf* _Val)
    {
        return _Val;
    }

    internal static unsafe global::std.kc* dyg(global::std.kc* _Val)
    {
        return _Val;
    }

    internal static unsafe RtdSubscriptionRecord* dyh(RtdSubscriptionRecord* _Val)
    {
        return _Val;
    }

    internal static unsafe global::std.jt* dyi(global::std.jt* _Val)
    {
        return _Val;
    }

    internal static unsafe global::std.jq* dyj(global::std.jq* _Val)
    {
        return _Val;
    }

    internal static unsafe global::std.jn* dyk(global::std.jn* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Equality, not inequality: true when the first words match.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dyl(global::std.jh* c, global::std.jh* _Right)
    {
        return (byte)(*(int*)c == *(int*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advancing is left to eil; c is returned.
    /// </summary>
    internal static unsafe global::std.jh* dmx(global::std.jh* c)
    {
        eil((global::std.em*)c);
        return c;
    }

    /// <summary>
    /// Only the first word is written, with _Pnode; c is returned.
    /// </summary>
    internal static unsafe global::std.em* dym(global::std.em* c, global::std.nq* _Pnode, global::std.nr* _Plist)
    {
        *(int*)c = (int)_Pnode;
        return c;
    }

    /// <summary>
    /// Empty body: calling it has no effect.
    /// </summary>
    internal static unsafe void dyn(global::std.nr* c, global::std.nq* _Ptr)
    {
    }

    /// <summary>
    /// Returns the same address under another pointer type.
    /// </summary>
    internal static unsafe global::std.nr* dyo(global::std.ji* c)
    {
        return (global::std.nr*)c;
    }

    internal static unsafe global::std.pq* dyp(global::std.ji* c)
    {
        return (global::std.pq*)c;
    }

    /// <summary>
    /// Both words are zeroed before ein runs.
    /// </summary>
    internal static unsafe global::std.ji* dyr(global::std.ji* c, global::std.pr* _Parg)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        ein(c);
        return c;
    }

    /// <summary>
    /// The payload starts at offset 4, after the header bytes at 0 and 1 and the 16-bit value at 2.
    /// </summary>
    internal static unsafe char* dys(global::jj* c)
    {
        return (char*)((nint)c + 4);
    }

    internal static unsafe sbyte* dyt(global::jj* c)
    {
        return (sbyte*)((nint)c + 4);
    }

    /// <summary>
    /// Copies the 8 bytes from offset 4 into d.
    /// </summary>
    internal static unsafe global::SfTime* dyu(global::jj* c, global::SfTime* d)
    {
        *(long*)d = *(long*)((nint)c + 4);
        return d;
    }

    /// <summary>
    /// Copies the 4 bytes from offset 4 into d.
    /// </summary>
    internal static unsafe global::SfDate* dyv(global::jj* c, global::SfDate* d)
    {
        *(int*)d = *(int*)((nint)c + 4);
        return d;
    }

    /// <summary>
    /// The unsigned 16-bit value at offset 2, widened without sign extension.
    /// </summary>
    internal static unsafe uint dyw(global::jj* c)
    {
        return *(ushort*)((nint)c + 2);
    }

    internal static unsafe byte* dyx(global::jj* c)
    {
        return (byte*)((nint)c + 4);
    }

    /// <summary>
    /// Halves the 16-bit value at offset 2 and subtracts 1, so 12 gives 5. Values 0 and 1 both
    /// become 0 after the shift and wrap to uint.MaxValue.
    /// </summary>
    internal static unsafe uint dyy(global::jj* c)
    {
        return ((uint)(*(ushort*)((nint)c + 2)) >> 1) - 1u;
    }

    internal static unsafe char* dyz(global::jj* c)
    {
        return (char*)((nint)c + 4);
    }

    /// <summary>
    /// The 16-bit value minus 1, so 6 gives 5; 0 wraps to uint.MaxValue.
    /// </summary>
    internal static unsafe uint dza(global::jj* c)
    {
        return *(ushort*)((nint)c + 2) - 1u;
    }

    internal static unsafe sbyte* dzb(global::jj* c)
    {
        return (sbyte*)((nint)c + 4);
    }

    /// <summary>
    /// True when the byte at offset 4 is non-zero.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dzc(global::jj* c)
    {
        return *(byte*)((nint)c + 4) != 0;
    }

    /// <summary>
    /// Reads a double from offset 4; the other value readers below also start at offset 4.
    /// </summary>
    internal static unsafe double dzd(global::jj* c)
    {
        return *(double*)((nint)c + 4);
    }

    internal static unsafe long dze(global::jj* c)
    {
        return *(long*)((nint)c + 4);
    }

    internal static unsafe int dzf(global::jj* c)
    {
        return *(int*)((nint)c + 4);
    }

    /// <summary>
    /// Same read as dyw.
    /// </summary>
    internal static unsafe uint dzg(global::jj* c)
    {
        return *(ushort*)((nint)c + 2);
    }

    /// <summary>
    /// dzm runs first with a start position of 0. Byte 0 is set to 13 afterwards, whatever dzm left
    /// there or returned, and dzm's result is passed back.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dzh(global::jj* c, char* errText)
    {
        bool d = dzm(c, errText, 0u);
        *(sbyte*)c = 13;
        return d;
    }

    /// <summary>
    /// Same order as dzh, but with dzn and the value 12.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dzi(global::jj* c, sbyte* errText)
    {
        bool d = dzn(c, errText, 0u);
        *(sbyte*)c = 12;
        return d;
    }

    /// <summary>
    /// Clears byte 1 and the 16-bit value at offset 2 and writes 9 to byte 0, then hands eip the 8
    /// bytes at value.
    /// </summary>
    internal static unsafe void dzj(global::jj* c, global::SfTime* value)
    {
        *(sbyte*)((nint)c + 1) = 0;
        *(short*)((nint)c + 2) = 0;
        *(sbyte*)c = 9;
        eip(c, (void*)value, 8u);
    }

    /// <summary>
    /// Same header reset with 8 in byte 0; eip gets the 4 bytes at value.
    /// </summary>
    internal static unsafe void dzk(global::jj* c, global::SfDate* value)
    {
        *(sbyte*)((nint)c + 1) = 0;
        *(short*)((nint)c + 2) = 0;
        *(sbyte*)c = 8;
        eip(c, (void*)value, 4u);
    }

    /// <summary>
    /// duv gives h; efi is called only when h &gt; 0, otherwise d is null. The header is reset with
    /// 7 in byte 0, and eip gets d + fromPos and h - fromPos. With h 10 and fromPos 3, seven bytes
    /// from index 3 are passed.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool dzl(global::jj* c, global::ho* value, uint fromPos)
    {
        byte* d;
        uint h = duv(value);
        if (h > 0u)
        {
            d = efi(value, 0u);
        }
        else
        {
            d = null;
        }
        *(sbyte*)((nint)c + 1) = 0;
        *(short*)((nint)c + 2) = 0;
        *(sbyte*)c = 7;
        return eip(c, (void*)((nint)d + (int)fromPos), h - fromPos);
    }

    /// <summary>
    /// Zeroes all four header bytes and leaves the payload alone.
    /// </summary>
    internal static unsafe void dzs(global::jj* c)
    {
        *(sbyte*)c = 0;
        *(sbyte*)((nint)c + 1) = 0;
        *(short*)((nint)c + 2) = 0;
    }

    /// <summary>
    /// Returns the same address under another pointer type.
    /// </summary>
    internal static unsafe global::std.ps* dzu(global::std.jl* c)
    {
        return (global::std.ps*)c;
    }

    internal static unsafe global::std.pt* dzv(global::std.jl* c)
    {
        return (global::std.pt*)c;
    }

    /// <summary>
    /// Both words are zeroed before eit runs.
    /// </summary>
    internal static unsafe global::std.jl* dzw(global::std.jl* c, global::std.pu* _Parg)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        eit(c);
        return c;
    }

    /// <summary>
    /// Value address: 16 bytes past the stored address.
    /// </summary>
    internal static unsafe global::std.jn* dzx(global::std.jm* c)
    {
        return (global::std.jn*)(*(int*)c + 16);
    }

    /// <summary>
    /// Advancing is left to eiv.
    /// </summary>
    internal static unsafe global::std.jo* dzy(global::std.jo* c)
    {
        eiv((global::std.fi*)c);
        return c;
    }

    /// <summary>
    /// Stores _Pnode as the first word.
    /// </summary>
    internal static unsafe global::std.fi* dzz(global::std.fi* c, global::std.ns* _Pnode, global::std.nt* _Plist)
    {
        *(int*)c = (int)_Pnode;
        return c;
    }

    internal static unsafe void eaa(global::std.nt* c, global::std.ns* _Ptr)
    {
    }

    /// <summary>
    /// Returns the same address under another pointer type, as do hjk and eac.
    /// </summary>
    internal static unsafe global::std.nt* eab(global::std.jp* c)
    {
        return (global::std.nt*)c;
    }

    internal static unsafe global::std.nt* hjk(global::std.jp* c)
    {
        return (global::std.nt*)c;
    }

    internal static unsafe global::std.pv* eac(global::std.jp* c)
    {
        return (global::std.pv*)c;
    }

    /// <summary>
    /// Both words are zeroed before eix runs.
    /// </summary>
    internal static unsafe global::std.jp* ead(global::std.jp* c, global::std.pr* _Parg)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        eix(c);
        return c;
    }

    /// <summary>
    /// Returns the same address under another pointer type, as do eag and hjn.
    /// </summary>
    internal static unsafe global::std.pw* eae(global::std.ja* c)
    {
        return (global::std.pw*)c;
    }

    internal static unsafe global::std.px* eag(global::std.jb* c)
    {
        return (global::std.px*)c;
    }

    internal static unsafe global::std.px* hjn(global::std.jb* c)
    {
        return (global::std.px*)c;
    }

    /// <summary>
    /// Returns c itself; _Al is not read.
    /// </summary>
    internal static unsafe global::std.px* eai(global::std.px* c, global::std.px* _Al)
    {
        return c;
    }

    /// <summary>
    /// Value address 16 bytes past the stored address.
    /// </summary>
    internal static unsafe global::std.jq* eaj(global::std.dh* c)
    {
        return (global::std.jq*)(*(int*)c + 16);
    }

    /// <summary>
    /// Equality of the first words.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool eak(global::std.jr* c, global::std.jr* _Right)
    {
        return (byte)(*(int*)c == *(int*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advancing is left to ejd.
    /// </summary>
    internal static unsafe global::std.jr* eal(global::std.jr* c)
    {
        ejd((global::std.ff*)c);
        return c;
    }

    /// <summary>
    /// Stores _Pnode as the first word.
    /// </summary>
    internal static unsafe global::std.ff* eam(global::std.ff* c, global::std.nw* _Pnode, global::std.nx* _Plist)
    {
        *(int*)c = (int)_Pnode;
        return c;
    }

    /// <summary>
    /// Value address 16 bytes past the stored address.
    /// </summary>
    internal static unsafe global::std.jt* ean(global::std.js* c)
    {
        return (global::std.jt*)(*(int*)c + 16);
    }

    /// <summary>
    /// Equality of the first words.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool eao(global::std.ju* c, global::std.ju* _Right)
    {
        return (byte)(*(int*)c == *(int*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advancing is left to ejf.
    /// </summary>
    internal static unsafe global::std.ju* eap(global::std.ju* c)
    {
        ejf((global::std.en*)c);
        return c;
    }

    /// <summary>
    /// Stores _Pnode as the first word.
    /// </summary>
    internal static unsafe global::std.en* eaq(global::std.en* c, global::std.nu* _Pnode, global::std.nv* _Plist)
    {
        *(int*)c = (int)_Pnode;
        return c;
    }

    internal static unsafe void ear(global::std.nv* c, global::std.nu* _Ptr)
    {
    }

    /// <summary>
    /// Returns the same address under another pointer type, as do hjo and eat.
    /// </summary>
    internal static unsafe global::std.nv* eas(global::std.jv* c)
    {
        return (global::std.nv*)c;
    }

    internal static unsafe global::std.nv* hjo(global::std.jv* c)
    {
        return (global::std.nv*)c;
    }

    internal static unsafe global::std.pz* eat(global::std.jv* c)
    {
        return (global::std.pz*)c;
    }

    /// <summary>
    /// Both words are zeroed before ejh runs.
    /// </summary>
    internal static unsafe global::std.jv* eav(global::std.jv* c, global::std.pr* _Parg)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        ejh(c);
        return c;
    }

    internal static unsafe void eaw(global::std.nx* c, global::std.nw* _Ptr)
    {
    }

    /// <summary>
    /// Returns the same address under another pointer type, as does eay.
    /// </summary>
    internal static unsafe global::std.nx* eax(global::std.jw* c)
    {
        return (global::std.nx*)c;
    }

    internal static unsafe global::std.qa* eay(global::std.jw* c)
    {
        return (global::std.qa*)c;
    }

    /// <summary>
    /// Both words are zeroed before ejk runs.
    /// </summary>
    internal static unsafe global::std.jw* eaz(global::std.jw* c, global::std.pu* _Parg)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        ejk(c);
        return c;
    }

    /// <summary>
    /// Equality of the stored addresses.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool eba(global::std.dg* c, global::std.dg* _Right)
    {
        return (byte)(*(int*)c == *(int*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advances the stored address 24 bytes per step, so 0x2000 becomes 0x2018; ebb stores
    /// addresses of the element type that this stride walks.
    /// </summary>
    internal static unsafe global::std.dg* dpn(global::std.dg* c)
    {
        *(int*)c = *(int*)c + 24;
        return c;
    }

    /// <summary>
    /// Stores _Parg as the first word; _Pvector is not written anywhere.
    /// </summary>
    internal static unsafe global::std.dg* ebb(global::std.dg* c, global::RtdTopicDesignator* _Parg, global::std._Container_base0* _Pvector)
    {
        *(int*)c = (int)_Parg;
        return c;
    }

    /// <summary>
    /// Returns the same address under another pointer type.
    /// </summary>
    internal static unsafe global::std.qb* ebc(global::std.jy* c)
    {
        return (global::std.qb*)c;
    }

    internal static unsafe void ebd(global::std.jy* c, global::RtdTopicDesignator* A_0, global::RtdTopicDesignator* A_1)
    {
    }

    /// <summary>
    /// Equality of the first words.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ebf(global::std.jz* c, global::std.jz* _Right)
    {
        return (byte)(*(int*)c == *(int*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// The record sits 16 bytes past the address in the first word.
    /// </summary>
    internal static unsafe global::RtdSubscriptionRecord* ebg(global::std.jz* c)
    {
        return (global::RtdSubscriptionRecord*)(*(int*)c + 16);
    }

    /// <summary>
    /// Stores _Pnode as the first word.
    /// </summary>
    internal static unsafe global::std.eo* ebi(global::std.eo* c, global::std.ny* _Pnode, global::std.nz* _Plist)
    {
        *(int*)c = (int)_Pnode;
        return c;
    }

    /// <summary>
    /// Returns the same address under another pointer type, as do hjt and ebk.
    /// </summary>
    internal static unsafe global::std.nz* ebj(global::std.ka* c)
    {
        return (global::std.nz*)c;
    }

    internal static unsafe global::std.nz* hjt(global::std.ka* c)
    {
        return (global::std.nz*)c;
    }

    internal static unsafe global::std.qc* ebk(global::std.ka* c)
    {
        return (global::std.qc*)c;
    }

    /// <summary>
    /// Both words are zeroed before ejq runs.
    /// </summary>
    internal static unsafe global::std.ka* ebm(global::std.ka* c, global::std.qd* _Parg)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        ejq(c);
        return c;
    }

    /// <summary>
    /// Value address 16 bytes past the stored address.
    /// </summary>
    internal static unsafe global::std.kc* ebn(global::std.kb* c)
    {
        return (global::std.kc*)(*(int*)c + 16);
    }

    /// <summary>
    /// Advancing is left to ejt.
    /// </summary>
    internal static unsafe global::std.kd* ebo(global::std.kd* c)
    {
        ejt((global::std.ep*)c);
        return c;
    }

    /// <summary>
    /// Stores _Pnode as the first word.
    /// </summary>
    internal static unsafe global::std.ep* ebp(global::std.ep* c, global::std.oa* _Pnode, global::std.ob* _Plist)
    {
        *(int*)c = (int)_Pnode;
        return c;
    }

    /// <summary>
    /// Value address 16 bytes past the stored address.
    /// </summary>
    internal static unsafe global::std.kf* ebq(global::std.ke* c)
    {
        return (global::std.kf*)(*(int*)c + 16);
    }

    /// <summary>
    /// Advancing is left to ejv.
    /// </summary>
    internal static unsafe global::std.kg* ebr(global::std.kg* c)
    {
        ejv((global::std.eq*)c);
        return c;
    }

    /// <summary>
    /// Stores _Pnode as the first word.
    /// </summary>
    internal static unsafe global::std.eq* ebs(global::std.eq* c, global::std.oc* _Pnode, global::std.od* _Plist)
    {
        *(int*)c = (int)_Pnode;
        return c;
    }

    internal static unsafe void ebt(global::std.ob* c, global::std.oa* _Ptr)
    {
    }

    /// <summary>
    /// Returns the same address under another pointer type, as do hjv and ebv.
    /// </summary>
    internal static unsafe global::std.ob* ebu(global::std.kh* c)
    {
        return (global::std.ob*)c;
    }

    internal static unsafe global::std.ob* hjv(global::std.kh* c)
    {
        return (global::std.ob*)c;
    }

    internal static unsafe global::std.qe* ebv(global::std.kh* c)
    {
        return (global::std.qe*)c;
    }

    /// <summary>
    /// Both words are zeroed before ejx runs.
    /// </summary>
    internal static unsafe global::std.kh* ebx(global::std.kh* c, global::std.pu* _Parg)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        ejx(c);
        return c;
    }

    internal static unsafe void eby(global::std.od* c, global::std.oc* _Ptr)
    {
    }

    /// <summary>
    /// Returns the same address under another pointer type, as do hjx and eca.
    /// </summary>
    internal static unsafe global::std.od* ebz(global::std.ki* c)
    {
        return (global::std.od*)c;
    }

    internal static unsafe global::std.od* hjx(global::std.ki* c)
    {
        return (global::std.od*)c;
    }

    internal static unsafe global::std.qf* eca(global::std.ki* c)
    {
        return (global::std.qf*)c;
    }

    /// <summary>
    /// Both words are zeroed before eka runs.
    /// </summary>
    internal static unsafe global::std.ki* ecc(global::std.ki* c, global::std.qg* _Parg)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        eka(c);
        return c;
    }

    /// <summary>
    /// Value address 16 bytes past the stored address.
    /// </summary>
    internal static unsafe global::std.kk* ecd(global::std.kj* c)
    {
        return (global::std.kk*)(*(int*)c + 16);
    }

    /// <summary>
    /// Equality of the first words.
    /// </summary>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    internal static unsafe bool ece(global::std.kl* c, global::std.kl* _Right)
    {
        return (byte)(*(int*)c == *(int*)_Right ? 1 : 0) != 0;
    }

    /// <summary>
    /// Stores _Pnode as the first word.
    /// </summary>
    internal static unsafe global::std.er* ecf(global::std.er* c, global::std.oe* _Pnode, global::std.of* _Plist)
    {
        *(int*)c = (int)_Pnode;
        return c;
    }

    /// <summary>
    /// Returns the same address under another pointer type, as do hjz and ech.
    /// </summary>
    internal static unsafe global::std.of* ecg(global::std.km* c)
    {
        return (global::std.of*)c;
    }

    internal static unsafe global::std.of* hjz(global::std.km* c)
    {
        return (global::std.of*)c;
    }

    internal static unsafe global::std.qh* ech(global::std.km* c)
    {
        return (global::std.qh*)c;
    }

    /// <summary>
    /// Both words are zeroed before ekf runs.
    /// </summary>
    internal static unsafe global::std.km* ecj(global::std.km* c, global::std.pr* _Parg)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        ekf(c);
        return c;
    }

    /// <summary>
    /// Stores _Pnode as the first word.
    /// </summary>
    internal static unsafe global::std.es* ecl(global::std.es* c, global::std.og* _Pnode, global::std.oh* _Plist)
    {
        *(int*)c = (int)_Pnode;
        return c;
    }

    internal static unsafe void ecm(global::std.oh* c, global::std.og* _Ptr)
    {
    }

    /// <summary>
    /// Returns the same address under another pointer type, as do hkb and eco.
    /// </summary>
    internal static unsafe global::std.oh* ecn(global::std.kp* c)
    {
        return (global::std.oh*)c;
    }

    internal static unsafe global::std.oh* hkb(global::std.kp* c)
    {
        return (global::std.oh*)c;
    }

    internal static unsafe global::std.qj* eco(global::std.kp* c)
    {
        return (global::std.qj*)c;
    }

    /// <summary>
    /// Both words are zeroed before ekj runs.
    /// </summary>
    internal static unsafe global::std.kp* ecq(global::std.kp* c, global::std.qg* _Parg)
    {
        *(int*)c = 0;
        *(int*)((nint)c + 4) = 0;
        ekj(c);
        return c;
    }

    /// <summary>
    /// Value address 16 bytes past the stored address.
    /// </summary>
    internal static unsafe global::std.kq* ecr(global::std.dd* c)
    {
        return (global::std.kq*)(*(int*)c + 16);
    }

    /// <summary>
    /// Advancing is left to ekm; c is returned for chaining.
    /// </summary>
    internal static unsafe global::std.kr* ecs(global::std.kr* c)
    {
        ekm((global::std.fe*)c);
        return c;
    }
}
