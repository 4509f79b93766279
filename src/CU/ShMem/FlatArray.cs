/*
 * Lays out a typed array inside one allocator block: the 8-byte block header, then Count, item
 * storage id, item size and a reserved word, together a 16-byte header, followed by Count items
 * packed ItemSize bytes apart. The creation overloads pick a FlatType, size the block from the
 * item count and copy the items in; strings and errors are stored as UTF-8 byte arrays. Block
 * arrays hold FlatHandles to other blocks, so creating, cloning and destructing them changes those
 * blocks' reference counts. The pointer helpers turn a FlatArray* into item ranges for readers and
 * converters.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CU.ShMem
{

public unsafe struct FlatArray
{
	public FlatBlock FlatHeader;
	public uint Count;
	public byte ItemStorageID;
	public byte ItemSize;
	public ushort Reserved;
	
	public const uint HeaderSize = 16;
	
	
// type =======================
	public FlatType	ArrayType {get {return FlatHeader.FlatType;}}
	public FlatType	ItemType {get {return (FlatType)ItemStorageID;}}
	
	public bool IsFlatArray {get {return ArrayType.IsFlatArray;}}
	public bool IsBlockValue {get {return ArrayType.IsBlockValue;}}
	public bool IsBlockArray {get {return ArrayType.IsBlockArray;}}
	public bool IsScalarArray {get {return ArrayType.IsScalarArray;}}
	
	public bool IsItemStorageID(byte storageID) {return (storageID == ItemStorageID);}	
	public bool IsItemType<T>() {return IsItemStorageID(FlatStorageID.FromSystemValueType<T>());}
	public bool IsScalarArrayOf<T>() where T: unmanaged {return IsScalarArray && IsItemType<T>();}
	
	public bool IsBlob {get {return ArrayType.IsBlob;}}
	public bool IsString {get {return ArrayType.IsString;}}
	public bool IsError {get {return ArrayType.IsError;}}
	public bool IsVarArray {get {return ArrayType.IsVarArray;}}
	public bool IsBoolArray {get {return ArrayType.IsBoolArray;}}
	public bool IsByteArray {get {return ArrayType.IsByteArray;}}
	public bool IsShortArray {get {return ArrayType.IsShortArray;}}
	public bool IsIntArray {get {return ArrayType.IsIntArray;}}
	public bool IsLongArray {get {return ArrayType.IsLongArray;}}
	public bool IsDateArray {get {return ArrayType.IsDateArray;}}
	public bool IsDateTimeArray {get {return ArrayType.IsDateTimeArray;}}
	public bool IsDoubleArray {get {return ArrayType.IsDoubleArray;}}
	public bool IsBlobArray {get {return ArrayType.IsBlobArray;}}
	public bool IsStringArray {get {return ArrayType.IsStringArray;}}	
	
	/// <summary>
	/// True when exactly one reference holds the block.
	/// </summary>
	public bool IsSeparate {get {return FlatHeader.RefCount == 1;}}

// creating =========
	public static FlatArray* Alloc(FlatType flatType, uint reservedItemCount)
	{
		if(!flatType.IsArray) return null;
		
		byte itemSize = flatType.ArrayItemSize;
		uint arraySize = itemSize * reservedItemCount;
		byte sizeIndex = Core.Mem.MemSizeUtil.CalcIndexGE(HeaderSize+ arraySize);
		
		FlatArray* arr = (FlatArray*)FlatBlock.Alloc(sizeIndex, flatType);
		if(arr == null) return arr;
		
		arr->Count = 0;
		arr->ItemStorageID = flatType.ArrayItemType.StorageID;
		arr->ItemSize = itemSize;
		arr->Reserved = 0;
		return arr;
	}
	
	// Create from T[]
	public static FlatArray* Alloc<T>(FlatType type, TRange<T> range) where T: unmanaged
	{
		FlatArray* arr = Alloc(type, range.Count);
		if(arr == null) return null;
		
		// Items are copied to the spot right after the 16-byte header, and Count is set only after
		// the copy.
		T* ptrTDest = (T*)PtrBegin(arr);
		range.UncheckedCopyTo(ptrTDest);
		arr->Count = range.Count;
		return arr;
	}
		
	public static FlatArray* Alloc<T>(TRange<T> range) where T: unmanaged {return Alloc(FlatType.FromSystemArrayType<T>(), range);}
	
	public static FlatArray* Alloc<T>(T[] array) where T: unmanaged
	{
		fixed(T* ptr = array) {return Alloc(new TRange<T>(ptr, array.Length));}
	}

	// String
	public static FlatArray* AllocString(TRange<byte> range) {return Alloc(FlatType.String, range);}
	
	public static FlatArray* AllocString(string s)
	{
		if(s == null) return null;
		byte[] bytes = Encoding.UTF8.GetBytes(s);
		fixed(byte* ptr = bytes) return AllocString(new TRange<byte>(ptr, bytes.Length));
	}
	
	public static FlatArray* Alloc(string s) {return AllocString(s);}
	
	// Error
	public static FlatArray* AllocError(string errorText)
	{
		if(errorText == null) return null;
		byte[] bytes = Encoding.UTF8.GetBytes(errorText);
		fixed(byte* ptr = bytes)
		{
			TRange<byte> r = new TRange<byte>(ptr, bytes.Length);
			return Alloc(FlatType.Error, r);
		}
	}
	
	public static FlatArray* Alloc(Error error) {return AllocError(error.Text);}
	
	// Blob
	public static FlatArray* AllocBlob(TRange<byte> range) {return Alloc(FlatType.Blob, range);}
	
	public static FlatArray* AllocBlob(byte[] blob)
	{
		if(blob == null) return null;		
		fixed(byte* ptr = blob) return AllocBlob(new TRange<byte>(ptr, blob.Length));
	}
	
	// VarArray
	public static FlatArray* AllocVarArray(TRange<FlatHandle> hRange, bool addRef)
	{
		var arr = Alloc<FlatHandle>(hRange);
		if(arr != null && addRef) FlatBlock.AddRef(hRange);
		return arr;
	}
	
	public static FlatArray* AllocVarArray(FlatHandle[] hItems, bool addRef)
	{
		fixed(FlatHandle* ptr = hItems) {return AllocVarArray(new TRange<FlatHandle>(ptr, hItems.Length), addRef);}
	}
	
	// StringArray
	public static FlatArray* AllocStringArray(IEnumerable<string> sList, int count)
	{
		var arr = Alloc(FlatType.StringArray, (uint)count);
		if(arr == null) return null;
		
		FlatHandle* h = (FlatHandle*)PtrBegin(arr);
		foreach(string s in sList)
		{
			FlatHandle h1 = FlatBlock.GetHandle((FlatBlock*)Alloc(s), false);
			*(h++) = h1;
		}
		
		arr->Count = (uint)count;
		return arr;
	}
	
	public static FlatArray* Alloc(string[] sList) {return AllocStringArray(sList, sList.Length);}
	public static FlatArray* Alloc(IList<string> sList) {return AllocStringArray(sList, sList.Count);}
	
// ref count =======
	public static void Destruct(FlatArray* arr)
	{
		if(arr == null || arr->Count == 0) return;

		// Destruct references of items
		if(arr->IsBlockArray) FlatBlock.Release(GetRange<FlatHandle>(arr));
		
		// CountHandle = 0
		arr->Count = 0;
	}

	public static void AddRef(FlatArray* arr) {FlatBlock.AddRef((FlatBlock*)arr);}
	public static void Release(FlatArray* arr) {FlatBlock.Release((FlatBlock*)arr);}
	

// Cloning ==========
	public static FlatArray* Clone(FlatArray* original, uint cloneReservedItemCount=0)
	{
		if(original == null) return null;
		
		uint reservedItemCount = Math.Max(cloneReservedItemCount, (*original).Count);
		FlatArray* clone = Alloc((*original).ArrayType, reservedItemCount);
		if(clone == null) return null;
		
		// clone userID
		clone->FlatHeader.UserID = original->FlatHeader.UserID;	
		
		// clone count and items
		FlatArray.GetCloneRange(original).UncheckedCopyTo(PtrArrayInfo(clone));
		
		// increment ref counts of child items (for block arrays)
		if(clone->IsBlockArray) FlatBlock.AddRef(GetRange<FlatHandle>(clone));
		
		return clone;
	}

// ptr to data =========
	public static void* PtrArrayInfo(FlatArray* arr) {return (arr == null? null: (byte*)arr+FlatBlock.HeaderSize);}
	public static void* PtrBegin(FlatArray* arr) {return (arr == null? null: (void*)((byte*)arr+HeaderSize));}
	public static void* PtrEnd(FlatArray* arr)
	{
		if(arr == null) return null;
		uint size = (*arr).Count * (*arr).ItemSize;
		return (void*)((byte*)arr+HeaderSize+size);
	}
	public static void* PtrAt(FlatArray* arr, uint index)
	{
		if(arr == null) return null;
		uint offset = index * (*arr).ItemSize;
		return (void*)((byte*)arr+HeaderSize+offset);
	}
	
	public static uint GetCountFor(FlatArray* arr) {return (arr == null? 0: (*arr).Count);}
	/// <summary>
	/// Gives the capacity in items from the block size: a 64-byte block holding 4-byte items gives
	/// (64 - 16) / 4 = 12.
	/// </summary>
	public static uint GetMaxCountFor(FlatArray* arr) 
	{
		return (arr == null? 0: (Core.Mem.MemSizeUtil.CalcSize((*arr).FlatHeader.SizeIndex) - HeaderSize ) / (*arr).ItemSize);
	}

// union data ==========
	public static TVoidRange GetCloneRange(FlatArray* arr) {void* p1 = PtrArrayInfo(arr); void* p2 = PtrEnd(arr);
		return new TVoidRange(p1, p2);
	}

	public static TVoidRange GetVoidRange(FlatArray* arr) {void* p1 = PtrBegin(arr); void* p2 = PtrEnd(arr);
		return new TVoidRange(p1, p2);
	}
	
	/// <summary>
	/// Returns the Null range when the stored ItemSize differs from sizeof(T); for example,
	/// GetRange&lt;int&gt; on a byte array gives Null.
	/// </summary>
	public static TRange<T> GetRange<T>(FlatArray* arr) where T: unmanaged
	{
		if(arr == null || (*arr).ItemSize != sizeof(T)) return TRange<T>.Null;
		return new TRange<T>((T*)PtrBegin(arr), (T*)PtrEnd(arr));
	}
	
	public static TRange<T> GetMaxRange<T>(FlatArray* arr) where T: unmanaged
	{
		if(arr == null || (*arr).ItemSize != sizeof(T)) return TRange<T>.Null;
		return new TRange<T>((T*)PtrBegin(arr), GetMaxCountFor(arr));
	}	
	
// converters =============
	public static string ToString(FlatArray* arr)
	{
		if(arr == null) return null;
		
		if((*arr).ItemSize == 1) return ( GetRange<byte>(arr).GetString() );
		if((*arr).ItemSize == 2) return ( GetRange<char>(arr).GetString() );
		
		return null;
	}
	
	/// <summary>
	/// A null array, or one with another item size, still yields an Error, built from a null text.
	/// </summary>
	public static Error ToError(FlatArray* arr)
	{
		return new Error(ToString(arr));
	}
	
	public static T[] ToArrayT<T>(FlatArray* arr) where T: unmanaged {return GetRange<T>(arr).GetArray();}
	
	public static byte[] ToByteArray(FlatArray* arr) {return ToArrayT<byte>(arr);}

}
}
