/*
 * Defines the 8-byte header that starts every shared-memory block: a flags byte, storage id, user
 * id, reference count and file id, with the payload right after it. Static members pass
 * allocation, reference counting and handle lookup to Allocator, and the typed constructors pass
 * to FlatArray and TScalar. A simple value stores one 64-bit word at the start of the payload.
 */
using System;
using System.Threading;

namespace CU.ShMem
{

public unsafe partial struct FlatBlock
{

// fields ===========
	const int	InUseFlag = 0x0080;
	const int	SizeMask =  ~InUseFlag;
	const ushort	MaxRefCount = 0xFF00;

	public const int HeaderSize = 8;

	byte			Flags;	

	public byte		StorageID;
	public ushort		UserID;
	ushort			InnerRefCount;
	public ushort		FileID;
	
// settings ======
	void setFlags(bool inUse, byte sizeIndex) {int f = (sizeIndex & SizeMask); if(inUse) f |= InUseFlag; Flags = (byte)f;}
	byte getSizeIndex() {return (byte)(Flags & SizeMask);}
	bool getInUse() {return (Flags & InUseFlag) != 0;}	
	
	public byte SizeIndex
	{
		get {return getSizeIndex();}
		set {setFlags(getInUse(), value);}
	}
	
	public bool InUse
	{
		get {return getInUse();}
		set {setFlags(value, getSizeIndex());}
	}
	
	/// <summary>
	/// Read with Volatile.Read, so a count changed on another thread is not served from a stale
	/// cached value.
	/// </summary>
	public ushort RefCount {get {return Volatile.Read(ref InnerRefCount);}}
	
// ref count =====
	public bool IsRefCountStucked {get {return (RefCount >= MaxRefCount);}}
	
	public static ushort RefCountIncrement(FlatBlock* blk) {return incrementRefCount(blk);}
	public static ushort RefCountDecrement(FlatBlock* blk) {return decrementRefCount(blk);}
	public static ushort RefCountSet(FlatBlock* blk, ushort refCount) {return forceRefCount(blk, refCount);}

	// VERIFY (blk)
	public static bool Verify(FlatBlock* blk)
	{
		return ThreadResolver.Instance.Verify(blk);
	}
		
// type =============
	public uint GetSize() {return Core.Mem.MemSizeUtil.CalcSize(SizeIndex);}	
	
	public FlatType FlatType
	{
		get {return new FlatType(StorageID, UserID);}
		set {StorageID = value.StorageID; UserID = value.UserID;}
	}
	
	public bool IsBlockArray {get {return FlatStorageID.IsBlockArray(StorageID);}}
	
	
	public static uint GetSize(FlatBlock* blk) {return (blk == null? 0: (*blk).GetSize());}

// ptr to data =======
	public static void* PtrAt(FlatBlock* blk, uint offset) {if(blk == null) return null; return (void*)((byte*)blk + offset);}
	public static void* PtrEnd(FlatBlock* blk) {if(blk == null) return null; return (void*)((byte*)blk + (*blk).GetSize());}
	
	public static void* GetDataPtr(FlatBlock* blk) {return (blk == null? null: (byte*)blk + HeaderSize);}
	public static FlatBlock* FromDataPtr(void* dataPtr) {return (dataPtr == null? null: (FlatBlock*)((byte*)dataPtr - HeaderSize));}
	/// <summary>
	/// The payload size is the block size minus the 8-byte header; a null block gives 0.
	/// </summary>
	public static uint GetDataCapacity(FlatBlock* blk) {return (blk == null)? 0: (*blk).GetSize() - HeaderSize;}

// Allocation ========
	public static FlatBlock* Alloc(byte sizeIndex, FlatType flatType) {return (FlatBlock*)Allocator.Alloc(sizeIndex, flatType);}

// Ref count ==========
	public static void AddRef(FlatBlock* blk) { Allocator.AddRef(blk); }
	// Locate and AddRef to owner thread memory, to get handle
	public static void AddRef(FlatHandle handle) { Allocator.AddRef(handle); }

	public static void Release(FlatBlock* blk) { Allocator.Release(blk); }
	// Locate and Release to owner thread memory, to get handle
	public static void Release(FlatHandle handle) { Allocator.Release(handle); }

