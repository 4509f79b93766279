/*
 * Provides raw-memory helpers over fixed byte layouts: an intrusive message list, a tagged value
 * cell, fixed-capacity text buffers, a small-buffer byte container and thin pointer casts. The
 * message list keeps its head pointer at offset 0, its tail at 4 and an ownership flag at 8, and
 * links each 132-byte SRtdQueueMsg through the pointer at its offset 128. The value cell keeps a
 * type tag byte at 0, a 16-bit length at 2 and its payload from offset 4. Setters clear the header
 * and write the tag before copying the payload through ekp.
 */
using static std;
using static FIREBIRD;
using static RtdQUEUE_SF;
using static SF.MemBlock;
using static SF.SDK;
using static Sf;
using static SF.Macrodef;
using static globals;
using static Module10;
using static Module5;
using static Module9;
using static Module11;
using static Module3;
using static Module7;
using static System.FormattableString;

using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Stores only the node pointer; the list argument is not read.
    /// </summary>
    internal static unsafe fe* ect(fe* c, oi* _Pnode, oj* _Plist)
    {
        *(int*)(c) = (int)_Pnode;
        return c;
    }

    internal static unsafe void ecu(oj* c, oi* _Ptr)
    {
    }

    internal static unsafe oj* ecv(kt* c)
    {
        return (oj*)(c);
    }

    internal static unsafe oj* hkd(kt* c)
    {
        return (oj*)(c);
    }

    internal static unsafe qk* ecw(kt* c)
    {
        return (qk*)(c);
    }

    /// <summary>
    /// Zeroes both header words first, then eko overwrites the word at offset 0 with the result of
    /// fat.
    /// </summary>
    internal static unsafe kt* ecx(kt* c, qg* _Parg)
    {
        *(int*)(c) = 0; *(int*)((byte*)c + 4) = 0; eko(c);

        return c;
    }

    /// <summary>
    /// With the ownership flag at offset 8 set, pops and deletes each message until the head is
    /// null, clearing the tail when the last link is taken. Without the flag, messages are not
    /// freed and only the head and tail are reset.
    /// </summary>
    internal static unsafe void ecy(ku* c)
    {
        if (0 != *((byte*)c + 8))
        {
            for (; ; )
            {
                var msg = (SRtdQueueMsg*)(*(int*)(c));
                if (msg == null)
                {
                    return;
                }
                *(int*)(c) = *(int*)((byte*)msg + 128);
                if (*(int*)(c) == 0)
                {
                    *(int*)((byte*)c + 4) = 0;
                }
                delete(msg, 132u);
            }
        }

        *(int*)((byte*)c + 4) = 0; *(int*)(c) = 0;
    }

    /// <summary>
    /// Takes the element at the head. When the removed message's link is 0, the list is empty
    /// again, so the tail is cleared as well. *Elem receives the head even when it is null, and the
    /// result reports whether one was taken.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool ecz(ku* c, SRtdQueueMsg** Elem)
    {
        var head = (SRtdQueueMsg*)(*(int*)(c));
        if (head != null)
        {
            var next = *(int*)((byte*)head + 128);
            *(int*)(c) = next;
            if (next == 0)
            {
                *(int*)((byte*)c + 4) = 0;
            }
        }

        *(int*)(Elem) = (int)head;

        return head != null;
    }

    /// <summary>
    /// Inserts at the head, not the tail, so elements come out in reverse order. For example,
    /// pushing A then B gives head B, B.next A and tail A, and ecz returns B first. A null element
    /// is rejected with false and leaves the list unchanged.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool edb(ku* c, SRtdQueueMsg* Elem)
    {
        // The tail is set only when it was 0, so it keeps the first element ever inserted into an
        // empty list.
        byte result;
        if (Elem == null)
        {
            result = (byte)0;
        }
        else
        {
            *(int*)((byte*)Elem + 128) = *(int*)(c);
            *(int*)(c) = (int)Elem;
            if (*(int*)((byte*)c + 4) == 0)
            {
                *(int*)((byte*)c + 4) = (int)Elem;
            }
            result = (byte)1;
        }

        return result != 0;
    }

    /// <summary>
    /// Emptiness is judged by the head word alone.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool edc(ku* c)
    {
        return (byte)(*(int*)(c) == 0 ? 1 : 0) != 0;
    }

    /// <summary>
    /// Must run before any push or pop, because ecz and edb read head and tail as pointers; the
    /// flag decides whether ecy frees the messages.
    /// </summary>
    internal static unsafe ku* edd(ku* c, [MarshalAs(UnmanagedType.U1)] bool ownsT)
    {
        *(int*)((byte*)c + 4) = 0; *(int*)(c) = 0;
        *((byte*)c + 8) = (byte)(ownsT ? 1 : 0);

        return c;
    }

    internal static unsafe char* ede(kv* c)
    {
        return (char*)((byte*)c + 4);
    }

    internal static unsafe sbyte* edf(kv* c)
    {
        return (sbyte*)((byte*)c + 4);
    }

    internal static unsafe SfTime* edg(kv* c, SfTime* d)
    {
        *(long*)(d) = *(long*)((byte*)c + 4);

        return d;
    }

    internal static unsafe SfDate* edh(kv* c, SfDate* d)
    {
        *(int*)(d) = *(int*)((byte*)c + 4);

        return d;
    }

    /// <summary>
    /// Returns the raw 16-bit length from offset 2; eds reads the same field.
    /// </summary>
    internal static unsafe uint edi(kv* c)
    {
        return (uint) (*(ushort*)((byte*)c + 2));
    }

    internal static unsafe byte* edj(kv* c)
    {
        return (byte*)c + 4;
    }

    /// <summary>
    /// Converts the stored byte length to a wide-character count and subtracts one unit. For
    /// example, a stored 10 gives 10 &gt;&gt; 1 = 5, then 4.
    /// </summary>
    internal static unsafe uint edk(kv* c)
    {
        return ((uint)(*(ushort*)((byte*)c + 2)) >> 1) - 1U;
    }

    internal static unsafe char* edl(kv* c)
    {
        return (char*)((byte*)c + 4);
    }

    /// <summary>
    /// Returns the stored length less one unit; for example, a stored 6 gives 5.
    /// </summary>
    internal static unsafe uint edm(kv* c)
    {
        return (uint)*(ushort*)((byte*)c + 2) - 1U;
    }

    internal static unsafe sbyte* edn(kv* c)
    {
        return (sbyte*)((byte*)c + 4);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool edo(kv* c)
    {
        return (*((byte*)c + 4)) != 0;
    }

    internal static unsafe double edp(kv* c)
    {
        return *(double*)((byte*)c + 4);
    }

    internal static unsafe long edq(kv* c)
    {
        return *(long*)((byte*)c + 4);
    }

    internal static unsafe int edr(kv* c)
    {
        return *(int*)((byte*)c + 4);
    }

    internal static unsafe uint eds(kv* c)
    {
        return (uint) (*(ushort*)((byte*)c + 2));
    }

    /// <summary>
    /// The tag 13 is written after edy returns, so the final tag is 13 whatever edy stored. The
    /// result from edy is passed through.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool edt(kv* c, char* errText)
    {
        var result = edy(c, errText, 0U);
        *(sbyte*)(c) = 13;

        return result;
    }

    /// <summary>
    /// Same pattern as edt, with edz and tag 12.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool edu(kv* c, sbyte* errText)
    {
        var result = edz(c, errText, 0U);
        *(sbyte*)(c) = 12;

        return result;
    }

    /// <summary>
    /// Clears byte 1 and the length before tagging 9 and copying 8 bytes, so ekp starts from an
    /// empty header.
    /// </summary>
    internal static unsafe void edv(kv* c, SfTime* value)
    {
        *((byte*)c + 1) = 0; *(short*)((byte*)c + 2) = 0;
        *(sbyte*)(c) = 9;
        ekp(c, value, 8U);
    }

    internal static unsafe void edw(kv* c, SfDate* value)
    {
        *((byte*)c + 1) = 0; *(short*)((byte*)c + 2) = 0;
        *(sbyte*)(c) = 8;
        ekp(c, value, 4U);
    }

    /// <summary>
    /// Copies the container's bytes from fromPos onward. With a size of 10 and fromPos 3, 7 bytes
    /// are copied starting at offset 3. An empty container yields a null base, so fromPos must be 0
    /// in that case.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool edx(kv* c, ho* value, uint fromPos)
    {
        byte* val;
        var z = (uint)((uint)(duv(value)));
        if (z > 0U)
        {
            val = efi(value, 0U);
        }
        else
        {
            val = null;
        }
        *((byte*)c + 1) = 0; *(short*)((byte*)c + 2) = 0;
        *(sbyte*)(c) = 7;

        return ekp(c, (byte*)val + (fromPos), z - fromPos);
    }

    /// <summary>
    /// Tag 0 with a zero length marks the cell as holding nothing.
    /// </summary>
    internal static unsafe void eee(kv* c)
    {

        *(sbyte*)(c) = (sbyte)0;
        *((byte*)c + 1) = 0; *(short*)((byte*)c + 2) = 0;
    }

    internal static unsafe ushort eef(kw* c)
    {
        return *(ushort*)(c);
    }

    /// <summary>
    /// Converts the string object to its character pointer with ehw, then uses the pointer
    /// overload.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eeg(kw* c, gv* s, uint fromPos)
    {
        var s_c_str = ehw(((pc*)(s)));

        return eeg(c, s_c_str, fromPos);
    }

    /// <summary>
    /// Copies a zero-terminated string into the text at offset 2 and stores the count at offset 0,
    /// holding at most 113 characters plus a terminator. A null source gives an empty string and
    /// true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eeg(kw* c, sbyte* s, uint fromPos)
    {
        if (s == null)
        {
            *(short*)(c) = (short)(sbyte)0; *((byte*)c + 2) = 0;
            return true;
        }

        ushort num = 0;
        sbyte* ptr2 = (sbyte*)c + 2;
        sbyte* ptr = s + fromPos;
        var b = *ptr;
        *ptr2 = b;
        while (b != 0)
        {
            ptr2++;
            ptr++;
            num++;
            // On reaching the capacity, the function terminates the copy and reports whether the
            // source also ended there. A 113-character source returns true; a longer one is
            // truncated and returns false.
            if (num == 113)
            {
                *ptr2 = (sbyte)0;
                *(ushort*)(c) = 113;
                return *ptr == 0;
            }
            b = *ptr;
            *ptr2 = b;
        }
        *(ushort*)(c) = num;
        return true;
    }

    /// <summary>
    /// Same copy as eeg, with a capacity of 117 characters.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eeh(kx* c, sbyte* s, uint fromPos)
    {
        if (s == null)
        {
            *(short*)(c) = (short)(sbyte)0; *((byte*)c + 2) = 0;
            return true;
        }

        ushort num = 0;
        sbyte* ptr2 = (sbyte*)c + 2;
        sbyte* ptr = s + fromPos;
        var b = *ptr;
        *ptr2 = b;
        while (b != 0)
        {
            ptr2++;
            ptr++;
            num++;
            if (num == (ushort)117)
            {
                *ptr2 = (sbyte)0;
                *(ushort*)(c) = 117;
                return *ptr == 0;
            }
            b = *ptr;
            *ptr2 = b;
        }
        *(ushort*)(c) = num;
        return true;
    }

    internal static unsafe void eei(kx* c)
    {
        *(short*)(c) = 0; *((byte*)c + 2) = 0;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eej(ky* c, gv* s, uint fromPos)
    {
        var s_c_str = ehw(((pc*)(s)));

        return eej(c, s_c_str, fromPos);
    }

    /// <summary>
    /// Same copy as eeg, with a capacity of 61. For example, a 70-character source stores 61
    /// characters, a length of 61 and returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eej(ky* c, sbyte* s, uint fromPos)
    {
        if (s == null)
        {
            *(short*)(c) = (short)(sbyte)0; *((byte*)c + 2) = 0;
            return true;
        }

        ushort num = 0;
        sbyte* ptr2 = (sbyte*)c + 2;
        sbyte* ptr = s + fromPos;
        var b = *ptr;
        *ptr2 = b;
        while (b != 0)
        {
            ptr2++;
            ptr++;
            num++;
            if (num == 61)
            {
                *ptr2 = (sbyte)0;
                *(ushort*)(c) = 61;
                return *ptr == 0;
            }
            b = *ptr;
            *ptr2 = b;
        }
        *(ushort*)(c) = num;
        return true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eek(kz* c, gv* s, uint fromPos)
    {
        var s_c_str = ehw(((pc*)(s)));

        return eek(c, s_c_str, fromPos);
    }

    /// <summary>
    /// Clears the two header words before eoh initialises the structure through its lj view.
    /// </summary>
    internal static unsafe hu* eem(hu* c)
    {
        *(int*)(c) = 0; *(int*)((byte*)c + 4) = 0; eoh(((lj*)(c)));

        return c;
    }

    internal static unsafe ps* een(lj* c)
    {
        return (ps*)(c);
    }

    internal static unsafe pt* eeo(lj* c)
    {
        return (pt*)(c);
    }

    /// <summary>
    /// Looks up the key with ezs and wraps the found position, together with the container, into
    /// the iterator at d.
    /// </summary>
    internal static unsafe pg* eeq(lj* c, pg* d, gv* _Keyval)
    {
        gtq(d, ezs(c, _Keyval), ((ps*)(c)));

        return d;
    }

    internal static unsafe pg* eer(lj* c, pg* d)
    {
        gtq(d, *(int*)(c), ((ps*)(c)));

        return d;
    }

    internal static unsafe qm* ees(lk* c)
    {
        return (qm*)(c);
    }

    internal static unsafe void eet(lk* c, SfNamedValue* A_0, SfNamedValue* A_1)
    {
    }

    internal static unsafe qp* eev(lm* c)
    {
        return (qp*)(c);
    }

    internal static unsafe void eew(lm* c, SfVariant* A_0, SfVariant* A_1)
    {
    }

    /// <summary>
    /// The element address is the base pointer at offset 0 plus index × 16. No range check is made,
    /// so callers must keep the position below the element count.
    /// </summary>
    internal static unsafe SfVariant* eey(lm* c, uint _Pos)
    {
        return (SfVariant*)((int)_Pos * 16 + *(int*)(c));
    }

    internal static unsafe SfVariant* efa(hp* c, uint index)
    {
        return (SfVariant*)((int)index * 16 + *(int*)(c));
    }

    internal static unsafe void efb(hp* c)
    {
        dug(((lm*)(c)));
    }

    /// <summary>
    /// Returns the address of the mode byte at offset 7, not of the data.
    /// </summary>
    internal static unsafe byte* efc(ho* c)
    {
        return (byte*)c + 7;
    }

    internal static unsafe byte* hkj(ho* c)
    {
        return (byte*)c + 7;
    }

    /// <summary>
    /// A mode byte of 255 means the bytes live in a heap block referenced from offset 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool efd(ho* c)
    {
        return (byte)((*((byte*)c + 7) == 255) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Mode values below 8 mean the bytes are stored inline from offset 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool efe(ho* c)
    {
        return (byte)((*((byte*)c + 7) < 8U) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Only the requested length is tested, against the same inline limit of 8; the container
    /// itself is not read.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eff(ho* c, uint len)
    {
        return (byte)((len < 8U) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Moves inline bytes to a heap block. A 12-byte block of three zeroed words is allocated, and
    /// each of the duv(c) bytes is appended with ezv before the block pointer replaces the inline
    /// data and the mode becomes 255. The function returns false when the bytes are already on the
    /// heap.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool efg(ho* c)
    {
        if ((byte)((*((byte*)c + 7) < 8U) ? 1 : 0) == 0)
        {
            return false;
        }
        var i = (lo*)(@new(12U));
        lo* val;
        if (i != null)
        {
            *(int*)(i) = 0; *(int*)((byte*)i + 4) = 0; *(int*)((byte*)i + 8) = 0;
            val = i;
        }
        else
        {
            val = null;
        }
        var z = (uint)(duv(c));
        var ptr = dur(c);
        for (uint num = 0U; num < z; num++)
        {
            ezv(val, (byte*)ptr + num);
        }
        *(int*)(c) = (int)val;
        *((byte*)c + 7) = 255;
        return true;
    }

    /// <summary>
    /// Inline storage is indexed directly without a range check. In heap mode the block holds begin
    /// at 0 and end at 4, and eok is called when end − begin ≤ index; with 5 bytes, index 5 reaches
    /// eok.
    /// </summary>
    internal static unsafe byte* efi(ho* c, uint index)
    {
        if ((byte)((*((byte*)c + 7) < 8U) ? 1 : 0) != 0)
        {
            return (byte*)c + index;
        }
        var ptr = *(int*)(c);
        var num = (uint)(*(int*)(ptr));
        if ((uint)(*(int*)((byte*)ptr + 4) - (int)num) <= index)
        {
            eok();
        }
        return (byte*)(num + index);
    }

    /// <summary>
    /// Heap mode sets end back to begin and keeps the allocation; inline mode resets the mode byte
    /// to 0.
    /// </summary>
    internal static unsafe void efj(ho* c)
    {
        if ((byte)((*((byte*)c + 7) == 255) ? 1 : 0) != 0)
        {
            var ptr = *(int*)(c);
            var num = (uint)(*(int*)(ptr));
            if ((int)num != *(int*)((byte*)ptr + 4))
            {
                *(int*)((byte*)ptr + 4) = (int)num;
                return;
            }
        }
        else
        {
            *((byte*)c + 7) = 0;
        }
    }

    internal static unsafe gw* efk(hr* c)
    {
        return (gw*)*(int*)(c);
    }

    internal static unsafe gw* efl(hr* c)
    {
        return (gw*)*(int*)(c);
    }

    /// <summary>
    /// Tests the 16-bit field at offset 6; efo is the inverse test.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool efm(hr* c)
    {
        return (byte)((*(ushort*)((byte*)c + 6) != 0) ? 1 : 0) != 0;
    }

    internal static unsafe char* efn(hr* c)
    {
        return (char*)c;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool efo(hr* c)
    {
        return (byte)((*(ushort*)((byte*)c + 6) == 0) ? 1 : 0) != 0;
    }

    internal static unsafe gv* efq(hq* c)
    {
        return (gv*)*(int*)(c);
    }

    internal static unsafe gv* efr(hq* c)
    {
        return (gv*)*(int*)(c);
    }

    /// <summary>
    /// Tests the byte at offset 7; efu is the inverse test.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool efs(hq* c)
    {
        return (byte)((*((byte*)c + 7) != 0) ? 1 : 0) != 0;
    }

    internal static unsafe sbyte* eft(hq* c)
    {
        return (sbyte*)c;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool efu(hq* c)
    {
        return (byte)((*((byte*)c + 7) == 0) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Builds a 24-byte string object from s with dya. If construction throws, the finally block
    /// frees the allocation, because result is still false. Only after success is the pointer
    /// stored at offset 0 and byte 14… rather, byte 7, set to 255.
    /// </summary>
    internal static unsafe void efv(hq* c, sbyte* s)
    {
        var i2 = (gv*)(@new(24U));
        var result = false;
        gv* i;
        try
        {
            i = ((i2 != null) ? dya(i2, s) : null);
            result = true;
        }
        finally
        {
            if (!result)
            {
                delete(i2, 24U);
            }
        }
        *(int*)(c) = (int)i;
        *((byte*)c + 7) = 255;
    }

    internal static unsafe qr* efy(lo* c)
    {
        return (qr*)(c);
    }

    internal static unsafe qr* hkk(lo* c)
    {
        return (qr*)(c);
    }

    internal static unsafe void ega(lo* c, byte* _Val)
    {
        ezv(c, _Val);
    }

    internal static unsafe qr* egb(qr* c, qr* _Al)
    {
        return c;
    }

    /// <summary>
    /// A byte at offset 14 of 255 marks a shared block. In that case, the incoming block goes
    /// through cja and the block currently held goes through cjb before the pointer is replaced.
    /// Any other byte value is copied by elv.
    /// </summary>
    internal static unsafe void egc(lp* c, lp* other)
    {

        checked
        {
            var obj = *((byte*)other + 14);
            if (obj == 255)
            {
                var ptr = els(c);
                var tRefCountedBlock = *(int*)(other);

                cja((TRefCountedBlock*)(tRefCountedBlock));
                cjb((TRefCountedProxy*)(*(int*)(ptr)));

                *(int*)(ptr) = tRefCountedBlock;
            }
            else
            {
                elv(((qt*)(c)), other, obj);
            }
        }
    }

    /// <summary>
    /// After elt runs, the function clears the mode byte at offset 14, the same byte that egc
    /// tests.
    /// </summary>
    internal static unsafe void egd(lp* c)
    {
        elt(c);
        *((byte*)c + 14) = 0;
    }

    internal static unsafe qt* ege(qt* c)
    {
        *((byte*)c + 14) = 0;

        return c;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool egf(lr* c, lr* _Right)
    {
        return (byte)((*(int*)(c) == *(int*)(_Right)) ? 1 : 0) != 0;
    }

    /// <summary>
    /// Advances by 4 bytes, one pointer-sized element.
    /// </summary>
    internal static unsafe lr* egg(lr* c)
    {
        *(int*)(c) += 4;

        return c;
    }

    internal static unsafe gv** egh(lr* c)
    {
        return (gv**)*(int*)(c);
    }

    internal static unsafe lr* egi(lr* c, gv** _Parg, _Container_base0* _Pvector)
    {
        *(int*)(c) = (int)_Parg;
        return c;
    }

    internal static unsafe qu* egj(ls* c)
    {
        return (qu*)(c);
    }

    internal static unsafe qw* egl(lx* c)
    {
        return (qw*)(c);
    }

    internal static unsafe qx* egn(ly* c)
    {
        return (qx*)(c);
    }

    /// <summary>
    /// Passes a stored lock to hcu and then zeroes the slot, so a second call does nothing.
    /// </summary>
    internal static unsafe void egp(mf* c)
    {
        var tLock = *(int*)(c);

        if (tLock != 0) { hcu((SfLock*)tLock); *(int*)(c) = 0; }
    }

    /// <summary>
    /// The lock pointer is stored even when null, but hct is called only for a non-null lock.
    /// </summary>
    internal static unsafe void egq(mf* c, SfLock* pLock)
    {
        *(int*)(c) = (int)pLock;
        if (pLock != null)
            hct(pLock);
    }

    internal static unsafe rc* egr(hi* c)
    {
        return (rc*)(c);
    }

    /// <summary>
    /// Zeroes the three words first, then hands ezx the element count (end − begin) / 24 together
    /// with the source range. For example, a 72-byte span gives 3 elements.
    /// </summary>
    [SpecialName]
    internal static unsafe hi* egt(hi* c, hi* _Right)
    {
        *(int*)(c) = 0;
        *(int*)((byte*)c + 4) = 0;
        *(int*)((byte*)c + 8) = 0;
        gv** right2 = (gv**)((byte*)_Right + 4);
        ezx(c, (uint)((*(int*)(right2) - *(int*)(_Right)) / 24), ((gv**)(_Right)), ((gv**)(right2)));

        return c;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool egu(ml* c, ml* _Right)
    {
        return (byte)((*(int*)(c) == *(int*)(_Right)) ? 1 : 0) != 0;
    }

    internal static unsafe ml* egv(ml* c, sbyte* _Parg, _Container_base0* _Pstring)
    {
        *(int*)(c) = (int)_Parg;
        return c;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool egw(mm* c, mm* _Right)
    {
        return (byte)((*(int*)(c) == *(int*)(_Right)) ? 1 : 0) != 0;
    }

    internal static unsafe re* egy(re* c, ot* _Pnode, ou* _Plist)
    {
        *(int*)(c) = (int)_Pnode;
        return c;
    }

    internal static unsafe void egz(ou* c, ot* _Ptr)
    {
    }

    internal static unsafe ou* eha(mn* c)
    {
        return (ou*)(c);
    }

    internal static unsafe ou* hkn(mn* c)
    {
        return (ou*)(c);
    }

    internal static unsafe rf* ehb(mn* c)
    {
        return (rf*)(c);
    }

    internal static unsafe mn* ehc(mn* c, rg* _Parg)
    {
        *(int*)(c) = 0; *(int*)((byte*)c + 4) = 0; emk(c);

        return c;
    }

    internal static unsafe rk* ehd(gw* c)
    {
        return (rk*)(c);
    }

    internal static unsafe rk* hkp(gw* c)
    {
        return (rk*)(c);
    }

    /// <summary>
    /// Records the new size at offset 16 and writes a 16-bit zero at that character index of the
    /// buffer returned by hkq.
    /// </summary>
    internal static unsafe void ehf(gw* c, uint _New_size)
    {
        *(int*)((byte*)c + 16) = (int)_New_size; *(short*)((byte*)hkq(((pb*)(c))) + _New_size * 2U) = 0;
    }

    /// <summary>
    /// An empty state has size 0, a capacity field of 7 and a zero first character.
    /// </summary>
    internal static unsafe void ehi(gw* c)
    {
        *(int*)((byte*)c + 16) = 0; *(int*)((byte*)c + 20) = 7; *(short*)(c) = 0;
    }

    internal static unsafe void ehj(pb._Bxty* c)
    {

    }

    internal static unsafe rk* ehl(rk* c, rk* _Al)
    {
        return c;
    }

    internal static unsafe rm* ehm(gv* c)
    {
        return (rm*)(c);
    }

    internal static unsafe rm* hkr(gv* c)
    {
        return (rm*)(c);
    }

    /// <summary>
    /// Same as ehf but with 8-bit characters, using the buffer returned by hks.
    /// </summary>
    internal static unsafe void eho(gv* c, uint _New_size)
    {
        *(int*)((byte*)c + 16) = (int)_New_size; *(sbyte*)((byte*)hks(((pc*)(c))) + _New_size) = (sbyte)0;
    }

    /// <summary>
    /// An empty state has size 0, a capacity field of 15 and a zero first byte.
    /// </summary>
    internal static unsafe void eht(gv* c)
    {
        *(int*)((byte*)c + 16) = 0; *(int*)((byte*)c + 20) = 15; *(sbyte*)(c) = 0;
    }

    internal static unsafe void ehu(pc._Bxty* c)
    {

    }

    /// <summary>
    /// Calls emv when the requested offset is larger than the size stored at offset 16. An offset
    /// equal to the size passes.
    /// </summary>
    internal static unsafe void ehv(pc* c, uint _Off)
    {
        if ((byte)((*(uint*)((byte*)c + 16) < _Off) ? 1 : 0) != 0)
        {
            emv();
        }
    }

    internal static unsafe rm* ehx(rm* c, rm* _Al)
    {
    return c;
    }

    internal static unsafe rm* ehy(rm* c)
    {
        return c;
    }

    internal static unsafe void ehz(sbyte* _Left, sbyte* _Right)
    {
    *_Left = *_Right;
    }

    /// <summary>
    /// Counts bytes up to the first zero; a null pointer must not be passed.
    /// </summary>
    internal static unsafe uint eia(sbyte* _First)
    {
        var ptr = _First;
        while (*ptr != 0)
        {
            ptr++;
        }
        return (uint)(ptr - _First);
    }

    internal static unsafe sbyte* eib(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        memmove(_First1, _First2, _Count);
        return _First1;
    }

    internal static unsafe void eid(char* _Left, char* _Right)
    {
        *(short*)(_Left) = *(short*)(_Right);
    }

    /// <summary>
    /// Counts 16-bit units up to the first zero unit.
    /// </summary>
    internal static unsafe uint eie(char* _First)
    {
        var ptr = _First;
        while (*(short*)ptr != 0)
        {
            ptr++;
        }
        return (uint)(ptr - _First);
    }

    /// <summary>
    /// The count is in characters, so the byte count passed to memmove is doubled; 5 characters
    /// move 10 bytes. Overlapping ranges are allowed because memmove is used.
    /// </summary>
    internal static unsafe char* eif(char* _First1, char* _First2, uint _Count)
    {
        memmove(_First1, _First2, _Count << 1);
        return _First1;
    }

    internal static unsafe ph* eih(ph* _Val)
    {
        return _Val;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool eii(pg* c, pg* _Right)
    {
        return (byte)((*(int*)(c) == *(int*)(_Right)) ? 1 : 0) != 0;
    }

    /// <summary>
    /// The value sits 16 bytes past the node address held at offset 0.
    /// </summary>
    internal static unsafe ph* eij(pg* c)
    {
        return (ph*)(16 + (*(int*)(c)));
    }

    internal static unsafe ex* eik(ex* c, rs* _Pnode, ps* _Plist)
    {
        *(int*)(c) = (int)_Pnode;
        return c;
    }

    internal static unsafe pq* eim(ru* c)
    {
        return (pq*)(c);
    }

    internal static unsafe void ein(ji* c)
    {
        *(int*)(c) = fai(((pq*)(c)));
    }

    /// <summary>
    /// Tags the cell as raw bytes (7) and copies valueSize − fromPos bytes starting at value +
    /// fromPos through eip.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dzl(jj* c, byte* value, uint valueSize, uint fromPos)
    {
        *(sbyte*)((byte*)c + 1) = 0; *(short*)((byte*)c + 2) = 0;
        *(sbyte*)(c) = 7;

        return eip(c, value + (fromPos), valueSize - fromPos);
    }

    internal static unsafe rv* eiq(jk* c)
    {
        return (rv*)(c);
    }

    /// <summary>
    /// Returns the left pointer when the values are equal.
    /// </summary>
    internal static unsafe uint* eis(uint* _Left, uint* _Right)
    {
        uint* result;
        if (*(uint*)_Left >= *(uint*)_Right)
        {
            result = (uint*)_Left;
        }
        else
        {
            result = (uint*)_Right;
        }

        return result;
    }

    internal static unsafe void eit(jl* c)
    {
        *(int*)(c) = fak(((pt*)(c)));
    }

    internal static unsafe jn* eiu(jo* c)
    {
        return (jn*)(16 + (*(int*)(c)));
    }

    internal static unsafe pv* eiw(rw* c)
    {
        return (pv*)(c);
    }

    internal static unsafe void eix(jp* c)
    {
        *(int*)(c) = fal(((pv*)(c)));
    }

    internal static unsafe pw* eiy(rx* c)
    {
        return (pw*)(c);
    }

    internal static unsafe px* eja(ry* c)
    {
        return (px*)(c);
    }

    internal static unsafe px* hkx(ry* c)
    {
        return (px*)(c);
    }

    internal static unsafe jq* ejc(jr* c)
    {
        return (jq*)(16 + (*(int*)(c)));
    }

    internal static unsafe jt* eje(ju* c)
    {
        return (jt*)(16 + (*(int*)(c)));
    }

    internal static unsafe pz* ejg(rz* c)
    {
        return (pz*)(c);
    }

    internal static unsafe void ejh(jv* c)
    {
        *(int*)(c) = fam(((pz*)(c)));
    }

    internal static unsafe qa* ejj(sa* c)
    {
        return (qa*)(c);
    }

    internal static unsafe void ejk(jw* c)
    {
        *(int*)(c) = fan(((qa*)(c)));
    }

    internal static unsafe void ejl(dg* c, dg* _Right)
    {

    }

    internal static unsafe qb* ejm(sb* c)
    {
        return (qb*)(c);
    }

    internal static unsafe qc* ejo(sc* c)
    {
        return (qc*)(c);
    }

    internal static unsafe void ejq(ka* c)
    {
        *(int*)(c) = fao(((qc*)(c)));
    }

    internal static unsafe kc* ejs(kd* c)
    {
        return (kc*)(16 + (*(int*)(c)));
    }

    internal static unsafe kf* eju(kg* c)
    {
        return (kf*)(16 + (*(int*)(c)));
    }

    internal static unsafe qe* ejw(sd* c)
    {
        return (qe*)(c);
    }

    internal static unsafe void ejx(kh* c)
    {
        *(int*)(c) = fap(((qe*)(c)));
    }

    internal static unsafe qf* ejz(se* c)
    {
        return (qf*)(c);
    }

    internal static unsafe void eka(ki* c)
    {
        *(int*)(c) = faq(((qf*)(c)));
    }

    internal static unsafe kk* ekc(kl* c)
    {
        return (kk*)(16 + (*(int*)(c)));
    }

    internal static unsafe qh* eke(sf* c)
    {
        return (qh*)(c);
    }

    internal static unsafe void ekf(km* c)
    {
        *(int*)(c) = far(((qh*)(c)));
    }

    internal static unsafe qj* ekh(sh* c)
    {
        return (qj*)(c);
    }

    internal static unsafe void ekj(kp* c)
    {
        *(int*)(c) = fas(((qj*)(c)));
    }

    internal static unsafe kq* ekl(kr* c)
    {
        return (kq*)(16 + (*(int*)(c)));
    }

    internal static unsafe qk* ekn(si* c)
    {
        return (qk*)(c);
    }

    internal static unsafe void eko(kt* c)
    {
        *(int*)(c) = fat(((qk*)(c)));
    }

    /// <summary>
    /// Same as dzl but copies through ekp. For example, valueSize 8 with fromPos 2 copies 6 bytes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool edx(kv* c, byte* value, uint valueSize, uint fromPos)
    {
        *(sbyte*)((byte*)c + 1) = 0; *(short*)((byte*)c + 2) = 0;
        *(sbyte*)(c) = 7;

        return ekp(c, value + (fromPos), valueSize - fromPos);
    }

    /// <summary>
    /// Matches the 113-character limit used in eeg.
    /// </summary>
    internal static unsafe ushort ekq(kw* c)
    {
        return 113;
    }

    internal static unsafe void ekr(kw* c)
    {
        *(short*)(c) = 0; *((byte*)c + 2) = 0;
    }

    /// <summary>
    /// Matches the 117-character limit used in eeh.
    /// </summary>
    internal static unsafe ushort eks(kx* c)
    {
        return 117;
    }

    /// <summary>
    /// Matches the 61-character limit used in eej.
    /// </summary>
    internal static unsafe ushort ekt(ky* c)
    {
        return 61;
    }

    internal static unsafe void eku(ky* c)
    {
        *(short*)(c) = 0; *((byte*)c + 2) = 0;
    }
}
