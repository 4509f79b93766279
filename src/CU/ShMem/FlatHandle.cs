using System;
using System.Collections.Generic;
using CU.Core;
using CU;
using System.Runtime.CompilerServices;
using System.Security.AccessControl;
using System.IO.MemoryMappedFiles;

namespace CU.ShMem
{
	/*
	Handle to a flat memory block within a FileID
	FlatHandle can be passed locally
	FlatHandle can be stored in a file and can last outside a process life-time, thus leading to 'dangling handles' as COM voodoo of the new era
	A FlatHandle can only refer to a valid memory within the current process, so an accessor can only get valid FlatHandles

	handles can express FT_None (not initialized), FT_Scalar_XX, FT_String and FT_Blob
	handles returned by SrvRef can be FT_Err

	*/
	/// <summary>
	/// An addressing element that can extend VarView ref to remote interfaces
	/// </summary>
	public struct FlatHandle : ICoreRefCounted, IDisposable
  {
		/// <summary>
		/// Bits 48-63 of AsULong; carried in text form only when non-zero.
		/// </summary>
		public ushort UserID;				// 16 bit for user use
		/// <summary>
		/// Bits 32-47 of AsULong; zero means a null handle.
		/// </summary>
		public ushort FileID;		// can have non-flat strcture for 2-nd level handle

		/// <summary>Offset in file is always aligned by 8 </summary>
		public uint Offset;		// offset to the memory allocation start from TString

		/// <summary>
		/// UserID starts at zero, so StrEncode writes the short two-field form.
		/// </summary>
		public FlatHandle(ushort fileID, uint offset)
		{
			UserID = 0;
			FileID = fileID;
			Offset = offset;
		}

		public FlatHandle(ushort fileID, uint offset, ushort userID)
		{
			UserID = userID;
			FileID = fileID;
			Offset = offset;
		}

		/// <summary>
		/// Create a handle to a remote process, assuming memory is valif
		/// </summary>
		/// <param name="ulValue"></param>
		public FlatHandle(ulong ulValue)
		{
			UserID = decodeUserID(ulValue);
			FileID = decodeFileID(ulValue);
			// A zero FileID forces Offset to zero so every null-file value decodes to the same
			// Null handle.
			Offset = FileID != 0 ? decodeOffset(ulValue) : 0;
		}

		void IDisposable.Dispose() {	Release();	}
		void ICoreRefCounted.AddRef() {	AddRef();	}
		void ICoreRefCounted.Release() {	Release();	}

		/// <summary>
		/// Verify is handle looks valid, offset should be non-zero and fileID inside IDTables range
		/// </summary>
		public void Verify()
		{
			ThreadResolver.Instance.Verify(this);
		}

		/// <summary> raw value that corresponds to the struct (not really raw; comes as declarative cast)  </summary>
		public ulong AsULong
		{
			// Example: FileID 1, Offset 2, UserID 3 gives 0x0003_0001_0000_0002.
			get => encodeUserID(UserID) | encodeFileID(FileID) | encodeOffset(Offset);
			// Unlike the ulong constructor, the setter keeps the offset for FileID 0 and calls
			// Verify on the result.
			set
			{
				UserID = decodeUserID(value);
				FileID = decodeFileID(value);
				Offset = decodeOffset(value);
				Verify();
			}
		}

		static public string StrEncode(FlatHandle h)
		{
			// Cast to int so offsets above int.MaxValue print as negative numbers; StrDecode reads
			// them back through the same int.
			int offset = (int)h.Offset;
			return h.UserID != 0
				? $"[{h.FileID}:{offset}:{h.UserID}]"
				: $"[{h.FileID}:{offset}]";
		}

		/// <summary>
		/// Accepts "[file:offset]" or "[file:offset:user]"; on any failure handle stays Null and
		/// false is returned.
		/// </summary>
		static public bool StrDecode(string s, out FlatHandle handle)
		{
			handle = Null;
			StrReader sr = new StrReader(s);
			if(!sr.Skip('[', false))return false;
			if(!sr.Integer.ReadValue(out int idA))return false;
			if(!sr.Skip(':', false))return false;
			if(!sr.Integer.ReadValue(out int idB))return false;

			int idU = 0;
			// The third field is optional, but a ':' followed by a non-integer rejects the whole
			// string.
			if(sr.Skip(':',false) && !sr.Integer.ReadValue(out idU))return false;
			if(!sr.Skip(']', false))return false;

			// Values are truncated to the field widths; for example, a file id of 65537 becomes 1.
			handle = new FlatHandle((ushort)idA,(uint)idB, (ushort)idU);
			return true;
		}