	/// <summary>
	/// Walks the range from its begin up to, but not including, its end, adding one reference per
	/// handle, so a handle that appears twice gains two.
	/// </summary>
	public static void AddRef(TRange<FlatHandle> hRange)
	{
		for(FlatHandle* p = hRange.PtrBegin; p < hRange.PtrEnd; p++)
			AddRef(*p);
	}

	public static void Release(TRange<FlatHandle> hRange)
	{
		for(FlatHandle* p = hRange.PtrBegin; p < hRange.PtrEnd; p++)
			Release(*p);
	}	

	public static FlatHandle GetHandle(FlatBlock* blk) { return Allocator.GetHandle(blk); }
	public static FlatHandle GetHandle(FlatBlock* blk, bool addRef) { return Allocator.GetHandle(blk, addRef); }

// Constructors 
	// Scalar
	public static FlatBlock* AllocScalar<T>(T value) where T: unmanaged {return TScalar<T>.Alloc(value);}
	
	// Blob
	public static FlatBlock* AllocBlob(TRange<byte> range) {return (FlatBlock*)FlatArray.AllocBlob(range);}
	public static FlatBlock* AllocBlob(byte[] bytes) {return (FlatBlock*)FlatArray.AllocBlob(bytes);}
	
	// String
	public static FlatBlock* AllocString(TRange<byte> bytes) {return (FlatBlock*)FlatArray.AllocString(bytes);}
	public static FlatBlock* AllocString(string s) {return (FlatBlock*)FlatArray.AllocString(s);}

	// Error
	public static FlatBlock* AllocError(string errorText) {return (FlatBlock*)FlatArray.AllocError(errorText);}
	public static FlatBlock* AllocError(Error error) {return AllocError(error.Text);}
	
	// Array
	public static FlatBlock* AllocArray<T>(TRange<T> range) where T: unmanaged {return (FlatBlock*)FlatArray.Alloc(range);}
	public static FlatBlock* AllocArray<T>(T[] items) where T: unmanaged {return (FlatBlock*)FlatArray.Alloc(items);}
	public static FlatBlock* AllocVarArray(TRange<FlatHandle> range) { return AllocArray<FlatHandle>(range); }


// simple types =====
	public static bool IsRemote(FlatBlock* blk) {return (blk != null) && (!Allocator.IsOwnedFileID((*blk).FileID));}
	
	public static bool IsSimpleValue(FlatBlock* blk) {return (blk != null) && FlatStorageID.IsSimpleValue((*blk).StorageID);}
	public static bool IsRemoteSimpleValue(FlatBlock* blk) {return IsSimpleValue(blk) && IsRemote(blk);}
	/// <summary>
	/// Reads the first 8 payload bytes as a long; blk must be non-null, since no check is made
	/// here.
	/// </summary>
	public static ulong GetSimpleValue(FlatBlock* blk) {return (ulong)(*(long*)GetDataPtr(blk));}
	public static byte GetSimpleValueType(FlatBlock* blk) {return (*blk).FlatType.StorageID;}
	public static void SetSimpleValue(FlatBlock* blk, ulong value) {*(long*)GetDataPtr(blk) = (long)value;} 
	/// <summary>
	/// Uses size index 0 and user id 0; the value is written only if allocation succeeded, and null
	/// is returned otherwise.
	/// </summary>
	public static FlatBlock* AllocSimpleValue(ulong simpleValue, byte simpleValueType) 
	{
		FlatType ft = new FlatType(simpleValueType, (ushort)0);
		FlatBlock* blk = Alloc(0, ft);
		if(blk != null) {SetSimpleValue(blk, simpleValue);}
		return blk;
	}
	/// <summary>
	/// Returns null for blocks that are not simple values or when allocation fails; the clone keeps
	/// the original's size index and type and copies only the 64-bit value.
	/// </summary>
	public static FlatBlock* CloneSimpleValue(FlatBlock* blk)
	{
		if(!IsSimpleValue(blk)) return null;
		
		 byte sizeIndex = (*blk).getSizeIndex();
		 FlatType ft = (*blk).FlatType;
		 var clone = Allocator.Alloc(sizeIndex, ft);
		 if(clone == null) return null;
		 
		 ulong value = GetSimpleValue(blk);
		 SetSimpleValue(clone, value);
		 
		 return clone;
	}
}

}
