/*
 * Holds one reference to a FlatBlock and drops it on Clear or Dispose, or when another block is
 * linked. Link takes over a reference the caller already owns, Set adds one first, and Unlink
 * hands the reference back without releasing it. The block's handle is looked up on first use and
 * cached until the linked block changes.
 */
using System;

namespace CU.ShMem
{

public unsafe class TFlatBlock : IDisposable
{
	FlatBlock*	myBlk;
	FlatHandle	myHandle;
	
	public TFlatBlock() {myBlk = null;}
	
	public void Dispose() {Clear();}
	
// linking =========
	public void Link(FlatBlock* blk) {release(); myBlk = blk; myHandle = default(FlatHandle);}
	public FlatBlock* Unlink() {FlatBlock* blk = myBlk; myBlk = null; myHandle = default(FlatHandle); return blk;}
	/// <summary>
	/// AddRef runs before Link releases the current block, so setting the block already held does
	/// not drop its count along the way.
	/// </summary>
	public void Set(FlatBlock* blk) {if(blk != null) FlatBlock.AddRef(blk); Link(blk);}
	public void Clear() {release(); myBlk = null; myHandle = default(FlatHandle);}
	public void Move(TFlatBlock other) {Link(other.Unlink());}
	
// setters =========
	public void SetScalar<T>(T value) where T: unmanaged {Link(FlatBlock.AllocScalar<T>(value));}
	public void SetBlob(TRange<byte> bytes) {Link(FlatBlock.AllocBlob(bytes));}
	public void SetBlob(byte[] bytes) {Link(FlatBlock.AllocBlob(bytes));}
	public void SetString(TRange<byte> bytes) {Link(FlatBlock.AllocString(bytes));}
	public void SetString(string s) {Link(FlatBlock.AllocString(s));}
	public void SetError(string errorText) {Link(FlatBlock.AllocError(errorText));}
	public void SetError(Error error) {SetError(error.Text);}
	public void SetArray<T>(TRange<T> range) where T: unmanaged {Link(FlatBlock.AllocArray<T>(range));}
	public void SetArray<T>(T[] items) where T: unmanaged {Link(FlatBlock.AllocArray<T>(items));}
	
// access ==========
	public FlatBlock* BlockPtr {get {return myBlk;}}
	public FlatHandle FlatHandle {get {return getHandle();}}
	public void* DataPtr {get {return FlatBlock.GetDataPtr(myBlk);}}
	public uint DataCapacity {get {return FlatBlock.GetDataCapacity(myBlk);}}
	public TVoidRange DataRange {get {return new TVoidRange(DataPtr, DataCapacity);}}
	
	public bool IsNull {get {return myBlk == null;}}
	public bool NotNull {get {return myBlk != null;}}
	
// ref count =======
	void addRef() {if(myBlk != null) FlatBlock.AddRef(myBlk);}
	void release() {if(myBlk != null) FlatBlock.Release(myBlk);}
	
// handle ==========
	FlatHandle getHandle()
	{
		// The handle is resolved through ThreadResolver on first use; a null block keeps the
		// default handle.
		if(myHandle.IsNull && myBlk != null) myHandle = resolveHandle(myBlk);
		return myHandle;
	}
	
	static FlatHandle resolveHandle(FlatBlock* blk) {return ThreadResolver.Instance.ResolveFlatHandle(blk);}
}

}