		/// <summary>Decode a handle from its string form</summary>
		static public FlatHandle StrDecode(string s)
		{
			// Parse failure is not reported here; a malformed string simply yields Null.
			StrDecode(s, out FlatHandle h);
			return h;
		}

		/// <summary>Verify the handle is STY encoded</summary>
		static public bool IsStrEncoded(string s)
		{
			return StrDecode(s, out _);
		}

		/// <summary>
		/// Returns a copy; the reference count is not touched, so the copy shares ownership with
		/// this handle.
		/// </summary>
		public FlatHandle ForceUserID(ushort userID)
		{
			return new FlatHandle(FileID, Offset, userID);
		}



		/// <summary>
		/// A handle with either part zero counts as null, so offset 0 is never a valid allocation.
		/// </summary>
		public bool IsNull => FileID == 0 || Offset == 0;

		public bool NotNull => FileID != 0 && Offset != 0;
		public bool FileExists => FileByID.Exists(FileID);


		/// <summary>
		/// Static null handle, not suitable for any memory allocation need
		/// </summary>
		static public FlatHandle Null { get => new FlatHandle(0ul);	}

			
		/// <summary>
		/// Compares all three fields, so handles that differ only in UserID are unequal.
		/// </summary>
		public bool IsEqualTo(FlatHandle other) { return AsULong == other.AsULong;  }
		public static bool IsEqual(FlatHandle h1, FlatHandle h2) { return h1.AsULong == h2.AsULong; }

		public override string ToString() { return StrEncode(this); }
		/// <summary>
		/// Round-trips one handle through AsULong and the ulong constructor, checking that every
		/// field survives.
		/// </summary>
		public static bool UnitTest()
		{
			ushort fusnID = 1;
			uint offs1 = 2;
			ushort userID = 3;
			FlatHandle st1 = new FlatHandle(fusnID, offs1, userID);
			ulong ulVal = st1.AsULong;

			FlatHandle g1 = new FlatHandle(ulVal);
			ulong uv4 = g1.AsULong;

			return (ulVal == uv4 &&
				st1.FileID == g1.FileID && st1.Offset == g1.Offset && st1.UserID == g1.UserID)
				;
		}
		
		/// <summary>
		/// Access a flat object as TVarView
		/// </summary>
		/// <returns></returns>
		public TVarView GetVarView() {return TVarView.FromHandle(this);	}
			
	/// <summary>
	/// Layout of the 64-bit form: user in bits 48-63, file in bits 32-47, offset in bits 0-31.
	/// </summary>
	static ulong	encodeFileID(ushort	fileID)	{ return (ulong)fileID << 32; }
	static ushort	decodeFileID(ulong ulValue)	{ return (ushort)((ulong)ulValue >> 32); }

	static ulong	encodeUserID(ushort	userID) { return (ulong)userID << 48; }
	static ushort	decodeUserID(ulong ulValue) { return (ushort)((ulong)ulValue >> 48); }
												
	static ulong	encodeOffset(uint offset)	{ return ((ulong)offset); }
	static uint		decodeOffset(ulong ulValue)	{ return (uint)(ulValue); }

		#region Allocation

		/// <summary>
		/// Allocate a scalar value
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="value"></param>
		/// <returns></returns>
		public static FlatHandle AllocScalar<T>(T value) where T: unmanaged
		{
			return TScalar<T>.AllocHandle(value);
		}

		public static FlatHandle AllocString(TRange<byte> r)
		{
			return FlatPtr.AllocString(r).Handle;
		}

		// string serialization
		public static FlatHandle AllocString(TStringView s)
		{
			return FlatPtr.AllocString(s).Handle;
		}



		// string serialization
		public static FlatHandle AllocString(string s)
		{
			return FlatPtr.AllocString(s).Handle;
		}

		public static FlatHandle AllocBlob(TRange<byte> r)
		{
			return FlatPtr.AllocBlob(r).Handle;
		}

		public static FlatHandle AllocBlob(byte[] bytes)
		{
			return FlatPtr.AllocBlob(bytes).Handle;
		}

