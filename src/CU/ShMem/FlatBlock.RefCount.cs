using System.Threading;

namespace CU.ShMem
{
public unsafe partial struct FlatBlock
{
	/// <summary>
	/// The 16-bit count shares a 32-bit word with FileID, so it changes by compare-and-swap on that
	/// word (other processes touch it too). A count at MaxRefCount or above is stuck: it no longer
	/// changes, and the block is never freed.
	/// </summary>
	static ushort incrementRefCount(FlatBlock* blk) => changeRefCount(blk, +1);
	static ushort decrementRefCount(FlatBlock* blk) => changeRefCount(blk, -1);

	static ushort changeRefCount(FlatBlock* blk, int delta)
	{
		int* word = (int*)&blk->InnerRefCount;
		while (true) {
			int old = Volatile.Read(ref *word);
			ushort rc = (ushort)(old & 0xFFFF);
			if (rc >= MaxRefCount) return rc;
			ushort next = (ushort)(rc + delta);
			if (Interlocked.CompareExchange(ref *word, (old & ~0xFFFF) | next, old) == old) return next;
		}
	}

	static ushort forceRefCount(FlatBlock* blk, ushort refCount)
	{
		int* word = (int*)&blk->InnerRefCount;
		while (true) {
			int old = Volatile.Read(ref *word);
			if (Interlocked.CompareExchange(ref *word, (old & ~0xFFFF) | refCount, old) == old) return refCount;
		}
	}
}
}
