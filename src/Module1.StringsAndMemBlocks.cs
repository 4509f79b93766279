//Module1.cs

using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
	/// <summary>
	/// Copies the zero-terminated string starting at s + fromPos into the buffer at c + 2 and
	/// writes the copied length as a 16-bit value at c. At most 9 characters are kept, matching
	/// eof. Example: "ABC" copies A, B, C and the terminator, stores 3 and returns true. A
	/// 12-character source stops after 9 characters, writes a terminator at c + 11, stores 9 and
	/// returns false because source index 9 is not zero. A null s leaves an empty string, the same
	/// state eog produces.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eek(kz* c, sbyte* s, uint fromPos)
	{
		if (s == null)
		{
			*(short*)c = 0;
			*(sbyte*)((nint)c + 2) = 0;
			return true;
		}

		sbyte* sbytePtr = (sbyte*)((nint)c + 2);
		sbyte* destination = (sbyte*)((nint)s + (int)fromPos);
		ushort num = 0;

		sbyte ch = *destination;
		*sbytePtr = ch;

		if (ch != 0)
		{
			// The terminator is already copied before the counter moves, so an empty source exits
			// the loop with length 0.
			do
			{
				sbytePtr = (sbyte*)((nint)sbytePtr + 1);
				destination = (sbyte*)((nint)destination + 1);
				num = (ushort)(num + 1);

				// Once 9 characters are copied, the buffer is full. The character after them
				// decides whether the copy was complete (true) or cut short (false).
				if (num == 9)
				{
					*sbytePtr = 0;

					bool flag = *destination != 0;

					*(short*)c = 9;

					if (flag)
					{
						return false;
					}

					return true;
				}

				ch = *destination;
				*sbytePtr = ch;
			}
			while (ch != 0);
		}

		*(ushort*)c = num;

		return true;
	}

	internal static std.pt* ekv(std.sm* c)
	{
		return (std.pt*)c;
	}

	internal static std.ps* hkf(std.lj* c)
	{
		return (std.ps*)c;
	}

	/// <summary>
	/// Zeroes the first two 32-bit words before eoh stores fak's result in the first word. fak
	/// therefore sees a zeroed object.
	/// </summary>
	internal static std.lj* ekw(std.lj* c, ht.ci_less* _Parg)
	{
		*(int*)c = 0;
		*(int*)((nint)c + 4) = 0;
		eoh(c);
		return c;
	}

	internal static std.qm* ekx(std.sn* c)
	{
		return (std.qm*)c;
	}

	internal static std.qp* ekz(std.so* c)
	{
		return (std.qp*)c;
	}

	/// <summary>
	/// Element count for 16-byte elements: the end word at offset 8 minus the begin word at offset
	/// 0, shifted right by 4. Example: begin 0x1000 and end 0x1040 give 0x40 &gt;&gt; 4 = 4.
	/// </summary>
	internal static uint elb(std.lm* c)
	{
		return (uint)((*(int*)((nint)c + 8) - *(int*)c) >> 4);
	}

	/// <summary>
	/// Returns the same fixed constant whatever c holds; eoi returns the same value.
	/// </summary>
	internal static uint elc(std.lm* c)
	{
		return unchecked((uint)0xfffffff);
	}

	/// <summary>
	/// Reads the 16-bit field at offset 6; eoj writes it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U2)]
	internal static char elf(hr* c)
	{
		return (char)(*(ushort*)((nint)c + 6));
	}

	/// <summary>
	/// Builds a 24-byte std.gv-style object with dxg, using c's own contents as the source. dxg
	/// runs before c's first word is overwritten, so the source data is still intact when it is
	/// read. If dxg throws, flag stays true and the finally block frees the allocation. On success,
	/// c's first word holds the new object's address as a 32-bit value and offset 6 is set to -1.
	/// </summary>
	internal static std.gw* elg(hr* c)
	{
		std.gw* gw;
		std.gw* gw2 = (std.gw*)@new(24u);
		bool flag = true;

		try
		{
			if (gw2 == null)
			{
				gw = null;
			}
			else
			{
				gw = dxg(gw2, (char*)c);
			}

			// Reached only when dxg returns normally. Past this point the finally block keeps the
			// allocation.
			flag = false;
		}
		finally
		{
			if (flag)
			{
				delete(gw2, 24u);
			}
		}

		*(int*)c = (int)gw;
		*(short*)((nint)c + 6) = -1;

		return gw;
	}

	/// <summary>
	/// Same allocate, construct and publish sequence as elg, but the source is ws with an explicit
	/// length len instead of c's contents. Nothing is returned.
	/// </summary>
	internal static void elh(hr* c, char* ws, uint len)
	{
		std.gw* gw = (std.gw*)@new(24u);
		std.gw* gw2;
		bool flag = true;

		try
		{
			if (gw == null)
			{
				gw2 = null;
			}
			else
			{
				gw2 = dxg(gw, ws, len);
			}

			flag = false;
		}
		finally
		{
			if (flag)
			{
				delete(gw, 24u);
			}
		}

		*(int*)c = (int)gw2;
		*(short*)((nint)c + 6) = -1;
	}

	/// <summary>
	/// Byte at offset 7 is the hq counterpart of hr's 16-bit field at offset 6.
	/// </summary>
	internal static void elk(hq* c, sbyte value)
	{
		*(sbyte*)((nint)c + 7) = value;
	}

	internal static sbyte ell(hq* c)
	{
		return *(sbyte*)((nint)c + 7);
	}

	/// <summary>
	/// Narrow-character twin of elg: builds with dya from c, frees the 24 bytes if dya throws, then
	/// stores the pointer and sets byte 7 to -1.
	/// </summary>
	internal static std.gv* elm(hq* c)
	{
		std.gv* gv;
		std.gv* gv2 = (std.gv*)@new(24u);
		bool flag = true;

		try
		{
			if (gv2 == null)
			{
				gv = null;
			}
			else
			{
				gv = dya(gv2, (sbyte*)c);
			}

			flag = false;
		}
		finally
		{
			if (flag)
			{
				delete(gv2, 24u);
			}
		}

		*(int*)c = (int)gv;
		*(sbyte*)((nint)c + 7) = -1;

		return gv;
	}

	/// <summary>
	/// Narrow-character twin of elh, building from s and len with dya.
	/// </summary>
	internal static void efv(hq* c, sbyte* s, uint len)
	{
		std.gv* gv = (std.gv*)@new(24u);
		std.gv* gv2;
		bool flag = true;

		try
		{
			if (gv == null)
			{
				gv2 = null;
			}
			else
			{
				gv2 = dya(gv, s, len);
			}

			flag = false;
		}
		finally
		{
			if (flag)
			{
				delete(gv, 24u);
			}
		}

		*(int*)c = (int)gv2;
		*(sbyte*)((nint)c + 7) = -1;
	}

	internal static std.qr* elo(std.ss* c)
	{
		return (std.qr*)c;
	}

	internal static std.qr* hlk(std.ss* c)
	{
		return (std.qr*)c;
	}

	/// <summary>
	/// Returns the address of byte _Pos after checking it against the size, which is the word at
	/// offset 4 minus the word at offset 0. Example: begin 0x2000 and end 0x2010 give size 16, so
	/// _Pos 16 calls eok while _Pos 15 returns 0x200F. The address is still computed and returned
	/// after eok returns.
	/// </summary>
	internal static byte* elp(std.lo* c, uint _Pos)
	{
		uint first = (uint)(*(int*)c);

		if ((uint)(*(int*)((nint)c + 4) - (int)first) <= _Pos)
		{
			eok();
		}

		return (byte*)(first + _Pos);
	}

	/// <summary>
	/// Byte 14 equal to 255 marks the block as holding a TRefCountedProxy rather than inline bytes;
	/// eol performs the same test.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool elr(SF.MemBlock.lp* c)
	{
		return *(byte*)((nint)c + 14) == 255;
	}

	/// <summary>
	/// Switches the block to proxy mode: sets the marker to 255 and zeroes the first word, but only
	/// if it is not already a proxy. An existing proxy is left untouched, so repeated calls do not
	/// reset it.
	/// </summary>
	internal static SF.MemBlock.TRefCountedProxy* els(SF.MemBlock.lp* c)
	{
		if (*(byte*)((nint)c + 14) != 255)
		{
			*(sbyte*)((nint)c + 14) = -1;
			*(int*)c = 0;
		}

		return (SF.MemBlock.TRefCountedProxy*)c;
	}

	/// <summary>
	/// Reverses els: when the marker is 255, gts is called on the proxy first, then the marker
	/// drops to 0 (empty inline). A non-proxy block is left unchanged.
	/// </summary>
	internal static void elt(SF.MemBlock.lp* c)
	{
		if (*(byte*)((nint)c + 14) == 255)
		{
			gts((SF.MemBlock.TRefCountedProxy*)c, 0u);
			*(sbyte*)((nint)c + 14) = 0;
		}
	}

	internal static SF.MemBlock.TRefCountedProxy* elu(SF.MemBlock.lp* c)
	{
		return (SF.MemBlock.TRefCountedProxy*)c;
	}

	/// <summary>
	/// Copies other by reusing its marker as the byte count. If other is in proxy mode, the count
	/// is 255, which exceeds 14, so the inline overload leaves c empty rather than copying.
	/// </summary>
	internal static void elv(SF.MemBlock.qt* c, SF.MemBlock.qt* other)
	{
		elv(c, (void*)other, (uint)(*(byte*)((nint)other + 14)));
	}

	internal static void elw(SF.MemBlock.qt* c)
	{
		*(sbyte*)((nint)c + 14) = 0;
	}

	internal static void elx(std.lr* c, std.lr* _Right)
	{
	}

	internal static std.qu* ely(std.st* c)
	{
		return (std.qu*)c;
	}

	internal static std.qw* ema(std.sv* c)
	{
		return (std.qw*)c;
	}

	internal static std.qx* emc(std.sw* c)
	{
		return (std.qx*)c;
	}

	internal static std.rc* eme(std.ta* c)
	{
		return (std.rc*)c;
	}

	internal static std.rc* hkm(std.hi* c)
	{
		return (std.rc*)c;
	}

	internal static std.rc* emf(std.rc* c, std.rc* _Al)
	{
		return c;
	}

	internal static void emh(std.ml* c, std.ml* _Right)
	{
	}

	internal static std.rf* emi(std.tc* c)
	{
		return (std.rf*)c;
	}

	/// <summary>
	/// Stores fax's result in the first word, following the same pattern as eoh.
	/// </summary>
	internal static void emk(std.mn* c)
	{
		*(int*)c = (int)fax((std.rf*)c);
	}

	internal static std.rk* eml(std.ox* c)
	{
		return (std.rk*)c;
	}

	internal static std.rk* hlp(std.ox* c)
	{
		return (std.rk*)c;
	}

	internal static void emn(std.pb._Bxty* c)
	{
	}

	internal static void emo(std.pb* c)
	{
	}

	/// <summary>
	/// True when the 32-bit value at offset 20 exceeds 7; emx uses 15 for std.pc.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool emp(std.pb* c)
	{
		return (uint)(*(int*)((nint)c + 20)) > 7u;
	}

	internal static std.rm* emq(std.oy* c)
	{
		return (std.rm*)c;
	}

	internal static std.rm* hlq(std.oy* c)
	{
		return (std.rm*)c;
	}

	internal static void emr(std.gv* c, std.gv* _Right)
	{
	}

	internal static void emt(std.pc._Bxty* c)
	{
	}

	internal static void emw(std.pc* c)
	{
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool emx(std.pc* c)
	{
		return (uint)(*(int*)((nint)c + 20)) > 15u;
	}

	/// <summary>
	/// Equality and inequality for these handle types compare only the first 32-bit word, the
	/// address each one holds.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool emy(std.em* c, std.em* _Right)
	{
		return *(int*)c != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool emz(std.em* c, std.em* _Right)
	{
		return *(int*)c == *(int*)_Right;
	}

	internal static std.rv* enc(std.th* c)
	{
		return (std.rv*)c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool enf(std.en* c, std.en* _Right)
	{
		return *(int*)c != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eng(std.en* c, std.en* _Right)
	{
		return *(int*)c == *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool enk(std.eo* c, std.eo* _Right)
	{
		return *(int*)c != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool enl(std.eo* c, std.eo* _Right)
	{
		return *(int*)c == *(int*)_Right;
	}

	/// <summary>
	/// Clears the structure whose head node is stored at c. fbc receives the node held in the
	/// head's offset-4 link and must run before that link is overwritten. Afterwards the head's
	/// three links point back to the head itself, and the count at offset 4 is 0.
	/// </summary>
	internal static void enm(std.ka* c)
	{
		std.ny* ptr = (std.ny*)(*(int*)c);
		fbc((std.nz*)c, (std.qc*)c, (std.ny*)(*(int*)((nint)ptr + 4)));
		*(int*)((nint)ptr + 4) = (int)ptr;
		*(int*)ptr = (int)ptr;
		*(int*)((nint)ptr + 8) = (int)ptr;
		*(int*)((nint)c + 4) = 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eno(std.ep* c, std.ep* _Right)
	{
		return *(int*)c != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool enp(std.ep* c, std.ep* _Right)
	{
		return *(int*)c == *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool enq(std.eq* c, std.eq* _Right)
	{
		return *(int*)c != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool enr(std.eq* c, std.eq* _Right)
	{
		return *(int*)c == *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool enw(std.er* c, std.er* _Right)
	{
		return *(int*)c != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool enx(std.er* c, std.er* _Right)
	{
		return *(int*)c == *(int*)_Right;
	}

	/// <summary>
	/// Same clearing sequence as enm for the std.km layout, with fbg releasing the nodes.
	/// </summary>
	internal static void enz(std.km* c)
	{
		std.oe* ptr = (std.oe*)(*(int*)c);
		fbg((std.of*)c, (std.qh*)c, (std.oe*)(*(int*)((nint)ptr + 4)));
		*(int*)((nint)ptr + 4) = (int)ptr;
		*(int*)ptr = (int)ptr;
		*(int*)((nint)ptr + 8) = (int)ptr;
		*(int*)((nint)c + 4) = 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eob(std.es* c, std.es* _Right)
	{
		return *(int*)c != *(int*)_Right;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eoc(std.es* c, std.es* _Right)
	{
		return *(int*)c == *(int*)_Right;
	}

	/// <summary>
	/// The fixed capacity that eek enforces when copying.
	/// </summary>
	internal static ushort eof(kz* c)
	{
		return 9;
	}

	/// <summary>
	/// Resets to the same empty state eek gives a null source: length 0 and a terminator at offset
	/// 2.
	/// </summary>
	internal static void eog(kz* c)
	{
		*(short*)c = 0;
		*(sbyte*)((nint)c + 2) = 0;
	}

	internal static void eoh(std.lj* c)
	{
		*(int*)c = (int)fak((std.pt*)c);
	}

	internal static std.qp* hki(std.lm* c)
	{
		return (std.qp*)c;
	}

	internal static uint eoi(std.qp* c)
	{
		return unchecked((uint)0xfffffff);
	}

	internal static void eoj(hr* c, [MarshalAs(UnmanagedType.U2)] char value)
	{
		*(char*)((nint)c + 6) = value;
	}

	internal static SF.MemBlock.TRefCountedProxy* hll(SF.MemBlock.lp* c)
	{
		return (SF.MemBlock.TRefCountedProxy*)c;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eol(SF.MemBlock.lp* c)
	{
		return *(byte*)((nint)c + 14) == 255;
	}

	/// <summary>
	/// Stores up to 14 bytes inline at the start of c and records the count in byte 14. A count of
	/// 0, a count above 14 or a null ptr each set the count to 0 and copy nothing. Example: byteCnt
	/// 5 sets byte 14 to 5 and copies 5 bytes to offsets 0 to 4. The checks run before the memmove,
	/// so at most 14 bytes are ever written.
	/// </summary>
	internal static void elv(SF.MemBlock.qt* c, void* ptr, uint byteCnt)
	{
		if (byteCnt == 0u)
		{
			*(sbyte*)((nint)c + 14) = 0;
			return;
		}

		if (byteCnt > 14u)
		{
			*(sbyte*)((nint)c + 14) = 0;
			return;
		}

		if (ptr == null)
		{
			*(sbyte*)((nint)c + 14) = 0;
			return;
		}

		*(sbyte*)((nint)c + 14) = (sbyte)byteCnt;
		memmove(c, ptr, byteCnt);
	}

	internal static void* eom(SF.MemBlock.qt* c)
	{
		return (void*)c;
	}

	internal static void* hls(SF.MemBlock.qt* c)
	{
		return (void*)c;
	}

	/// <summary>
	/// Marks c as a proxy (255) without touching the stored bytes.
	/// </summary>
	internal static void eon(SF.MemBlock.qt* c)
	{
		*(sbyte*)((nint)c + 14) = -1;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eoo(SF.MemBlock.qt* c)
	{
		if (*(byte*)((nint)c + 14) == 255)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns the raw marker, which is 0 to 14 for inline data or 255 for a proxy.
	/// </summary>
	internal static uint eop(SF.MemBlock.qt* c)
	{
		return (uint)(*(byte*)((nint)c + 14));
	}

	internal static std.rc* hln(std.ta* c)
	{
		return (std.rc*)c;
	}

	internal static void eou(std.nz* c, std.ny* _Ptr)
	{
	}

	internal static void eoy(std.of* c, std.oe* _Ptr)
	{
	}

	internal static std.qp* hlj(std.so* c)
	{
		return (std.qp*)c;
	}

	/// <summary>
	/// Reports whether byteCnt fits the 14-byte inline area using the same limit elv checks; 14
	/// itself fits.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool epb(SF.MemBlock.qt* c, uint byteCnt)
	{
		if (byteCnt > 14u)
		{
			return false;
		}
		return true;
	}

	internal static sbyte* eqd(std.cg* _It)
	{
		return (sbyte*)(*(int*)_It);
	}

	/// <summary>
	/// Byte distance between the two pointers' 32-bit values.
	/// </summary>
	internal static int eqe(sbyte** _First, sbyte** _Last)
	{
		return *(int*)_Last - *(int*)_First;
	}

	internal static sbyte* eqf(std.cg* _It, int _Off)
	{
		return (sbyte*)(*(int*)_It);
	}

	/// <summary>
	/// Passes buff with a fixed size of 20 bytes for 32-bit values; eqi uses 30 bytes for 64-bit
	/// values.
	/// </summary>
	internal static sbyte* eqg(a.abp* buff, int val)
	{
		return fjd((sbyte*)buff, 20u, val);
	}

	internal static sbyte* eqh(a.abp* buff, uint val)
	{
		return fje((sbyte*)buff, 20u, val);
	}

	internal static sbyte* eqi(a.abq* buff, long val)
	{
		return fjf((sbyte*)buff, 30u, val);
	}

	/// <summary>
	/// Appends value and returns c so calls can be chained; esb does the same for a single
	/// character.
	/// </summary>
	internal static SfStringBuilder* eqn(SfStringBuilder* c, sbyte* value)
	{
		cpi(c, value);
		return c;
	}

	/// <summary>
	/// Reads other's size and data pointer first, then resets c with efj, then copies with dut.
	/// </summary>
	internal static void eqo(ho* c, ho* other)
	{
		uint size = duv(other);
		void* value = (void*)dur(other);
		efj(c);
		dut(c, value, size);
	}

	/// <summary>
	/// Equality via fsq on each object's data from ehw and its size from offset 16; eqy negates
	/// this.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eqp(std.gv* _Left, std.gv* _Right)
	{
		uint _Size1 = (uint)(*(int*)((nint)_Left + 16));
		uint _Size2 = (uint)(*(int*)((nint)_Right + 16));

		return fsq(ehw((std.pc*)_Left), _Size1, ehw((std.pc*)_Right), _Size2);
	}

	/// <summary>
	/// Each TView accessor reinterprets the address in the view's first word as a pointer to the
	/// requested element type.
	/// </summary>
	internal static int* eqq(SF.MemBlock.TView* c)
	{
		return (int*)(*(int*)c);
	}

	internal static long* eqr(SF.MemBlock.TView* c)
	{
		return (long*)(*(int*)c);
	}

	internal static double* eqs(SF.MemBlock.TView* c)
	{
		return (double*)(*(int*)c);
	}

	internal static bool* eqt(SF.MemBlock.TView* c)
	{
		return (bool*)(*(int*)c);
	}

	internal static SfDate* equ(SF.MemBlock.TView* c)
	{
		return (SfDate*)(*(int*)c);
	}

	internal static SfTime* eqv(SF.MemBlock.TView* c)
	{
		return (SfTime*)(*(int*)c);
	}

	internal static sbyte* eqw(SF.MemBlock.TView* c)
	{
		return (sbyte*)(*(int*)c);
	}

	internal static char* eqx(SF.MemBlock.TView* c)
	{
		return (char*)(*(int*)c);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool eqy(std.gv* _Left, std.gv* _Right)
	{
		return !eqp(_Left, _Right);
	}

	/// <summary>
	/// Each request and response builder below calls gzw with a fixed byte size for its message
	/// type when czu reports true, and otherwise calls gzu with only the ID. The result is cast to
	/// the matching message type; here the size is 88.
	/// </summary>
	internal static SRtdMsgConnectRq* eqz(RtdConnectionBaseExt* c, ERtdMsgID msgID)
	{
		SRtdMsg* result;

		if (czu(c) != false)
		{
			result = gzw(c, msgID, 88u);
		}
		else
		{
			result = gzu(c, msgID);
		}

		return (SRtdMsgConnectRq*)result;
	}

	internal static SRtdMsgConnectRp* era(RtdConnectionBaseExt* c, ERtdMsgID msgID)
	{
		SRtdMsg* result;

		if (czu(c) != false)
		{
			result = gzw(c, msgID, 100u);
		}
		else
		{
			result = gzu(c, msgID);
		}

		return (SRtdMsgConnectRp*)result;
	}

	internal static SRtdMsgDisconnectRq* erb(RtdConnectionBaseExt* c, ERtdMsgID msgID)
	{
		SRtdMsg* result;

		if (czu(c) != false)
		{
			result = gzw(c, msgID, 128u);
		}
		else
		{
			result = gzu(c, msgID);
		}

		return (SRtdMsgDisconnectRq*)result;
	}

	internal static SRtdMsgHeartbeatRq* erc(RtdConnectionBaseExt* c, ERtdMsgID msgID)
	{
		SRtdMsg* result;

		if (czu(c) != false)
		{
			result = gzw(c, msgID, 12u);
		}
		else
		{
			result = gzu(c, msgID);
		}

		return (SRtdMsgHeartbeatRq*)result;
	}

	internal static SRtdMsgHeartbeatRp* erd(RtdConnectionBaseExt* c, ERtdMsgID msgID)
	{
		SRtdMsg* result;

		if (czu(c) != false)
		{
			result = gzw(c, msgID, 12u);
		}
		else
		{
			result = gzu(c, msgID);
		}

		return (SRtdMsgHeartbeatRp*)result;
	}

	internal static SRtdMsgUnsubscribeRq* ere(RtdConnectionBaseExt* c, ERtdMsgID msgID)
	{
		SRtdMsg* result;

		if (czu(c) != false)
		{
			result = gzw(c, msgID, 12u);
		}
		else
		{
			result = gzu(c, msgID);
		}

		return (SRtdMsgUnsubscribeRq*)result;
	}

	internal static SRtdMsgUnsubscribeAllRq* erf(RtdConnectionBaseExt* c, ERtdMsgID msgID)
	{
		SRtdMsg* result;

		if (czu(c) != false)
		{
			result = gzw(c, msgID, 8u);
		}
		else
		{
			result = gzu(c, msgID);
		}

		return (SRtdMsgUnsubscribeAllRq*)result;
	}

	internal static SRtdMsgSetDefaultPublisherRq* erg(RtdConnectionBaseExt* c, ERtdMsgID msgID)
	{
		SRtdMsg* result;

		if (czu(c) != false)
		{
			result = gzw(c, msgID, 20u);
		}
		else
		{
			result = gzu(c, msgID);
		}

		return (SRtdMsgSetDefaultPublisherRq*)result;
	}

	internal static SRtdMsgMonitorRq* erh(RtdConnectionBaseExt* c, ERtdMsgID msgID)
	{
		SRtdMsg* result;

		if (czu(c) != false)
		{
			result = gzw(c, msgID, 16u);
		}
		else
		{
			result = gzu(c, msgID);
		}

		return (SRtdMsgMonitorRq*)result;
	}

	internal static SRtdMsgMonitorRp* eri(RtdConnectionBaseExt* c, ERtdMsgID msgID)
	{
		SRtdMsg* result;

		if (czu(c) != false)
		{
			result = gzw(c, msgID, 16u);
		}
		else
		{
			result = gzu(c, msgID);
		}

		return (SRtdMsgMonitorRp*)result;
	}

	internal static SRtdMsgTopicRemove* erj(RtdConnectionBaseExt* c, ERtdMsgID msgID)
	{
		SRtdMsg* result;

		if (czu(c) != false)
		{
			result = gzw(c, msgID, 12u);
		}
		else
		{
			result = gzu(c, msgID);
		}

		return (SRtdMsgTopicRemove*)result;
	}

	/// <summary>
	/// Less-than ordering: true only when fsp's three-way comparison of data and sizes is negative.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool err(std.gv* _Left, std.gv* _Right)
	{
		uint _Size1 = (uint)(*(int*)((nint)_Left + 16));
		uint _Size2 = (uint)(*(int*)((nint)_Right + 16));

		return fsp(ehw((std.pc*)_Left), _Size1, ehw((std.pc*)_Right), _Size2) < 0;
	}

	internal static SfStringBuilder* esb(SfStringBuilder* c, sbyte value)
	{
		ehp((std.gv*)c, value);
		return c;
	}

	/// <summary>
	/// Turns a length into an end pointer and defers to the overload that takes a pointer range.
	/// </summary>
	internal static int esc(sbyte* buff, uint len)
	{
		return esc(buff, (sbyte*)((nint)buff + (int)len));
	}

	internal static long esd(sbyte* buff, uint len)
	{
		return esd(buff, (sbyte*)((nint)buff + (int)len));
	}

	/// <summary>
	/// Frees a subtree starting at _Rootnode, stopping at any node whose byte 13 is non-zero. The
	/// child at offset 8 is handled by recursion and the link at offset 0 by the loop, so recursion
	/// depth follows only one side. Each node is released as 20 bytes.
	/// </summary>
	internal static void esx(std.nr* c, std.pq* _Al, std.nq* _Rootnode)
	{
		std.nq* ptr;

		if (*(sbyte*)((nint)_Rootnode + 13) == 0)
		{
			do
			{
				esx(c, _Al, (std.nq*)(*(int*)((nint)_Rootnode + 8)));
				ptr = _Rootnode;
				_Rootnode = (std.nq*)(*(int*)_Rootnode);
				delete(ptr, 20u);
			}
			while (*(sbyte*)((nint)_Rootnode + 13) == 0);
		}
	}

	internal static double* esz(double* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// When the words at offsets 4 and 8 are equal, fkw is called with that value; otherwise fkv
	/// handles d. etk, etn and eug follow the same choice.
	/// </summary>
	internal static double* eta(std.jk* c, double* d)
	{
		uint num = (uint)(*(int*)((nint)c + 4));

		if ((int)num == *(int*)((nint)c + 8))
		{
			return fkw(c, num, d);
		}
		else
		{
			return fkv(c, d);
		}
	}

	/// <summary>
	/// Zeroes all three 32-bit words; etl, eto and etq do the same for their types.
	/// </summary>
	internal static std.th* etb(std.th* c, std._Zero_then_variadic_args_t tag)
	{
		*(int*)c = 0;
		*(int*)((nint)c + 4) = 0;
		*(int*)((nint)c + 8) = 0;
		return c;
	}

	internal static std.gv* etc(std.gv* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same subtree release as esx, but nodes are freed as 24 bytes.
	/// </summary>
	internal static void eth(std.nt* c, std.pv* _Al, std.ns* _Rootnode)
	{
		std.ns* ptr;

		if (*(sbyte*)((nint)_Rootnode + 13) == 0)
		{
			do
			{
				eth(c, _Al, (std.ns*)(*(int*)((nint)_Rootnode + 8)));
				ptr = _Rootnode;
				_Rootnode = (std.ns*)(*(int*)_Rootnode);
				delete(ptr, 24u);
			}
			while (*(sbyte*)((nint)_Rootnode + 13) == 0);
		}
	}

	internal static void etj(RtdObject.RawNode* _First, RtdObject.RawNode* _Last, std.pw* _Al)
	{
	}

	internal static RtdObject.RawNode* etk(std.ja* c, RtdObject.RawNode* d)
	{
		uint num = (uint)(*(int*)((nint)c + 4));

		if ((int)num == *(int*)((nint)c + 8))
		{
			return fls(c, num, d);
		}
		else
		{
			return flr(c, d);
		}
	}

	internal static std.rx* etl(std.rx* c, std._Zero_then_variadic_args_t tag)
	{
		*(int*)c = 0;
		*(int*)((nint)c + 4) = 0;
		*(int*)((nint)c + 8) = 0;
		return c;
	}

	/// <summary>
	/// Walks [_First, _Last) in 56-byte steps and calls gty with 0 on each element. An empty range
	/// does nothing.
	/// </summary>
	internal static void etm(RtdObject.VariantNode* _First, RtdObject.VariantNode* _Last, std.px* _Al)
	{
		if ((nint)_First != (nint)_Last)
		{
			do
			{
				gty(_First, 0u);
				_First = (RtdObject.VariantNode*)((nint)_First + 56);
			}
			while ((nint)_First != (nint)_Last);
		}
	}

	internal static RtdObject.VariantNode* etn(std.jb* c, RtdObject.VariantNode* d)
	{
		uint num = (uint)(*(int*)((nint)c + 4));
		if ((int)num == *(int*)((nint)c + 8))
		{
			return flz(c, num, d);
		}
		else
		{
			return fly(c, d);
		}
	}

	internal static std.ry* eto(std.ry* c, std._One_then_variadic_args_t tag, std.px* _Val1)
	{
		*(int*)c = 0;
		*(int*)((nint)c + 4) = 0;
		*(int*)((nint)c + 8) = 0;
		return c;
	}

	internal static std.ry* etq(std.ry* c, std._Zero_then_variadic_args_t tag)
	{
		*(int*)c = 0;
		*(int*)((nint)c + 4) = 0;
		*(int*)((nint)c + 8) = 0;
		return c;
	}

	internal static void ett(std.nv* c, std.pz* _Al, std.nu* _Rootnode)
	{
		std.nu* ptr;

		if (*(sbyte*)((nint)_Rootnode + 13) == 0)
		{
			do
			{
				ett(c, _Al, (std.nu*)(*(int*)((nint)_Rootnode + 8)));
				ptr = _Rootnode;
				_Rootnode = (std.nu*)(*(int*)_Rootnode);
				delete(ptr, 24u);
			}
			while (*(sbyte*)((nint)_Rootnode + 13) == 0);
		}
	}

	/// <summary>
	/// Same traversal as esx, but each node is handed to fmm with the allocator instead of being
	/// deleted directly.
	/// </summary>
	internal static void etx(std.nx* c, std.qa* _Al, std.nw* _Rootnode)
	{
		std.nw* ptr;

		if (*(sbyte*)((nint)_Rootnode + 13) == 0)
		{
			do
			{
				etx(c, _Al, (std.nw*)(*(int*)((nint)_Rootnode + 8)));
				ptr = _Rootnode;
				_Rootnode = (std.nw*)(*(int*)_Rootnode);
				fmm(_Al, ptr);
			}
			while (*(sbyte*)((nint)_Rootnode + 13) == 0);
		}
	}

	internal static std.acg* etz(std.acg* _Val)
	{
		return _Val;
	}

	internal static std.acg* eua(std.acg* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Calls gtu with 0 on each 24-byte element in the range.
	/// </summary>
	internal static void eub(RtdTopicDesignator* _First, RtdTopicDesignator* _Last, std.qb* _Al)
	{
		if ((nint)_First != (nint)_Last)
		{
			do
			{
				gtu(_First, 0u);
				_First = (RtdTopicDesignator*)((nint)_First + 24);
			}
			while ((nint)_First != (nint)_Last);
		}
	}

	/// <summary>
	/// Copies each 24-byte element with dxy and returns the position after the last one written.
	/// Example: 3 elements advance _Dest by 72 bytes.
	/// </summary>
	internal static RtdTopicDesignator* euc(RtdTopicDesignator* _First, RtdTopicDesignator* _Last, RtdTopicDesignator* _Dest)
	{
		if ((nint)_First != (nint)_Last)
		{
			do
			{
				dxy((std.gv*)_Dest, (std.gv*)_First);
				_Dest = (RtdTopicDesignator*)((nint)_Dest + 24);
				_First = (RtdTopicDesignator*)((nint)_First + 24);
			}
			while ((nint)_First != (nint)_Last);
		}
		return _Dest;
	}

	internal static RtdTopicDesignator* eud(RtdTopicDesignator* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Releases a single element the same way eub does for each element in a range.
	/// </summary>
	internal static void eue(std.qb* _Al, RtdTopicDesignator* _Ptr)
	{
		gtu(_Ptr, 0u);
	}

	internal static RtdTopicDesignator* eug(std.jy* c, RtdTopicDesignator* d)
	{
		uint num = (uint)(*(int*)((nint)c + 4));
		if ((int)num == *(int*)((nint)c + 8))
		{
			return fmv(c, num, d);
		}
		else
		{
			return fmq(c, d);
		}
	}
}