		public static FlatHandle AllocError(Error error)
		{
			return FlatPtr.AllocError(error).Handle;
		}
		public static FlatHandle AllocError(string errorText)
		{
			return FlatPtr.AllocError(errorText).Handle;
		}
		public static FlatHandle AllocArray<T>(TRange<T> r) where T:unmanaged
		{
			return FlatPtr.AllocArray<T>(r).Handle;
		}
		public static FlatHandle AllocArray<T>(T[] arr) where T: unmanaged
		{
			return FlatPtr.AllocArray<T>(arr).Handle;
		}

		public static FlatHandle AllocStringArray(IEnumerable<string> items, int count)
		{
			return FlatPtr.AllocStringArray(items, count).Handle;
		}

		public static FlatHandle AllocStringArray(string[] sList)
		{
			return FlatPtr.AllocStringArray(sList).Handle;
		}
		
		public static FlatHandle AllocStringArray(IList<string> sList)
		{
			return FlatPtr.AllocStringArray(sList).Handle;
		}

		#endregion



		#region Construction

		/// <summary>
		/// AddRef - increments reference counter. Any dependency relation to the object must use AddRef/ Release explicit chain. Implicit object 'ownership' by assignment is not supported, as 2 and more references should be allowed.
		/// </summary>
		/// <returns></returns>
		public FlatHandle AddRef()
    {
      // Null handles are skipped, so AddRef and Release are safe no-ops on Null.
      if(NotNull)
        Allocator.AddRef(this);
      return this;
    }

    public FlatHandle AddRefIf(bool addRef)
    {
			// Lets callers take a reference conditionally while still getting the handle back for
			// chaining.
			if(addRef && NotNull)
				Allocator.AddRef(this);
			return this;
    }

    /// <summary>
    /// Release - decrements reference counter and delete memory of the obect if there were less than 2 references before the call (only one instance left). In such case it calls Free() internally.
    /// </summary>
    public void Release()
    {
			if(NotNull)
				Allocator.Release(this);
		}
	
		/// <summary>
		/// Clears the variable after releasing it, so a second Release through it does nothing.
		/// </summary>
		public static void Release(ref FlatHandle h)
		{
			h.Release();
			h = Null;
		}

		#endregion

		#region PT_Obj - Implicit Cast from .NET native values like scalars, string, string[]

		/// <summary>
		/// Each conversion allocates a new block with its own reference; the receiver owns it and
		/// must release it.
		/// </summary>
		public static implicit operator FlatHandle(bool value) => AllocScalar<bool>(value);
		public static implicit operator FlatHandle(byte value) => AllocScalar<byte>(value);
		public static implicit operator FlatHandle(short value) => AllocScalar<short>(value);
		public static implicit operator FlatHandle(int value) => AllocScalar<int>(value);
		public static implicit operator FlatHandle(long value) => AllocScalar<long>(value);
		public static implicit operator FlatHandle(double value) => AllocScalar<double>(value);
		public static implicit operator FlatHandle(Date value) => AllocScalar<Date>(value);
		public static implicit operator FlatHandle(DateTime value) => AllocScalar<DateTime>(value);

		public static implicit operator FlatHandle(string value) => AllocString(value);
		public static implicit operator FlatHandle(string[] value) => AllocStringArray(value);
		#endregion




		/// <summary>True if the handle's memory is not accessible directly from the process memory space</summary>
		public bool IsRemote => !Allocator.IsOwnedFileID(FileID);

		/// <summary>
		/// Wraps the handle in a temporary FlatPtr on every access; nothing is cached.
		/// </summary>
		public bool IsSimpleValue { get => new FlatPtr(this).IsSimpleValue; }
		public bool IsRemoteSimpleValue { get => IsRemote && IsSimpleValue; }
		public ulong SimpleValue 
		{
			get { var fp = new FlatPtr(this); return fp.SimpleValue;}
			set { var fp = new FlatPtr(this); fp.SimpleValue = value;	}
		}

		public byte SimpleValueType
		{
			get { var fp = new FlatPtr(this); return fp.SimpleValueType; }
		}

		public static FlatHandle AllocSimpleValue(ulong simpleValue, byte simpleValueType)
			=> FlatPtr.AllocSimpleValue(simpleValue, simpleValueType).Handle;
		public FlatHandle CloneSimpleValue()
		{
			var fp = new FlatPtr(this);
			return fp.CloneSimpleValue().Handle;
		}

	}
}
