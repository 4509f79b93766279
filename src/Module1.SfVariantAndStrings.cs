internal partial class Module1
{
	/// <summary>
	/// Writes into d a sub-span of c, where word 0 is a start address and word 1 a byte length. d
	/// is zeroed first, so an out-of-range start gives an empty span. Otherwise d starts at c's
	/// start plus from, and its length is clipped to what remains. With a source length of 10, from
	/// 4 and len 10, d gets start+4 and length 6; with from 10, d gets start+10 and length 0.
	/// </summary>
	internal static unsafe SfWeakString* cof(SfWeakString* c, SfWeakString* d, uint from, uint len)
	{
		*(int*)((nint)d + 0 * 4) = 0;
		*(int*)((nint)d + 1 * 4) = 0;
		uint srcLen = (uint)*(int*)((nint)c + 1 * 4);
		// A start equal to the source length is allowed and yields a zero-length span at the end;
		// only a start past the end yields the null span.
		if (from > srcLen)
		{
			*(int*)((nint)d + 0 * 4) = 0;
			*(int*)((nint)d + 1 * 4) = 0;
		}
		else
		{
			// The requested range runs past the end, so the length becomes the remainder, srcLen -
			// from.
			if (from + len > srcLen)
			{
				*(int*)((nint)d + 0 * 4) = *(int*)((nint)c + 0 * 4) + (int)from;
				*(int*)((nint)d + 1 * 4) = (int)(srcLen - from);
			}
			else
			{
				*(int*)((nint)d + 0 * 4) = *(int*)((nint)c + 0 * 4) + (int)from;
				*(int*)((nint)d + 1 * 4) = (int)len;
			}
		}
		return d;
	}

	/// <summary>
	/// Calls cog and then coh on the same record, in that order.
	/// </summary>
	internal static unsafe void coi(SfWeakString* c)
	{
		cog(c);
		coh(c);
	}

	/// <summary>
	/// A reader is three 32-bit words. Offset 0 holds the base address and offset 4 the current
	/// cursor, which cot returns and cox advances. Offset 8 holds an end address, where 0 means no
	/// explicit end. This overload sets all three to 0.
	/// </summary>
	internal static unsafe SfStringReader* coj(SfStringReader* c)
	{
		*(int*)((nint)c + 1 * 4) = 0;
		*(int*)((nint)c + 0 * 4) = 0;
		*(int*)((nint)c + 2 * 4) = 0;
		return c;
	}

	/// <summary>
	/// Copies all three words, so the copy shares the same buffer and starts at the other reader's
	/// cursor.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName()]
	internal static unsafe SfStringReader* coj(SfStringReader* c, SfStringReader* other)
	{
		*(int*)((nint)c + 0 * 4) = *(int*)((nint)other + 0 * 4);
		*(int*)((nint)c + 1 * 4) = *(int*)((nint)other + 1 * 4);
		*(int*)((nint)c + 2 * 4) = *(int*)((nint)other + 2 * 4);
		return c;
	}

	/// <summary>
	/// Base and cursor both point at buff. The end word stays 0, so no end address is recorded.
	/// </summary>
	internal static unsafe SfStringReader* coj(SfStringReader* c, sbyte* buff)
	{
		*(int*)((nint)c + 1 * 4) = (int)buff;
		*(int*)((nint)c + 0 * 4) = (int)buff;
		*(int*)((nint)c + 2 * 4) = 0;
		return c;
	}

	/// <summary>
	/// Uses the character buffer that ehw returns for s. Like the raw-buffer overload, it sets no
	/// end address.
	/// </summary>
	internal static unsafe SfStringReader* coj(SfStringReader* c, std.gv* s)
	{
		sbyte* buff = ehw((std.pc*)s);
		*(int*)((nint)c + 1 * 4) = (int)buff;
		*(int*)((nint)c + 0 * 4) = (int)buff;
		*(int*)((nint)c + 2 * 4) = 0;
		return c;
	}

	/// <summary>
	/// Reads the span's start and length words. Base and cursor go to the start. The end is start +
	/// length unless the span is null or the byte at that end is already 0.
	/// </summary>
	internal static unsafe SfStringReader* coj(SfStringReader* c, SfWeakString* ws)
	{
		sbyte* ptr = (sbyte*)*(int*)((nint)ws + 0 * 4);
		*(int*)((nint)c + 1 * 4) = (int)ptr;
		*(int*)((nint)c + 0 * 4) = (int)ptr;
		if (ptr == null)
		{
			*(int*)((nint)c + 2 * 4) = 0;
		}
		else
		{
			sbyte* endPtr = (sbyte*)((nint)ptr + *(int*)((nint)ws + 1 * 4));
			*(int*)((nint)c + 2 * 4) = (int)endPtr;
			// When the byte just past the span is a zero terminator, the end word is dropped back
			// to 0, the same as the other constructors that record no end.
			if (*endPtr == 0)
			{
				*(int*)((nint)c + 2 * 4) = 0;
			}
		}
		return c;
	}

	/// <summary>
	/// Re-points an existing reader at str: base and cursor go to str and the end is cleared,
	/// matching the sbyte* constructor.
	/// </summary>
	internal static unsafe void cok(SfStringReader* c, sbyte* str)
	{
		*(int*)((nint)c + 1 * 4) = (int)str;
		*(int*)((nint)c + 0 * 4) = (int)str;
		*(int*)((nint)c + 2 * 4) = 0;
	}

	/// <summary>
	/// Rewinds the cursor to the base address; the end word is left as it was.
	/// </summary>
	internal static unsafe void col(SfStringReader* c)
	{
		*(int*)((nint)c + 1 * 4) = *(int*)((nint)c + 0 * 4);
	}

	/// <summary>
	/// A position record holds the reader's address at offset 0, the reader's cursor at that moment
	/// at offset 4, and the autoRestore flag at offset 8. hie below fills the record the same way.
	/// </summary>
	internal static unsafe SfStringReader.Position* com(SfStringReader.Position* c, SfStringReader* r, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool autoRestore)
	{
		*(int*)((nint)c + 0 * 4) = (int)r;
		*(int*)((nint)c + 1 * 4) = *(int*)((nint)r + 1 * 4);
		*(bool*)((nint)c + 2 * 4) = autoRestore;
		return c;
	}

	internal static unsafe SfStringReader.Position* hie(SfStringReader.Position* c, SfStringReader* r, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool autoRestore)
	{
		*(int*)((nint)c + 0 * 4) = (int)r;
		*(int*)((nint)c + 1 * 4) = *(int*)((nint)r + 1 * 4);
		*(bool*)((nint)c + 2 * 4) = autoRestore;
		return c;
	}

	/// <summary>
	/// Runs coq on the record only when its flag byte is set; coo clears that flag so a later call
	/// here does nothing.
	/// </summary>
	internal static unsafe void con(SfStringReader.Position* c)
	{
		if (*(byte*)((nint)c + 2 * 4) != 0)
		{
			coq(c);
		}
	}

	internal static unsafe void coo(SfStringReader.Position* c)
	{
		*(sbyte*)((nint)c + 2 * 4) = 0;
	}

	/// <summary>
	/// True only when both the reader address and the saved cursor are non-zero, so a zeroed record
	/// counts as unset.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cop(SfStringReader.Position* c)
	{
		return !((*(int*)((nint)c + 0 * 4) == 0 || *(int*)((nint)c + 1 * 4) == 0));
	}

	/// <summary>
	/// Returns the cursor value captured when the record was filled, not the reader's current
	/// cursor.
	/// </summary>
	internal static unsafe sbyte* cor(SfStringReader.Position* c)
	{
		return (sbyte*)*(int*)((nint)c + 1 * 4);
	}

	internal static unsafe sbyte* cot(SfStringReader* c)
	{
		return (sbyte*)*(int*)((nint)c + 1 * 4);
	}

	/// <summary>
	/// True when cou returns anything other than 0.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cow(SfStringReader* c)
	{
		return !((cou(c) == 0));
	}

	/// <summary>
	/// Moves the cursor forward while isspace accepts cov's result, and returns the number of bytes
	/// passed. For a cursor on "  ab" it advances 2 bytes and returns 2; on "ab" it returns 0 and
	/// does not move.
	/// </summary>
	internal static unsafe uint cox(SfStringReader* c)
	{
		sbyte* r = (sbyte*)*(int*)((nint)c + 1 * 4);
		// The test before the do-while means the cursor is only written when at least one space is
		// present.
		if (isspace(cov(c)) != 0)
		{
			do
			{
				*(int*)((nint)c + 1 * 4) = *(int*)((nint)c + 1 * 4) + 1;
			}
			while (isspace(cov(c)) != 0);
		}
		// The skip count is the distance between the new cursor and the one saved at entry.
		return (uint)(*(int*)((nint)c + 1 * 4) - (int)r);
	}

	/// <summary>
	/// With skipBlanks false the cursor is left alone and 0 is returned; otherwise this is cox.
	/// </summary>
	internal static unsafe uint coy(SfStringReader* c, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool skipBlanks)
	{
		uint skipped;
		if (skipBlanks)
		{
			skipped = cox(c);
		}
		else
		{
			skipped = 0;
		}
		return skipped;
	}

	/// <summary>
	/// Compares ch with cov's result without moving the cursor.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cpa(SfStringReader* c, sbyte ch)
	{
		return (ch == cov(c));
	}

	/// <summary>
	/// Walks a zero-terminated list of candidate characters and returns true at the first one equal
	/// to cov's result. An empty list returns false. cov is called again for each candidate.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cpa(SfStringReader* c, sbyte* anyOf)
	{
		while (*anyOf != 0)
		{
			sbyte ch = *anyOf;
			sbyte current = cov(c);
			anyOf = (sbyte*)((nint)anyOf + 1 * 1);
			if (ch == current)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The builder's own address is handed out as a std.gv*, so the builder's storage begins with
	/// that object.
	/// </summary>
	internal static unsafe std.gv* cpd(SfStringBuilder* c)
	{
		return (std.gv*)c;
	}

	internal static unsafe sbyte* cpe(SfStringBuilder* c)
	{
		return ehw((std.pc*)c);
	}

	/// <summary>
	/// Zeroes the word at offset 16, the same word crq reads as a std.gv length. It then writes a 0
	/// byte at the address hks returns.
	/// </summary>
	internal static unsafe void cpf(SfStringBuilder* c)
	{
		*(int*)((nint)c + 4 * 4) = 0;
		*hks((std.pc*)c) = 0;
	}

	/// <summary>
	/// The byte at offset 24 is the quote character that cpj wraps text in; 0 means no quoting, and
	/// cpi then appends text unchanged.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cpg(SfStringBuilder* c)
	{
		return !((*(sbyte*)((nint)c + 6 * 4) == 0));
	}

	/// <summary>
	/// The three cph overloads append and return the builder so calls can be chained.
	/// </summary>
	internal static unsafe SfStringBuilder* cph(SfStringBuilder* c, sbyte* s)
	{
		cpi(c, s);
		return c;
	}

	internal static unsafe SfStringBuilder* cph(SfStringBuilder* c, sbyte* s, uint len)
	{
		cpi(c, s, len);
		return c;
	}

	internal static unsafe SfStringBuilder* cph(SfStringBuilder* c, sbyte ch)
	{
		ehp((std.gv*)c, ch);
		return c;
	}

	/// <summary>
	/// Appends a zero-terminated string, quoted through cpj when a quote character is set.
	/// Otherwise its length is found by scanning to the terminator and it is passed to dxv.
	/// </summary>
	internal static unsafe void cpi(SfStringBuilder* c, sbyte* s)
	{
		if (cpg(c))
		{
			cpj(c, s);
		}
		else
		{
			// The scan stops at the first 0 byte. An empty string gives length 0, and the
			// terminator itself is not counted.
			sbyte* endPtr = s;
			if (*s != 0)
			{
				do
				{
					endPtr = (sbyte*)((nint)endPtr + 1 * 1);
				}
				while (*endPtr != 0);
			}
			int len = (int)(endPtr - s);
			dxv((std.gv*)c, s, (uint)len);
		}
	}

	/// <summary>
	/// Counted form: len bytes are taken as given, so it does not stop at zero bytes, and the
	/// quoting rule is the same as above.
	/// </summary>
	internal static unsafe void cpi(SfStringBuilder* c, sbyte* s, uint len)
	{
		if (cpg(c))
		{
			cpj(c, s, len);
		}
		else
		{
			dxv((std.gv*)c, s, len);
		}
	}

	/// <summary>
	/// Writes the quote character, then each byte of s, writing any byte equal to the quote a
	/// second time, then the closing quote. With quote " and input a"b the output is "a""b".
	/// </summary>
	internal static unsafe void cpj(SfStringBuilder* c, sbyte* s)
	{
		ehp((std.gv*)c, *(sbyte*)((nint)c + 6 * 4));
		sbyte ch = *s;
		if (ch != 0)
		{
			do
			{
				ehp((std.gv*)c, ch);
				sbyte delim = *(sbyte*)((nint)c + 6 * 4);
				if (*s == delim)
				{
					ehp((std.gv*)c, delim);
				}
				s = (sbyte*)((nint)s + 1 * 1);
				ch = *s;
			}
			while (ch != 0);
		}
		// The closing quote is written even for an empty input, which gives two quote characters.
		ehp((std.gv*)c, *(sbyte*)((nint)c + 6 * 4));
	}

	/// <summary>
	/// Counted quoting: exactly len bytes are copied, zero bytes included, with the same doubling
	/// of the quote character. len 0 produces just the opening and closing quote.
	/// </summary>
	internal static unsafe void cpj(SfStringBuilder* c, sbyte* s, uint len)
	{
		ehp((std.gv*)c, *(sbyte*)((nint)c + 6 * 4));
		if (len > 0)
		{
			do
			{
				len = (len - 1);
				ehp((std.gv*)c, *s);
				sbyte delim = *(sbyte*)((nint)c + 6 * 4);
				if (*s == delim)
				{
					ehp((std.gv*)c, delim);
				}
				s = (sbyte*)((nint)s + 1 * 1);
			}
			while (len > 0);
		}
		ehp((std.gv*)c, *(sbyte*)((nint)c + 6 * 4));
	}

	/// <summary>
	/// Element count from the distance between the words at offsets 0 and 4, divided by 4 through
	/// the shift. Addresses 0x1000 and 0x100C give 3.
	/// </summary>
	internal static unsafe uint cpn(SfStringArray* c)
	{
		return (uint)((*(int*)((nint)c + 1 * 4) - *(int*)((nint)c + 0 * 4)) >> 2);
	}

	/// <summary>
	/// Passes each element of other, by index through cps, to the element overload of cpp on c.
	/// other's count is re-read on every pass, and an empty other does nothing.
	/// </summary>
	internal static unsafe void cpp(SfStringArray* c, SfStringArray* other)
	{
		uint i = 0;
		if (0 < (uint)((*(int*)((nint)other + 1 * 4) - *(int*)((nint)other + 0 * 4)) >> 2))
		{
			do
			{
				cpp(c, cps(other, i));
				i = (i + 1);
			}
			while (i < (uint)((*(int*)((nint)other + 1 * 4) - *(int*)((nint)other + 0 * 4)) >> 2));
		}
	}

	/// <summary>
	/// Runs cpo on c before passing in other's elements; cry uses the same two steps.
	/// </summary>
	internal static unsafe void cpq(SfStringArray* c, SfStringArray* other)
	{
		cpo(c);
		cpp(c, other);
	}

	/// <summary>
	/// Copies the three words and the bytes at offsets 12 and 13, but writes 0 to byte 14 instead
	/// of copying it. cpv does the same without returning c.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName()]
	internal static unsafe SfBitReader* cpu(SfBitReader* c, SfBitReader* other)
	{
		*(int*)((nint)c + 0 * 4) = *(int*)((nint)other + 0 * 4);
		*(int*)((nint)c + 1 * 4) = *(int*)((nint)other + 1 * 4);
		*(int*)((nint)c + 2 * 4) = *(int*)((nint)other + 2 * 4);
		*(byte*)((nint)c + 12 * 1) = *(byte*)((nint)other + 12 * 1);
		*(byte*)((nint)c + 13 * 1) = *(byte*)((nint)other + 13 * 1);
		*(sbyte*)((nint)c + 14 * 1) = 0;
		return c;
	}

	internal static unsafe void cpv(SfBitReader* c, SfBitReader* other)
	{
		*(int*)((nint)c + 0 * 4) = *(int*)((nint)other + 0 * 4);
		*(int*)((nint)c + 1 * 4) = *(int*)((nint)other + 1 * 4);
		*(int*)((nint)c + 2 * 4) = *(int*)((nint)other + 2 * 4);
		*(byte*)((nint)c + 12 * 1) = *(byte*)((nint)other + 12 * 1);
		*(byte*)((nint)c + 13 * 1) = *(byte*)((nint)other + 13 * 1);
		*(sbyte*)((nint)c + 14 * 1) = 0;
	}

	/// <summary>
	/// The record is one 64-bit value; cpw and cpx copy it, and cpy and cpz hand out its address.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName()]
	internal static unsafe SfVlqBitEncoderRule* cpw(SfVlqBitEncoderRule* c, SfVlqBitEncoderRule* other)
	{
		*(long*)((nint)c + 0 * 8) = *(long*)((nint)other + 0 * 8);
		return c;
	}

	internal static unsafe void cpx(SfVlqBitEncoderRule* c, SfVlqBitEncoderRule* other)
	{
		*(long*)((nint)c + 0 * 8) = *(long*)((nint)other + 0 * 8);
	}

	internal static unsafe long* cpy(SfVlqBitEncoderRule* c)
	{
		return (long*)((nint)c + 0 * 8);
	}

	internal static unsafe long* cpz(SfVlqBitEncoderRule* c)
	{
		return (long*)((nint)c + 0 * 8);
	}

	[System.Runtime.CompilerServices.SpecialName()]
	internal static unsafe SF.Any.TValueType* cqa(SF.Any.TValueType* c, SF.Any.TValueType* other)
	{
		*(byte*)((nint)c + 0 * 1) = *(byte*)((nint)other + 0 * 1);
		return c;
	}

	/// <summary>
	/// Copies the int at offset 12 directly, then hands the whole record to dvk as a std.lo.
	/// </summary>
	internal static unsafe void cqj(SfRegValue.TValue* c, SfRegValue.TValue* other)
	{
		*(int*)((nint)c + 12 * 1) = *(int*)((nint)other + 12 * 1);
		dvk((std.lo*)c, (std.lo*)other);
	}

	/// <summary>
	/// Calls efz on the record viewed as a std.lo.
	/// </summary>
	internal static unsafe void cql(SfRegValue.TValue* c)
	{
		efz((std.lo*)c);
	}

	[System.Runtime.CompilerServices.SpecialName()]
	internal static unsafe SfRegKey.TValueType* cqm(SfRegKey.TValueType* c, SfRegKey.TValueType* other)
	{
		*(int*)((nint)c + 0 * 4) = *(int*)((nint)other + 0 * 4);
		return c;
	}

	/// <summary>
	/// Copies the int at offset 0, then hands the part starting at offset 4 to dvm; cqp calls efz
	/// on that same part.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName()]
	internal static unsafe SfRegKey.TValueData* cqn(SfRegKey.TValueData* c, SfRegKey.TValueData* other)
	{
		*(int*)((nint)c + 0 * 4) = *(int*)((nint)other + 0 * 4);
		dvm((std.lo*)((nint)c + 1 * 4), (std.lo*)((nint)other + 1 * 4));
		return c;
	}

	internal static unsafe void cqp(SfRegKey.TValueData* c)
	{
		efz((std.lo*)((nint)c + 1 * 4));
	}

	/// <summary>
	/// A type id is one byte holding an ESfTypeID value. This overload sets it to 0, the same value
	/// csf reports as an empty variant tag.
	/// </summary>
	internal static unsafe SfTypeID* cqr(SfTypeID* c)
	{
		*(sbyte*)((nint)c + 0 * 1) = 0;
		return c;
	}

	[System.Runtime.CompilerServices.SpecialName()]
	internal static unsafe SfTypeID* cqr(SfTypeID* c, SfTypeID* other)
	{
		*(byte*)((nint)c + 0 * 1) = *(byte*)((nint)other + 0 * 1);
		return c;
	}

	internal static unsafe SfTypeID* cqr(SfTypeID* c, ESfTypeID id)
	{
		*(ESfTypeID*)((nint)c + 0 * 1) = id;
		return c;
	}

	/// <summary>
	/// cqs maps the stored id to a character through hbt, and cqt maps a character back through
	/// hbu.
	/// </summary>
	internal static unsafe sbyte cqs(SfTypeID* c)
	{
		return hbt((ESfTypeID)(*(byte*)((nint)c + 0 * 1)));
	}

	internal static unsafe void cqt(SfTypeID* c, sbyte ch)
	{
		*(ESfTypeID*)((nint)c + 0 * 1) = hbu(ch);
	}

	/// <summary>
	/// This and the following tests compare the byte with fixed values. An SfVariant's tag uses the
	/// same enum, so 1, 2, 3, 4, 5, 6, 8 and 9 are the tags the variant setters give to int, long,
	/// double, bool, sbyte string, char string, date and time payloads.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cqu(SfTypeID* c, ESfTypeID id)
	{
		return (*(ESfTypeID*)((nint)c + 0 * 1) == id);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cqv(SfTypeID* c)
	{
		return (*(byte*)((nint)c + 0 * 1) == 1);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cqw(SfTypeID* c)
	{
		return (*(byte*)((nint)c + 0 * 1) == 2);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cqx(SfTypeID* c)
	{
		return (*(byte*)((nint)c + 0 * 1) == 3);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cqy(SfTypeID* c)
	{
		return (*(byte*)((nint)c + 0 * 1) == 4);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cqz(SfTypeID* c)
	{
		return (*(byte*)((nint)c + 0 * 1) == 5);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool cra(SfTypeID* c)
	{
		return (*(byte*)((nint)c + 0 * 1) == 6);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool crb(SfTypeID* c)
	{
		return (*(byte*)((nint)c + 0 * 1) == 8);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool crc(SfTypeID* c)
	{
		return (*(byte*)((nint)c + 0 * 1) == 9);
	}

	/// <summary>
	/// True for any id from 1 through 14 inclusive; 0 and anything above 14 give false.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool crd(SfTypeID* c)
	{
		return (1u <= *(byte*)((nint)c + 0 * 1) && *(byte*)((nint)c + 0 * 1) <= 14);
	}

	internal static unsafe SfTypeID* cre(SfTypeID* c, SfTypeID* other)
	{
		*(byte*)((nint)c + 0 * 1) = *(byte*)((nint)other + 0 * 1);
		return c;
	}

	/// <summary>
	/// crf through crj return fixed enum members.
	/// </summary>
	internal static ESfTypeID crf()
	{
		return ESfTypeID.Int;
	}

	internal static ESfTypeID crg()
	{
		return ESfTypeID.Double;
	}

	internal static ESfTypeID crh()
	{
		return ESfTypeID.String;
	}

	internal static ESfTypeID cri()
	{
		return ESfTypeID.Date;
	}

	internal static ESfTypeID crj()
	{
		return ESfTypeID.Time;
	}

	/// <summary>
	/// Clearing a variant is just csd.
	/// </summary>
	internal static unsafe void crl(SfVariant* c)
	{
		csd(c);
	}

	/// <summary>
	/// A variant keeps its payload at offset 0 and its ESfTypeID tag in the byte at offset 9. Each
	/// setter calls csd and writes the new tag only when the tag changes. When the tag already
	/// matches, the payload is overwritten in place.
	/// </summary>
	internal static unsafe void crm(SfVariant* c, int value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 1)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 1;
		}
		*(int*)((nint)c + 0 * 1) = value;
	}

	internal static unsafe void crn(SfVariant* c, long value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 2)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 2;
		}
		*(long*)((nint)c + 0 * 1) = value;
	}

	internal static unsafe void cro(SfVariant* c, double value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 3)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 3;
		}
		*(double*)((nint)c + 0 * 1) = value;
	}

	internal static unsafe void crp(SfVariant* c, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 4)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 4;
		}
		*(bool*)((nint)c + 0 * 1) = value;
	}

	/// <summary>
	/// String payload taken from a std.gv: the length word at offset 16 and ehw's buffer go to dvd
	/// on the payload slot.
	/// </summary>
	internal static unsafe void crq(SfVariant* c, std.gv* value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 5)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 5;
		}
		// Passing the length lets dvd copy the text without scanning for a terminator.
		uint len = (uint)*(int*)((nint)value + 16 * 1);
		sbyte* @string = ehw((std.pc*)value);
		dvd((hq*)((nint)c + 0 * 1), @string, len, true);
	}

	/// <summary>
	/// Zero-terminated form: dvd gets only the pointer. crr differs only in calling dvc.
	/// </summary>
	internal static unsafe void crq(SfVariant* c, sbyte* value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 5)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 5;
		}
		dvd((hq*)((nint)c + 0 * 1), value);
	}

	internal static unsafe void crr(SfVariant* c, sbyte* value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 5)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 5;
		}
		dvc((hq*)((nint)c + 0 * 1), value);
	}

	/// <summary>
	/// Wide-character counterpart of crq, with tag 6: the length word at offset 16 and ehk's buffer
	/// go to dux.
	/// </summary>
	internal static unsafe void crs(SfVariant* c, std.gw* value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 6)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 6;
		}
		uint len = (uint)*(int*)((nint)value + 16 * 1);
		char* @string = ehk((std.pb*)value);
		dux((hr*)((nint)c + 0 * 1), @string, len, true);
	}

	internal static unsafe void crs(SfVariant* c, char* value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 6)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 6;
		}
		dux((hr*)((nint)c + 0 * 1), value);
	}

	/// <summary>
	/// Like the char* crs, but duw does the work. The tag is checked again afterwards and set back
	/// to 6 if it no longer matches.
	/// </summary>
	internal static unsafe void crt(SfVariant* c, char* value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 6)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 6;
		}
		duw((hr*)((nint)c + 0 * 1), value);
		if (*(byte*)((nint)c + 9 * 1) != 6)
		{
			*(sbyte*)((nint)c + 9 * 1) = 6;
		}
	}

	/// <summary>
	/// Tag 7 payload: eqo is given the payload slot and value.
	/// </summary>
	internal static unsafe void cru(SfVariant* c, ho* value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 7)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 7;
		}
		eqo((ho*)((nint)c + 0 * 1), value);
	}

	/// <summary>
	/// efj runs on the existing payload before dut receives the new bytes. crv skips that efj step.
	/// </summary>
	internal static unsafe void cru(SfVariant* c, void* value, uint valueSize)
	{
		if (*(byte*)((nint)c + 9 * 1) != 7)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 7;
		}
		efj((ho*)((nint)c + 0 * 1));
		dut((ho*)((nint)c + 0 * 1), value, valueSize);
	}

	internal static unsafe void crv(SfVariant* c, byte* value, uint valueSize)
	{
		if (*(byte*)((nint)c + 9 * 1) != 7)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 7;
		}
		dut((ho*)((nint)c + 0 * 1), value, valueSize);
	}

	/// <summary>
	/// A date payload is one int taken from the SfDate's first word. Any negative value is stored
	/// as -1.
	/// </summary>
	internal static unsafe void crw(SfVariant* c, SfDate* value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 8)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 8;
		}
		int day = *(int*)((nint)value + 0 * 1);
		int checkedDay;
		if (day < 0)
		{
			checkedDay = (-1);
		}
		else
		{
			checkedDay = day;
		}
		int dd = checkedDay;
		*(int*)((nint)c + 0 * 1) = dd;
	}

	/// <summary>
	/// Converts seconds to whole days by integer division by 86400. 172800 becomes 2 and 86399
	/// becomes 0, while any negative input is stored as -1.
	/// </summary>
	internal static unsafe void crw(SfVariant* c, long value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 8)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 8;
		}
		int days;
		if (value >= 0)
		{
			days = (int)(value / 86400);
		}
		else
		{
			days = (-1);
		}
		*(int*)((nint)c + 0 * 1) = days;
	}

	/// <summary>
	/// Time payload is the 64-bit value copied from the SfTime, or the raw long in the next
	/// overload.
	/// </summary>
	internal static unsafe void crx(SfVariant* c, SfTime* value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 9)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 9;
		}
		*(long*)((nint)c + 0 * 1) = *(long*)((nint)value + 0 * 1);
	}

	internal static unsafe void crx(SfVariant* c, long value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 9)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 9;
		}
		*(long*)((nint)c + 0 * 1) = value;
	}

	/// <summary>
	/// ctv supplies the array object; cpo runs on it and then value's elements are passed in.
	/// </summary>
	internal static unsafe void cry(SfVariant* c, SfStringArray* value)
	{
		SfStringArray* obj = ctv(c);
		cpo(obj);
		cpp(obj, value);
	}

	/// <summary>
	/// ctw allocates a fresh record, then dug runs on its first word before dum copies in value.
	/// </summary>
	internal static unsafe void crz(SfVariant* c, hp* value)
	{
		hp* obj = ctw(c);
		dug((std.lm*)((nint)obj + 0 * 4));
		dum(obj, value);
	}

	/// <summary>
	/// csa and csb write the text through the slots ctx and cty return.
	/// </summary>
	internal static unsafe void csa(SfVariant* c, sbyte* errText)
	{
		dvd(ctx(c), errText);
	}

	internal static unsafe void csb(SfVariant* c, char* errText)
	{
		dux(cty(c), errText);
	}

	/// <summary>
	/// Returns the tag byte; csf, csg and csh test it for 0, 1 and 5.
	/// </summary>
	internal static unsafe ESfTypeID cse(SfVariant* c)
	{
		return (ESfTypeID)(*(byte*)((nint)c + 9 * 1));
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool csf(SfVariant* c)
	{
		return (*(byte*)((nint)c + 9 * 1) == 0);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool csg(SfVariant* c)
	{
		return (*(byte*)((nint)c + 9 * 1) == 1);
	}

	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool csh(SfVariant* c)
	{
		return (*(byte*)((nint)c + 9 * 1) == 5);
	}

	/// <summary>
	/// These readers take the payload exactly as stored and never check the tag. For example, csi
	/// on a double variant returns the double's low 4 bytes.
	/// </summary>
	internal static unsafe int csi(SfVariant* c)
	{
		return *(int*)((nint)c + 0 * 1);
	}

	internal static unsafe long csj(SfVariant* c)
	{
		return *(long*)((nint)c + 0 * 1);
	}

	internal static unsafe double csk(SfVariant* c)
	{
		return *(double*)((nint)c + 0 * 1);
	}

	/// <summary>
	/// True when the first payload byte is non-zero.
	/// </summary>
	[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
	internal static unsafe bool csl(SfVariant* c)
	{
		return (*(byte*)((nint)c + 0 * 1) != 0);
	}

	internal static unsafe sbyte* csm(SfVariant* c)
	{
		return dvf((hq*)((nint)c + 0 * 1));
	}

	internal static unsafe char* csn(SfVariant* c)
	{
		return duz((hr*)((nint)c + 0 * 1));
	}

	internal static unsafe ho* cso(SfVariant* c)
	{
		return (ho*)((nint)c + 0 * 1);
	}

	internal static unsafe SfDate* csp(SfVariant* c, SfDate* d)
	{
		*(int*)((nint)d + 0 * 1) = *(int*)((nint)c + 0 * 1);
		return d;
	}

	internal static unsafe SfTime* csq(SfVariant* c, SfTime* d)
	{
		*(long*)((nint)d + 0 * 1) = *(long*)((nint)c + 0 * 1);
		return d;
	}

	/// <summary>
	/// Tag 14 payloads are held by address: the first payload word is read back as a pointer, as
	/// ctw stores it.
	/// </summary>
	internal static unsafe SfStringArray* csr(SfVariant* c)
	{
		return (SfStringArray*)*(int*)((nint)c + 0 * 1);
	}

	internal static unsafe hp* css(SfVariant* c)
	{
		return (hp*)*(int*)((nint)c + 0 * 1);
	}

	internal static unsafe sbyte* cst(SfVariant* c)
	{
		return dvf((hq*)((nint)c + 0 * 1));
	}

	internal static unsafe char* csu(SfVariant* c)
	{
		return duz((hr*)((nint)c + 0 * 1));
	}

	/// <summary>
	/// Assignment form: the same tag-change rule as crm and the other setters, returning c for
	/// chaining. The std.gv, std.gw, SfDate and SfTime overloads delegate to crq, crs, crw and crx.
	/// </summary>
	internal static unsafe SfVariant* csw(SfVariant* c, int value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 1)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 1;
		}
		*(int*)((nint)c + 0 * 1) = value;
		return c;
	}

	internal static unsafe SfVariant* csw(SfVariant* c, long value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 2)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 2;
		}
		*(long*)((nint)c + 0 * 1) = value;
		return c;
	}

	internal static unsafe SfVariant* csw(SfVariant* c, double value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 3)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 3;
		}
		*(double*)((nint)c + 0 * 1) = value;
		return c;
	}

	internal static unsafe SfVariant* csw(SfVariant* c, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value)
	{
		if (*(byte*)((nint)c + 9 * 1) != 4)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 4;
		}
		*(bool*)((nint)c + 0 * 1) = value;
		return c;
	}

	internal static unsafe SfVariant* csw(SfVariant* c, std.gv* value)
	{
		crq(c, value);
		return c;
	}

	internal static unsafe SfVariant* csw(SfVariant* c, std.gw* value)
	{
		crs(c, value);
		return c;
	}

	internal static unsafe SfVariant* csw(SfVariant* c, SfDate* value)
	{
		crw(c, value);
		return c;
	}

	internal static unsafe SfVariant* csw(SfVariant* c, SfTime* value)
	{
		crx(c, value);
		return c;
	}

	/// <summary>
	/// Through ctk these return the payload address cast to each type without touching the tag. hig
	/// through his duplicate them one for one.
	/// </summary>
	internal static unsafe int* csy(SfVariant* c)
	{
		return (int*)((nint)c + 0 * 1);
	}

	internal static unsafe long* csz(SfVariant* c)
	{
		return (long*)((nint)c + 0 * 1);
	}

	internal static unsafe double* cta(SfVariant* c)
	{
		return (double*)((nint)c + 0 * 1);
	}

	internal static unsafe bool* ctb(SfVariant* c)
	{
		return (bool*)((nint)c + 0 * 1);
	}

	internal static unsafe SfDate* ctc(SfVariant* c)
	{
		return (SfDate*)((nint)c + 0 * 1);
	}

	internal static unsafe SfTime* ctd(SfVariant* c)
	{
		return (SfTime*)((nint)c + 0 * 1);
	}

	internal static unsafe hq* cte(SfVariant* c)
	{
		return (hq*)((nint)c + 0 * 1);
	}

	internal static unsafe hr* ctf(SfVariant* c)
	{
		return (hr*)((nint)c + 0 * 1);
	}

	internal static unsafe ho* ctg(SfVariant* c)
	{
		return (ho*)((nint)c + 0 * 1);
	}

	internal static unsafe SfStringArray* cth(SfVariant* c)
	{
		return (SfStringArray*)*(int*)((nint)c + 0 * 1);
	}

	internal static unsafe hp* cti(SfVariant* c)
	{
		return (hp*)*(int*)((nint)c + 0 * 1);
	}

	internal static unsafe hq* ctj(SfVariant* c)
	{
		return (hq*)((nint)c + 0 * 1);
	}

	internal static unsafe hr* ctk(SfVariant* c)
	{
		return (hr*)((nint)c + 0 * 1);
	}

	internal static unsafe int* hig(SfVariant* c)
	{
		return (int*)((nint)c + 0 * 1);
	}

	internal static unsafe long* hih(SfVariant* c)
	{
		return (long*)((nint)c + 0 * 1);
	}

	internal static unsafe double* hii(SfVariant* c)
	{
		return (double*)((nint)c + 0 * 1);
	}

	internal static unsafe bool* hij(SfVariant* c)
	{
		return (bool*)((nint)c + 0 * 1);
	}

	internal static unsafe SfDate* hik(SfVariant* c)
	{
		return (SfDate*)((nint)c + 0 * 1);
	}

	internal static unsafe SfTime* hil(SfVariant* c)
	{
		return (SfTime*)((nint)c + 0 * 1);
	}

	internal static unsafe hq* him(SfVariant* c)
	{
		return (hq*)((nint)c + 0 * 1);
	}

	internal static unsafe hr* hin(SfVariant* c)
	{
		return (hr*)((nint)c + 0 * 1);
	}

	internal static unsafe ho* hio(SfVariant* c)
	{
		return (ho*)((nint)c + 0 * 1);
	}

	internal static unsafe SfStringArray* hip(SfVariant* c)
	{
		return (SfStringArray*)*(int*)((nint)c + 0 * 1);
	}

	internal static unsafe hp* hiq(SfVariant* c)
	{
		return (hp*)*(int*)((nint)c + 0 * 1);
	}

	internal static unsafe hq* hir(SfVariant* c)
	{
		return (hq*)((nint)c + 0 * 1);
	}

	internal static unsafe hr* his(SfVariant* c)
	{
		return (hr*)((nint)c + 0 * 1);
	}

	/// <summary>
	/// Generic tag switch: csd runs and the tag is rewritten only when typeID differs from the
	/// current tag, so the current payload is kept when the tag already matches.
	/// </summary>
	internal static unsafe void ctl(SfVariant* c, ESfTypeID typeID)
	{
		if (*(ESfTypeID*)((nint)c + 9 * 1) != typeID)
		{
			csd(c);
			*(ESfTypeID*)((nint)c + 9 * 1) = typeID;
		}
	}

	/// <summary>
	/// ctm through ctu return a typed pointer for writing after forcing the tag. When the tag was
	/// already right, the existing payload is returned untouched.
	/// </summary>
	internal static unsafe int* ctm(SfVariant* c)
	{
		if (*(byte*)((nint)c + 9 * 1) != 1)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 1;
		}
		return (int*)((nint)c + 0 * 1);
	}

	internal static unsafe long* ctn(SfVariant* c)
	{
		if (*(byte*)((nint)c + 9 * 1) != 2)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 2;
		}
		return (long*)((nint)c + 0 * 1);
	}

	internal static unsafe double* cto(SfVariant* c)
	{
		if (*(byte*)((nint)c + 9 * 1) != 3)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 3;
		}
		return (double*)((nint)c + 0 * 1);
	}

	internal static unsafe bool* ctp(SfVariant* c)
	{
		if (*(byte*)((nint)c + 9 * 1) != 4)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 4;
		}
		return (bool*)((nint)c + 0 * 1);
	}

	internal static unsafe SfDate* ctq(SfVariant* c)
	{
		if (*(byte*)((nint)c + 9 * 1) != 8)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 8;
		}
		return (SfDate*)((nint)c + 0 * 1);
	}

	internal static unsafe SfTime* ctr(SfVariant* c)
	{
		if (*(byte*)((nint)c + 9 * 1) != 9)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 9;
		}
		return (SfTime*)((nint)c + 0 * 1);
	}

	internal static unsafe hq* cts(SfVariant* c)
	{
		if (*(byte*)((nint)c + 9 * 1) != 5)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 5;
		}
		return (hq*)((nint)c + 0 * 1);
	}

	internal static unsafe hr* ctt(SfVariant* c)
	{
		if (*(byte*)((nint)c + 9 * 1) != 6)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 6;
		}
		return (hr*)((nint)c + 0 * 1);
	}

	internal static unsafe ho* ctu(SfVariant* c)
	{
		if (*(byte*)((nint)c + 9 * 1) != 7)
		{
			csd(c);
			*(sbyte*)((nint)c + 9 * 1) = 7;
		}
		return (ho*)((nint)c + 0 * 1);
	}

	internal static unsafe hp* ctw(SfVariant* c)
	{
		csd(c);
		*(sbyte*)((nint)c + 9 * 1) = 14;
		// Always allocates a fresh 12-byte record of three zeroed words and stores its address in
		// the value slot, even when the type was already 14; the previous list is released by csd
		// first.
		hp* data = (hp*)@new(12);
		// Both branches set the flag, so the delete in finally only runs if the zeroing stores
		// throw.
		bool constructed = false;
		hp* result;
		try
		{
			if (data != null)
			{
				*(int*)((nint)data + 0 * 4) = 0;
				*(int*)((nint)data + 1 * 4) = 0;
				*(int*)((nint)data + 2 * 4) = 0;
				result = data;
				constructed = true;
			}
			else
			{
				// If @new returns null, 0 is stored as the payload and null returned, while the
				// tag stays 14.
				result = null;
				constructed = true;
			}
		}
		finally
		{
			if (constructed == false)
			{
				delete((void*)data, 12);
			}
		}
		*(int*)((nint)c + 0 * 1) = (int)result;
		return result;
	}
}
