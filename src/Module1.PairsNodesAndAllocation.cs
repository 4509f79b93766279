/*
 * Small unsafe helpers over fixed 32-bit memory layouts: they build two-field pair records, test
 * tree nodes against a search key, release nodes, construct elements at a container's end pointer,
 * copy byte ranges and turn element counts into byte sizes. Pair builders write a 4-byte value at
 * offset 0 and a second 4-byte value or one-byte flag at offset 4. The bound tests read a byte at
 * offset 13 of a node and a key at offset 14 or 16. The end-construction helpers read the end
 * pointer at offset 4 of the container, build the element there and move that pointer forward by
 * the element's byte size. Pointer values are stored and exchanged through int, so every layout
 * here assumes 4-byte pointers.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

internal partial class Module1
{
	/// <summary>
	/// Builds a pair in c by copying the 4-byte values behind _Val1 and _Val2 into offsets 0 and 4,
	/// then returns c itself; fjw, fkd and fkr repeat this for other node types.
	/// </summary>
	internal unsafe static std.dz* fjs(std.dz* c, [In][MarshalAs(UnmanagedType.Struct)] std.oa** _Val1, [In][MarshalAs(UnmanagedType.Struct)] std.oa** _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(int*)((nint)c + 4) = *(int*)_Val2;
		return c;
	}

	internal unsafe static RtdSubscriptionRecord* fjt(RtdSubscriptionRecord* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.dy* fjw(std.dy* c, [In][MarshalAs(UnmanagedType.Struct)] std.ny** _Val1, [In][MarshalAs(UnmanagedType.Struct)] std.ny** _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(int*)((nint)c + 4) = *(int*)_Val2;
		return c;
	}

	internal unsafe static std.gv* fjx(std.gv* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RtdTopicRecord** fjy(RtdTopicRecord** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.iw* fka(std.iw* _Arg)
	{
		return (std.iw*)_Arg;
	}

	internal unsafe static uint* fkc(std.jt* _Val)
	{
		return (uint*)_Val;
	}

	/// <summary>
	/// Same two-slot pair build as fjs, for std.nu node pointers.
	/// </summary>
	internal unsafe static std.dx* fkd(std.dx* c, [In][MarshalAs(UnmanagedType.Struct)] std.nu** _Val1, [In][MarshalAs(UnmanagedType.Struct)] std.nu** _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(int*)((nint)c + 4) = *(int*)_Val2;
		return c;
	}

	internal unsafe static void* fke(RtdConnectionBase_BAK* src)
	{
		return src;
	}

	internal unsafe static void* fkg(RtdConnectionBaseExt* src)
	{
		return src;
	}

	internal unsafe static std.dw* fkr(std.dw* c, [In][MarshalAs(UnmanagedType.Struct)] std.nq** _Val1, [In][MarshalAs(UnmanagedType.Struct)] std.nq** _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(int*)((nint)c + 4) = *(int*)_Val2;
		return c;
	}

	/// <summary>
	/// Exchange: saves the pointer held at *_Val, overwrites it with the one at *_New_val and
	/// returns the saved one. If *_Val held node A and *_New_val node B, *_Val ends as B and A is
	/// returned, so the caller still has the old node to release.
	/// </summary>
	internal unsafe static std.nq* fks(std.nq** _Val, [In][MarshalAs(UnmanagedType.Struct)] std.nq** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.nq*)result;
	}

	/// <summary>
	/// Releases _Ptr as a 20-byte block through delete; the local num holds the same size and is
	/// not read again.
	/// </summary>
	internal unsafe static void fkt(std.pq* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.nq* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 20u;
		delete(ptr, 20u);
	}

	internal unsafe static double* fku(double* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// True only when the byte at offset 13 of _Bound is zero and err reports false for _Keyval
	/// against the key stored at offset 16 of _Bound. A nonzero byte at 13 gives false without err
	/// being called, because &amp;&amp; stops evaluating after its left side fails.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fky(std.jl* c, [In][MarshalAs(UnmanagedType.Struct)] std.rs* _Bound, [In][MarshalAs(UnmanagedType.Struct)] std.gv* _Keyval)
	{
		int result;
		if (*(sbyte*)((nint)_Bound + 13) == 0 && !err(_Keyval, (std.gv*)((nint)_Bound + 16)))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Pair of a node pointer and a one-byte flag: the pointer goes to offset 0, and only the
	/// single byte at offset 4 is written from _Val2, so bytes 5 to 7 of c keep whatever they held
	/// before.
	/// </summary>
	internal unsafe static std.acc* fkz(std.acc* c, std.rs** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	internal unsafe static std.gv* fla(std.gv* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Stores the address of _Keyval at offset 0, not the key value it points to, so c is only
	/// meaningful while that key storage stays alive.
	/// </summary>
	internal unsafe static std.agx* flb(std.agx* c, std.gv* _Keyval)
	{
		*(int*)c = (int)_Keyval;
		return c;
	}

	internal unsafe static std.gx* flc(std.gx* c)
	{
		return c;
	}

	internal unsafe static std.acc* fle(std.acc* c, std.rs** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	/// <summary>
	/// Releases _Ptr as a 44-byte block through delete.
	/// </summary>
	internal unsafe static void flf(std.pt* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.rs* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 44u;
		delete(ptr, 44u);
	}

	/// <summary>
	/// True when the byte at offset 13 of _Bound is zero and the key at _Keyval is not below the
	/// uint at offset 16. Node key 5 with search key 7 gives true, and with search key 3 gives
	/// false. Both sides are cast to uint, so a stored 0xFFFFFFFF compares as the largest value
	/// rather than as -1.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool flh(std.jp* c, [In][MarshalAs(UnmanagedType.Struct)] std.ns* _Bound, [In] uint* _Keyval)
	{
		int result;
		if (*(sbyte*)((nint)_Bound + 13) == 0 && ((uint)(*(int*)_Keyval) < (uint)(*(int*)((nint)_Bound + 16)) ? 1u : 0u) == 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Pointer-and-flag pair for std.ns nodes, laid out the same way as fkz.
	/// </summary>
	internal unsafe static std.acd* fli(std.acd* c, std.ns** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	internal unsafe static uint* flj(uint* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Like flb, keeps the address of the uint key at offset 0, not its value.
	/// </summary>
	internal unsafe static std.agz* flk(std.agz* c, uint* _Keyval)
	{
		*(int*)c = (int)_Keyval;
		return c;
	}

	internal unsafe static std.acd* flm(std.acd* c, std.ns** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	/// <summary>
	/// Exchange for std.ns pointers: writes the new pointer and returns the one it replaced.
	/// </summary>
	internal unsafe static std.ns* fln(std.ns** _Val, [In][MarshalAs(UnmanagedType.Struct)] std.ns** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.ns*)result;
	}

	/// <summary>
	/// Releases _Ptr as a 24-byte block; flp does exactly the same.
	/// </summary>
	internal unsafe static void flo(std.pv* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.ns* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 24u;
		delete(ptr, 24u);
	}

	internal unsafe static void flp(std.pv* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.ns* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 24u;
		delete(ptr, 24u);
	}

	internal unsafe static RtdObject.RawNode* flq(RtdObject.RawNode* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Constructs a 24-byte node in place at the container's end pointer (offset 4 of c) via dls,
	/// then moves that pointer on by 24 and returns the slot just filled. With the end at address
	/// 1000, the node is built at 1000, the end becomes 1024 and 1000 is returned. The end is read
	/// again after dls, so the slot returned is the address held once dls has finished.
	/// </summary>
	internal unsafe static RtdObject.RawNode* flr(std.ja* c, [In][MarshalAs(UnmanagedType.Struct)] RtdObject.RawNode* _Val0)
	{
		dls(*(int*)((nint)c + 4), _Val0);
		int num = *(int*)((nint)c + 4);
		int result = num;
		*(int*)((nint)c + 4) = num + 24;
		return (RtdObject.RawNode*)result;
	}

	internal unsafe static RtdObject.VariantNode* flt(RtdObject.VariantNode* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Hands the node to gty with 0u; no memory is freed here directly.
	/// </summary>
	internal unsafe static void flu(std.px* _Al, [In][MarshalAs(UnmanagedType.Struct)] RtdObject.VariantNode* _Ptr)
	{
		gty(_Ptr, 0u);
	}

	internal unsafe static RtdObject.VariantNode** flv(RtdObject.VariantNode** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Dereferences the iterator to the node pointer it holds.
	/// </summary>
	internal unsafe static RtdObject.VariantNode* flw([In][MarshalAs(UnmanagedType.Struct)] RtdObject.VariantNode** _It)
	{
		return *(RtdObject.VariantNode**)_It;
	}

	internal unsafe static RtdObject.VariantNode* flx(RtdObject.VariantNode* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same in-place construction as flr, but through dlq and with a 56-byte step: end 1000 becomes
	/// 1056, and 1000 is returned.
	/// </summary>
	internal unsafe static RtdObject.VariantNode* fly(std.jb* c, [In][MarshalAs(UnmanagedType.Struct)] RtdObject.VariantNode* _Val0)
	{
		dlq(*(int*)((nint)c + 4), _Val0);
		int num = *(int*)((nint)c + 4);
		int result = num;
		*(int*)((nint)c + 4) = num + 56;
		return (RtdObject.VariantNode*)result;
	}

	internal unsafe static std.px* fma(std.px* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RtdObject.VariantNode** fmb(RtdObject.VariantNode** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Same unsigned not-less-than test as flh, for std.nu nodes with the key at offset 16.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fme(std.jv* c, [In][MarshalAs(UnmanagedType.Struct)] std.nu* _Bound, [In] uint* _Keyval)
	{
		int result;
		if (*(sbyte*)((nint)_Bound + 13) == 0 && ((uint)(*(int*)_Keyval) < (uint)(*(int*)((nint)_Bound + 16)) ? 1u : 0u) == 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Pointer-and-flag pair for std.nu nodes; fmh is identical.
	/// </summary>
	internal unsafe static std.ace* fmf(std.ace* c, std.nu** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	internal unsafe static std.ace* fmh(std.ace* c, std.nu** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	/// <summary>
	/// Exchange for std.nu pointers; returns the displaced pointer.
	/// </summary>
	internal unsafe static std.nu* fmi(std.nu** _Val, [In][MarshalAs(UnmanagedType.Struct)] std.nu** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.nu*)result;
	}

	/// <summary>
	/// Releases a std.nu node as a 24-byte block.
	/// </summary>
	internal unsafe static void fmj(std.pz* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.nu* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 24u;
		delete(ptr, 24u);
	}

	/// <summary>
	/// Reinterprets the std.jq address as std.gv with no conversion of the data.
	/// </summary>
	internal unsafe static std.gv* fmk(std.jq* _Val)
	{
		return (std.gv*)_Val;
	}

	/// <summary>
	/// Exchange for std.nw pointers.
	/// </summary>
	internal unsafe static std.nw* fml(std.nw** _Val, [In][MarshalAs(UnmanagedType.Struct)] std.nw** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.nw*)result;
	}

	/// <summary>
	/// Calls hbm on the member at offset 16 with 0u before freeing the 44-byte block. The order is
	/// required: once delete has run, that member's memory can no longer be touched. fmn frees the
	/// same block size without the hbm step.
	/// </summary>
	internal unsafe static void fmm(std.qa* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.nw* _Ptr)
	{
		hbm((std.jq*)((nint)_Ptr + 16), 0u);
		void* ptr = _Ptr;
		uint num = 44u;
		delete(ptr, 44u);
	}

	internal unsafe static void fmn(std.qa* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.nw* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 44u;
		delete(ptr, 44u);
	}

	internal unsafe static RtdTopicDesignator* fmo(RtdTopicDesignator* _Arg)
	{
		return _Arg;
	}

	internal unsafe static RtdTopicDesignator* fmp(RtdTopicDesignator* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copy-constructs a 24-byte RtdTopicDesignator at the end pointer (offset 4) through dya from
	/// _Val. It then re-reads the end pointer, advances it by 24 and returns the slot's address.
	/// </summary>
	internal unsafe static RtdTopicDesignator* fmq(std.jy* c, [In][MarshalAs(UnmanagedType.Struct)] RtdTopicDesignator* _Val)
	{
		int num = *(int*)((nint)c + 4);
		dya((std.gv*)num, (std.gv*)_Val);
		num = *(int*)((nint)c + 4);
		int num2 = num + 24;
		int result = num;
		*(int*)((nint)c + 4) = num2;
		return (RtdTopicDesignator*)result;
	}

	/// <summary>
	/// Stores the allocator pointer at offset 0 of c and constructs the designator in place at
	/// offset 4 by copying _Val through dya; the designator therefore starts 4 bytes into c.
	/// </summary>
	internal unsafe static std.aej* fmr(std.aej* c, std.qb* _Al_, RtdTopicDesignator* _Val)
	{
		*(int*)c = (int)_Al_;
		std.aej* ptr = (std.aej*)((nint)c + 4);
		RtdTopicDesignator* ptr2 = (RtdTopicDesignator*)ptr;
		dya((std.gv*)ptr, (std.gv*)_Val);
		return c;
	}

	internal unsafe static RtdTopicDesignator* fms(RtdTopicDesignator* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Builds a designator at _Ptr from _Val0 through dya; the allocator argument is not read.
	/// </summary>
	internal unsafe static void fmt(std.qb* _Al, [In][MarshalAs(UnmanagedType.Struct)] RtdTopicDesignator* _Ptr, [In][MarshalAs(UnmanagedType.Struct)] RtdTopicDesignator* _Val0)
	{
		RtdTopicDesignator* ptr = _Ptr;
		dya((std.gv*)_Ptr, (std.gv*)_Val0);
	}

	/// <summary>
	/// Copies [_First, _Last) backward so that it ends just before _Dest, 24 bytes per element
	/// through dxy, and returns the new start. With two elements, _Last-24 goes to _Dest-24, then
	/// _First goes to _Dest-48, and _Dest-48 is returned. Walking from the end lets the destination
	/// overlap the tail of the source. An empty range returns _Dest unchanged.
	/// </summary>
	internal unsafe static RtdTopicDesignator* fmu([In][MarshalAs(UnmanagedType.Struct)] RtdTopicDesignator* _First, [In][MarshalAs(UnmanagedType.Struct)] RtdTopicDesignator* _Last, RtdTopicDesignator* _Dest)
	{
		if (_First != _Last)
		{
			while (true)
			{
				_Last = (RtdTopicDesignator*)((nint)_Last - 24);
				_Dest = (RtdTopicDesignator*)((nint)_Dest - 24);
				dxy((std.gv*)_Dest, (std.gv*)_Last);
				if (_Last == _First)
				{
					break;
				}
			}
		}
		return _Dest;
	}

	/// <summary>
	/// Compound-key bound test. The byte at offset 13 must be zero, and the search key must not be
	/// below the node's key, compared ushort first (offset 0 against 16) and then uint (offset 4
	/// against 20). Node (3, 7) with search (3, 10) gives true through the second field; search (2,
	/// 99) gives false on the first field alone.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fmx(std.ka* c, [In][MarshalAs(UnmanagedType.Struct)] std.ny* _Bound, [In][MarshalAs(UnmanagedType.Struct)] RtdSubscriptionRecord* _Keyval)
	{
		int result;
		if (*(sbyte*)((nint)_Bound + 13) == 0 && (*(ushort*)_Keyval > *(ushort*)((nint)_Bound + 16) || (*(ushort*)_Keyval == *(ushort*)((nint)_Bound + 16) && (uint)(*(int*)((nint)_Keyval + 4)) >= (uint)(*(int*)((nint)_Bound + 16 + 4)))))
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	/// <summary>
	/// Releases a std.ny node as a 24-byte block.
	/// </summary>
	internal unsafe static void fmy(std.qc* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.ny* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 24u;
		delete(ptr, 24u);
	}

	/// <summary>
	/// Pointer-and-flag pair for std.oa nodes; the flag byte again lands at offset 4, written as 4
	/// + c.
	/// </summary>
	internal unsafe static std.aci* fmz(std.aci* c, std.oa** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)(4 + (nint)c) = *(sbyte*)_Val2;
		return c;
	}

	/// <summary>
	/// Keeps the key's address at offset 0, as flb does.
	/// </summary>
	internal unsafe static std.ahd* fna(std.ahd* c, std.gv* _Keyval)
	{
		*(int*)c = (int)_Keyval;
		return c;
	}

	internal unsafe static std.aci* fnc(std.aci* c, std.oa** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	/// <summary>
	/// Exchange for std.oa pointers.
	/// </summary>
	internal unsafe static std.oa* fnd(std.oa** _Val, std.oa** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.oa*)result;
	}

	/// <summary>
	/// Releases a std.oa node as a 44-byte block.
	/// </summary>
	internal unsafe static void fne(std.qe* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.oa* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 44u;
		delete(ptr, 44u);
	}

	/// <summary>
	/// Pointer-and-flag pair for std.oc nodes; fnj is identical.
	/// </summary>
	internal unsafe static std.ack* fnf(std.ack* c, std.oc** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	internal unsafe static ushort* fng(ushort* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Stores the address of the ushort key, not the key itself.
	/// </summary>
	internal unsafe static std.ahe* fnh(std.ahe* c, ushort* _Keyval)
	{
		*(int*)c = (int)_Keyval;
		return c;
	}

	internal unsafe static std.ack* fnj(std.ack* c, std.oc** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	/// <summary>
	/// Exchange for std.oc pointers.
	/// </summary>
	internal unsafe static std.oc* fnk(std.oc** _Val, [In][MarshalAs(UnmanagedType.Struct)] std.oc** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.oc*)result;
	}

	/// <summary>
	/// Releases a std.oc node as a 24-byte block.
	/// </summary>
	internal unsafe static void fnl(std.qf* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.oc* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 24u;
		delete(ptr, 24u);
	}

	/// <summary>
	/// Unsigned not-less-than bound test on a uint key at offset 16, the same rule as flh.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fnn(std.km* c, [In][MarshalAs(UnmanagedType.Struct)] std.oe* _Bound, [In] uint* _Keyval)
	{
		int result;
		if (*(sbyte*)((nint)_Bound + 13) == 0 && ((uint)(*(int*)_Keyval) < (uint)(*(int*)((nint)_Bound + 16)) ? 1u : 0u) == 0)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	internal unsafe static std.acm* fno(std.acm* c, std.oe** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	internal unsafe static std.acm* fnq(std.acm* c, std.oe** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	/// <summary>
	/// Releases a std.oe node as a 24-byte block.
	/// </summary>
	internal unsafe static void fnr(std.qh* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.oe* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 24u;
		delete(ptr, 24u);
	}

	/// <summary>
	/// Bound test on a 16-bit key read from offset 14 of _Bound, against the ushort at _Keyval.
	/// True when the byte at 13 is zero and the search key is not below the node's key; node key 4
	/// with search key 4 gives true.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fnt(std.kp* c, [In][MarshalAs(UnmanagedType.Struct)] std.og* _Bound, [In] ushort* _Keyval)
	{
		int result;
		if (*(sbyte*)((nint)_Bound + 13) == 0 && ((uint)(*_Keyval) < (uint)(*(ushort*)((nint)_Bound + 14))) == false)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	internal unsafe static std.og* fnu(std.og** _Val, [In][MarshalAs(UnmanagedType.Struct)] std.og** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.og*)result;
	}

	/// <summary>
	/// Releases a std.og node as a 16-byte block.
	/// </summary>
	internal unsafe static void fnv(std.qj* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.og* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 16u;
		delete(ptr, 16u);
	}

	/// <summary>
	/// Same 16-bit bound test as fnt, but it reads the node key at offset 16.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool fnx(std.kt* c, [In][MarshalAs(UnmanagedType.Struct)] std.oi* _Bound, [In] ushort* _Keyval)
	{
		int result;
		if (*(sbyte*)((nint)_Bound + 13) == 0 && ((uint)(*_Keyval) < (uint)(*(ushort*)((nint)_Bound + 16))) == false)
		{
			result = 1;
		}
		else
		{
			result = 0;
		}
		return (byte)result != 0;
	}

	internal unsafe static std.aco* fny(std.aco* c, std.oi** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	internal unsafe static std.aco* foa(std.aco* c, std.oi** _Val1, [In][MarshalAs(UnmanagedType.U1)] bool* _Val2)
	{
		*(int*)c = *(int*)_Val1;
		*(sbyte*)((nint)c + 4) = *(sbyte*)_Val2;
		return c;
	}

	/// <summary>
	/// Exchange for std.oi pointers.
	/// </summary>
	internal unsafe static std.oi* fob(std.oi** _Val, [In][MarshalAs(UnmanagedType.Struct)] std.oi** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.oi*)result;
	}

	/// <summary>
	/// Releases a std.oi node as a 24-byte block; fod is the same.
	/// </summary>
	internal unsafe static void foc(std.qk* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.oi* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 24u;
		delete(ptr, 24u);
	}

	internal unsafe static void fod(std.qk* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.oi* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 24u;
		delete(ptr, 24u);
	}

	internal unsafe static std.gv* foe(std.ph* _Val)
	{
		return (std.gv*)_Val;
	}

	internal unsafe static SfNamedValue* fof(SfNamedValue* _Arg)
	{
		return _Arg;
	}

	internal unsafe static SfNamedValue* fog(SfNamedValue* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Builds a 48-byte SfNamedValue at the end pointer through gdg, passing c itself as the
	/// allocator, then advances the end by 48 and returns the old end.
	/// </summary>
	internal unsafe static SfNamedValue* foh(std.lk* c, [In][MarshalAs(UnmanagedType.Struct)] SfNamedValue* _Val)
	{
		gdg((std.qm*)c, *(int*)((nint)c + 4), _Val);
		int num = *(int*)((nint)c + 4);
		int result = num;
		*(int*)((nint)c + 4) = num + 48;
		return (SfNamedValue*)result;
	}

	internal unsafe static SfVariant* foj(SfVariant* _Arg)
	{
		return _Arg;
	}

	internal unsafe static byte** fom(byte** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies _Count bytes from _First to _Dest through gdt. It returns _Dest + _Count, computed
	/// here rather than taken from gdt. With a count of 10 and destination D it returns D + 10; a
	/// count of 0 passes an empty range and returns _Dest.
	/// </summary>
	internal unsafe static byte* fon(byte* _First, uint _Count, [Out] byte* _Dest, std.qr* _Al)
	{
		gdt(_First, _First + _Count, _Dest);
		return _Count + _Dest;
	}

	internal unsafe static byte* foo(byte** _It)
	{
		return *(byte**)_It;
	}

	/// <summary>
	/// Returns whatever gdt returns for the range [_First, _First + _Count); foq does the same.
	/// </summary>
	internal unsafe static byte* fop(byte* _First, uint _Count, [Out] byte* _Dest)
	{
		return gdt(_First, _First + _Count, _Dest);
	}

	internal unsafe static byte* foq(byte* _First, uint _Count, [Out] byte* _Dest)
	{
		return gdt(_First, _First + _Count, _Dest);
	}

	internal unsafe static std.qr* fos(std.qr* _Arg)
	{
		return _Arg;
	}

	internal unsafe static byte** fot(byte** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies [_First, _Last) to _Dest and returns _Dest plus the range length, so 8 bytes copied
	/// to D yield D + 8.
	/// </summary>
	internal unsafe static byte* fou(byte* _First, byte* _Last, [Out] byte* _Dest, std.qr* _Al)
	{
		gdt(_First, _Last, _Dest);
		return _Dest + (_Last - _First);
	}

	internal unsafe static byte* fov(byte** _Val)
	{
		return *(byte**)_Val;
	}

	internal unsafe static std.gv** fow(std.gv** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.gv** foz(std.gv** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.gv* fpa(std.gv* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Exchange for std.ot pointers.
	/// </summary>
	internal unsafe static std.ot* fpc(std.ot** _Val, [In][MarshalAs(UnmanagedType.Struct)] std.ot** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.ot*)result;
	}

	/// <summary>
	/// Releases a std.ot node as a 20-byte block; fpe is the same.
	/// </summary>
	internal unsafe static void fpd(std.rf* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.ot* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 20u;
		delete(ptr, 20u);
	}

	internal unsafe static void fpe(std.rf* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.ot* _Ptr)
	{
		void* ptr = _Ptr;
		uint num = 20u;
		delete(ptr, 20u);
	}

	/// <summary>
	/// Requests one element more than *_Capacity from ggp, then puts *_Capacity back to its value
	/// on entry. With a capacity of 15, ggp is asked for 16 chars and *_Capacity reads 15 again on
	/// return.
	/// </summary>
	internal unsafe static char* fpf(std.rk* _Al, uint* _Capacity)
	{
		*(int*)_Capacity = *(int*)_Capacity + 1;
		uint num = (uint)(*(int*)_Capacity);
		char* result = ggp(_Al, num);
		*(int*)_Capacity = *(int*)_Capacity - 1;
		return result;
	}

	/// <summary>
	/// Copies the char pointer in *_Info into *_Obj as a 4-byte value.
	/// </summary>
	internal unsafe static void fpg(char** _Obj, char** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static std.rk* fph(std.rk* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Narrow-character twin of fpf: ggq is asked for *_Capacity + 1 elements and the capacity is
	/// restored afterwards.
	/// </summary>
	internal unsafe static sbyte* fpi(std.rm* _Al, uint* _Capacity)
	{
		*(int*)_Capacity = *(int*)_Capacity + 1;
		uint num = (uint)(*(int*)_Capacity);
		sbyte* result = ggq(_Al, num);
		*(int*)_Capacity = *(int*)_Capacity - 1;
		return result;
	}

	internal unsafe static void fpj(sbyte** _Obj, sbyte** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static std.rm* fpk(std.rm* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Empty body: the elements in [_First, _Last) are left untouched; fpp, fpq, fps, fpt, fpv and
	/// fpw behave the same way.
	/// </summary>
	internal unsafe static void fpl([Out] std.em* _First, [In][MarshalAs(UnmanagedType.Struct)] std.em* _Last)
	{
	}

	internal unsafe static std.pr* fpm(std.pr* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std._Zero_then_variadic_args_t* fpn(std._Zero_then_variadic_args_t* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.pu* fpo(std.pu* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void fpp([Out] std.en* _First, [In][MarshalAs(UnmanagedType.Struct)] std.en* _Last)
	{
	}

	internal unsafe static void fpq([Out] std.eo* _First, [In][MarshalAs(UnmanagedType.Struct)] std.eo* _Last)
	{
	}

	internal unsafe static std.qd* fpr(std.qd* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void fps([Out] std.ep* _First, [In][MarshalAs(UnmanagedType.Struct)] std.ep* _Last)
	{
	}

	internal unsafe static void fpt([Out] std.eq* _First, [In][MarshalAs(UnmanagedType.Struct)] std.eq* _Last)
	{
	}

	internal unsafe static std.qg* fpu(std.qg* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void fpv([Out] std.er* _First, [In][MarshalAs(UnmanagedType.Struct)] std.er* _Last)
	{
	}

	internal unsafe static void fpw([Out] std.es* _First, [In][MarshalAs(UnmanagedType.Struct)] std.es* _Last)
	{
	}

	/// <summary>
	/// Exchange for std.rs pointers.
	/// </summary>
	internal unsafe static std.rs* fpy(std.rs** _Val, [In][MarshalAs(UnmanagedType.Struct)] std.rs** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.rs*)result;
	}

	/// <summary>
	/// Reads the count and passes it by value to fwn, returning the SfVariant pointer that fwn
	/// gives back.
	/// </summary>
	internal unsafe static SfVariant* fpz(std.qp* _Al, uint* _Count)
	{
		return fwn(_Al, (uint)(*(int*)_Count));
	}

	internal unsafe static SfVariant* fqb([In][MarshalAs(UnmanagedType.Struct)] SfVariant** _It)
	{
		return *(SfVariant**)_It;
	}

	internal unsafe static byte* fqc(byte* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.rc* fqf(std.rc* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.gv* fqh([In][MarshalAs(UnmanagedType.Struct)] std.gv** _It)
	{
		return *(std.gv**)_It;
	}

	internal unsafe static std.rg* fqi(std.rg* _Arg)
	{
		return _Arg;
	}

	internal unsafe static char** fqj(char** _Val)
	{
		return _Val;
	}

	internal unsafe static sbyte** fqk(sbyte** _Val)
	{
		return _Val;
	}

	internal unsafe static sbyte** fql(sbyte** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.rm* fqm(std.rm* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Writes the pointer held in *_Err into *_Obj as a 4-byte value; the helpers that follow,
	/// through fqz, do the same for other node types.
	/// </summary>
	internal unsafe static void fqn(std.nq** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.nq** _Err)
	{
		*(int*)_Obj = *(int*)_Err;
	}

	internal unsafe static void fqo(std.rs** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.rs** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static void fqp(std.ns** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.ns** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static void fqq(std.nu** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.nu** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static void fqr(std.nw** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.nw** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static void fqs(std.ny** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.ny** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static void fqt(std.oa** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.oa** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static void fqu(std.oc** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.oc** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static void fqv(std.oe** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.oe** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static void fqw(std.og** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.og** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static void fqx(std.oi** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.oi** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static ht.ci_less* fqy(ht.ci_less* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void fqz(std.ot** _Obj, [In][MarshalAs(UnmanagedType.Struct)] std.ot** _Info)
	{
		*(int*)_Obj = *(int*)_Info;
	}

	internal unsafe static uint* fra(uint* _Val)
	{
		return _Val;
	}

	internal unsafe static void frb(std.pq* _Al, uint* _Ptr)
	{
	}

	internal unsafe static void frc(std.pz* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.jt* _Ptr)
	{
	}

	internal unsafe static std.ny* frd(std.ny** _Val, [In][MarshalAs(UnmanagedType.Struct)] std.ny** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.ny*)result;
	}

	internal unsafe static RtdSubscriptionRecord* fre(RtdSubscriptionRecord* _Val)
	{
		return _Val;
	}

	internal unsafe static void frf(std.qc* _Al, RtdSubscriptionRecord* _Ptr)
	{
	}

	/// <summary>
	/// Forwards the element to hbi with 0u; the allocator argument is not read.
	/// </summary>
	internal unsafe static void frg(std.qe* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.kc* _Ptr)
	{
		hbi(_Ptr, 0u);
	}

	internal unsafe static void frh(std.qf* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.kf* _Ptr)
	{
	}

	internal unsafe static std.oe* fri(std.oe** _Val, [In][MarshalAs(UnmanagedType.Struct)] std.oe** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.oe*)result;
	}

	internal unsafe static void frj(std.qh* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.kk* _Ptr)
	{
	}

	internal unsafe static ushort* frk(ushort* _Val)
	{
		return _Val;
	}

	internal unsafe static void frl(std.qj* _Al, ushort* _Ptr)
	{
	}

	internal unsafe static sbyte* frm(sbyte* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.ph* frn(std.ph* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Forwards the element to guc with 0u.
	/// </summary>
	internal unsafe static void fro(std.pt* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.ph* _Ptr)
	{
		guc(_Ptr, 0u);
	}

	internal unsafe static void frp(std.oi** _Obj)
	{
	}

	internal unsafe static void frq(std.qk* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.kq* _Ptr)
	{
	}

	/// <summary>
	/// Exchange whose new value arrives as void**; only the first 4 bytes it points to are copied
	/// into *_Val, and the old pointer is returned.
	/// </summary>
	internal unsafe static std.oi* frr(std.oi** _Val, [In] void** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.oi*)result;
	}

	internal unsafe static void frs(std.oe** _Obj)
	{
	}

	internal unsafe static std.oe* frt(std.oe** _Val, [In] void** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.oe*)result;
	}

	internal unsafe static void fru(std.oc** _Obj)
	{
	}

	internal unsafe static std.oc* frv(std.oc** _Val, [In] void** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.oc*)result;
	}

	internal unsafe static void frw(std.oa** _Obj)
	{
	}

	internal unsafe static std.oa* frx(std.oa** _Val, [In] void** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.oa*)result;
	}

	internal unsafe static void fry(std.nu** _Obj)
	{
	}

	internal unsafe static std.nu* frz(std.nu** _Val, [In] void** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.nu*)result;
	}

	internal unsafe static void fsa(std.ns** _Obj)
	{
	}

	internal unsafe static void fsb(std.pv* _Al, [In][MarshalAs(UnmanagedType.Struct)] std.jn* _Ptr)
	{
	}

	internal unsafe static std.ns* fsc(std.ns** _Val, [In] void** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.ns*)result;
	}

	internal unsafe static void fsd(std.rs** _Obj)
	{
	}

	internal unsafe static std.rs* fse(std.rs** _Val, [In] void** _New_val)
	{
		int result = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.rs*)result;
	}

	/// <summary>
	/// Turns an element count into a byte count for 8-byte elements. The largest count allowed
	/// without calling cgx is 536870911, because 536870911 * 8 = 4294967288 still fits in a uint,
	/// while 536870912 * 8 would wrap to 0. The multiply still runs after cgx is called.
	/// </summary>
	internal static uint fsf(uint _Count)
	{
		if (_Count > 536870911)
		{
			cgx();
		}
		return _Count * 8;
	}

	internal unsafe static void* fsg(uint _Bytes)
	{
		if (_Bytes == 0)
		{
			return null;
		}
		if (_Bytes >= 4096)
		{
			return gff(_Bytes);
		}
		return @new(_Bytes);
	}

	internal unsafe static std.nr* fsh(std.nr* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Byte count for 20-byte elements; above 214748364 elements cgx is called, because 214748364 *
	/// 20 = 4294967280 is the last product that fits.
	/// </summary>
	internal static uint fsi(uint _Count)
	{
		if (_Count > 214748364)
		{
			cgx();
		}
		return _Count * 20;
	}

	/// <summary>
	/// Byte count for 24-byte elements; the limit is 178956970, since 178956970 * 24 = 4294967280
	/// and one more element would overflow.
	/// </summary>
	internal static uint fsj(uint _Count)
	{
		if (_Count > 178956970)
		{
			cgx();
		}
		return _Count * 24;
	}

	internal unsafe static std.nx* fsk(std.nx* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Byte count for 44-byte elements; the limit is 97612893, since 97612893 * 44 = 4294967292.
	/// </summary>
	internal static uint fsl(uint _Count)
	{
		if (_Count > 97612893)
		{
			cgx();
		}
		return _Count * 44;
	}

	/// <summary>
	/// Byte count for 16-byte elements; the limit is 268435455, since 268435455 * 16 = 4294967280.
	/// </summary>
	internal static uint fsm(uint _Count)
	{
		if (_Count > 268435455)
		{
			cgx();
		}
		return _Count * 16;
	}

	/// <summary>
	/// Byte count for 4-byte elements; the limit is 1073741823, since 1073741823 * 4 = 4294967292.
	/// </summary>
	internal static uint fsn(uint _Count)
	{
		if (_Count > 1073741823)
		{
			cgx();
		}
		return _Count * 4;
	}

	internal unsafe static sbyte* fso(sbyte* _Ptr)
	{
		return _Ptr;
	}
}
