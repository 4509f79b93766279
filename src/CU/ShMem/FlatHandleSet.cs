using System.Collections.Generic;
using CU.Core;

namespace CU.ShMem
{
	/// <summary>
	/// Represents a set of FlatHandles, grouped by ShFile. Used to track refcounted objects.
	/// </summary>
	public class FlatHandleSet
	{
		/// <summary>
		/// Number of ShFiles that currently have FlatHandles in this set. 
		/// </summary>
		public int FileCount { get { return mySingleMap.Count; } }

		/// <summary>
		/// Returns True if this set currently contains FlatHandles from a given ShFile.
		/// </summary>
		/// <param name="fileID">ID of an ShFile.</param>
		/// <returns>True if this set currently contains FlatHandles from the specified ShFile.</returns>
		public bool ContainsFile(ushort fileID)
		{
			// A file appears in the map only while it holds at least one offset, because Remove
			// drops the per-file set once its count reaches zero.
			return mySingleMap.ContainsKey(fileID);
		}

		/// <summary>
		/// Total number of FlatHandles in this set. The same FlatHandle can exist multiple times.
		/// </summary>
		public int Count { get { return myCount; } }

		/// <summary>
		/// True if a given FlatHandle currently exists in this set.
		/// </summary>
		/// <param name="fileID">ID of ShFile.</param>
		/// <param name="offset">FlatOffset into the ShFile.</param>
		/// <returns>True if a given FlatHandle currently exists in this set.</returns>
		public bool Contains(ushort fileID, uint offset)
		{
			FlatHandleSet_SingleFile singleFile;
			// A file with no entry holds no offsets, so the answer is false without creating
			// anything.
			if (!mySingleMap.GetView().TryGetValue(fileID, out singleFile)) return false;

			return singleFile.Contains(offset);
		}

		/// <summary>
		/// True if a given FlatHandle currently exists in this set.
		/// </summary>
		/// <param name="h">FlatHandle.</param>
		/// <returns>True if a given FlatHandle currently exists in this set</returns>
		public bool Contains(FlatHandle h)
		{
			return Contains(h.FileID, h.Offset);
		}
		/// <summary>
		/// Triggered after this set had to add FlatHandles from an ShFile that wasn't there before.
		/// </summary>
		public event System.Action<ushort> FileAdded;

		/// <summary>
		/// Triggered after the last FlatHandle for a given ShFile was removed from this set.
		/// </summary>
		public event System.Action<ushort> FileRemoved;

		/// <summary>
		/// Removes all FlatHandles from this set.
		/// </summary>
		public void Clear()
		{
			// Clear fires no FileRemoved events, so listeners tracking files through the events
			// must reset on their own.
			mySingleMap.Clear();
			myCount = 0;
		}

		/// <summary>
		/// Adds a FlatHandle to this list.
		/// </summary>
		/// <param name="fileID">ID of ShFile.</param>
		/// <param name="offset">Offset into ShFile.</param>
		/// <returns>True if successful. False on error.</returns>
		public bool Add(ushort fileID, uint offset)
		{
			// This creates the per-file set and fires FileAdded before the offset is added, so
			// listeners hear of the file even when the add that follows fails.
			var singleFile = getOrCreateSingle(fileID);

			// Count only grows when the per-file set accepts the offset, so a rejected add leaves
			// the total unchanged.
			if (singleFile.Add(offset) == false) return false;

			// This total counts successful adds across all files, so it is the sum of every
			// per-file count and not the number of files.
			++myCount;
			return true;
		}

		/// <summary>
		/// Returns the set to a size previously returned from Add().
		/// </summary>
		/// <param name="fileID">ID of ShFile.</param>
		/// <param name="offset">Offset into ShFile.</param>
		/// <returns>True if successful, False if not</returns>
		public bool Remove(ushort fileID, uint offset)
		{
			// An unknown file ID fails here with no side effects and no event.
			var singleFile = getSingle(fileID);
			if (singleFile == null) return false;

			if (!singleFile.Remove(offset)) return false;

			// The decrement follows a successful remove so the total keeps matching the per-file
			// counts.
			--myCount;
			// An empty per-file set is dropped so that FileCount and ContainsFile only report
			// files that hold handles, and FileRemoved fires for the last handle.
			if (singleFile.Count == 0)
				removeFileSet(fileID);

			return true;
		}
		/// <summary>
		/// Adds a FlatHandle to this list.
		/// </summary>
		/// <param name="h">FlatHandle.</param>
		/// <returns>True if successful. False on error.</returns>
		public bool Add(FlatHandle h)
		{
			return Add(h.FileID, h.Offset);
		}

		/// <summary>
		/// Returns the set to a size previously returned from Add().
		/// </summary>
		/// <param name="h">FlatHandle.</param>
		/// <returns>True if successful, False if not</returns>
		public bool Remove(FlatHandle h)
		{
			return Remove(h.FileID, h.Offset);
		}

		/// <summary>
		/// Copies all FlatHandles to the end of a given list.
		/// </summary>
		/// <param name="hList"></param>
		public void AppendTo(List<FlatHandle> hList)
		{
			var view = mySingleMap.GetView();
			// The output is grouped by file in map order, and within each file in the order of the
			// per-file array.
			for (int i = 0; i < mySingleMap.Count; ++i)
				view.GetValueAt(i).AppendTo(hList);
		}

		/// <summary>
		/// Returns all FlatHandles in the order they were added in.
		/// </summary>
		/// <returns></returns>
		public List<FlatHandle> GetAll()
		{
			var rv = new List<FlatHandle>();
			AppendTo(rv);
			return rv;
		}

		/// <summary>
		/// The map holds one offset set per file ID; it holds no entry for a file with zero
		/// handles.
		/// </summary>
		private CoreMap<ushort, FlatHandleSet_SingleFile> mySingleMap = new CoreMap<ushort, FlatHandleSet_SingleFile>();

		private FlatHandleSet_SingleFile getSingle(ushort fileID)
		{
			return mySingleMap.GetView().GetValue(fileID);
		}

		private FlatHandleSet_SingleFile getOrCreateSingle(ushort fileID)
		{
			// Get
			var singleFile = getSingle(fileID);
			if (singleFile != null) return singleFile;

			// Create
			singleFile = new FlatHandleSet_SingleFile(fileID);
			mySingleMap.Add(fileID, singleFile);

			// The handler is copied to a local so that a concurrent unsubscribe cannot null it
			// between the check and the call.
			var fileAdded = FileAdded;
			if (fileAdded != null) fileAdded(fileID);

			return singleFile;
		}
		private bool removeFileSet(ushort fileID)
		{
			// FileRemoved fires only when the map actually held the file.
			if (!mySingleMap.Remove(fileID)) return false;

			var fileRemoved = FileRemoved;
			if (fileRemoved != null) fileRemoved(fileID);

			return true;
		}
		private int myCount = 0;
	}

	/// <summary>
	/// Represents all FlatHandles from a single ShFile that have the same ID.
	/// </summary>
	class FlatHandleSet_SingleFile
	{
		public readonly ushort FileID;

		/// <summary>
		/// Number of offsets in this set.
		/// </summary>
		public int Count { get { return myOffsetArray.Count; } }

		/// <summary>
		/// Creates an empty set for FlatHandles from a single ShFile.
		/// </summary>
		public FlatHandleSet_SingleFile(ushort fileID)
		{
			FileID = fileID;
		}

		/// <summary>
		/// True if a given offset exists in this set.
		/// </summary>
		/// <param name="offset">OffsetInFile</param>
		/// <returns>True if the offset is in this set.</returns>
		public bool Contains(uint offset)
		{
			// Offsets sit in a sorted array, so lookups and AppendTo follow offset order.
			return myOffsetArray.Contains(offset);
		}

		/// <summary>
		/// Removes all SharedPtrs from this set.
		/// </summary>
		public void Clear()
		{
			myOffsetArray.Clear();
		}

		/// <summary>
		/// Adds a SharedPtr to this list.
		/// </summary>
		/// <param name="offset">Own OffsetInFile.</param>
		/// <returns>True if successful. False on error.</returns>
		public bool Add(uint offset)
		{
			return myOffsetArray.Add(offset);
		}

		/// <summary>
		/// Returns the set to a size previously returned from Add().
		/// </summary>
		/// <param name="offset">Own OffsetInFile.</param>
		/// <returns>True if successful, False if not</returns>
		public bool Remove(uint offset)
		{
			return myOffsetArray.Remove(offset);
		}

		/// <summary>
		/// Copies all SharedPtrs to the end of a given list.
		/// </summary>
		/// <param name="hList"></param>
		public void AppendTo(List<FlatHandle> hList)
		{
			for (int i = 0; i < myOffsetArray.Count; ++i)
			{
				FlatHandle h = new FlatHandle(FileID, myOffsetArray.GetAt(i));
				hList.Add(h);
			}
		}

		/// <summary>
		/// Collection of offsets from a single ShFile.
		/// </summary>
		private CoreSortedArray<uint> myOffsetArray = new CoreSortedArray<uint>();
	}

	/// <summary>
	/// Represents all FlatPtrs from a single ShFile that have the same ID.
	/// </summary>
	class FlatHandleRCMap_SingleFile
	{
		/// <summary>
		/// The ShFile.
		/// </summary>
		public readonly ushort FileID;

		/// <summary>
		/// Constructs an empty FlatHandleRCMap_SingleFile.
		/// </summary>
		/// <param name="fileID">FileID in common for all FlatHandles in this set.</param>
		public FlatHandleRCMap_SingleFile(ushort fileID)
		{
			FileID = fileID;
		}

		/// <summary>
		/// Count of unique FlatHandles in this set.
		/// </summary>
		public int Count { get { return myMap.Count; } }

		/// <summary>
		/// Returns the FlatHandle at a given index. If the index is out of range for this array, it returns FlatHandle.Null.
		/// </summary>
		/// <param name="index">Index into this set.</param>
		/// <returns>FlatHandle at a given index. FlatHandle.Null if index is invalid.</returns>
		public FlatHandle GetHandleAt(int index)
		{
			if (!verifyIndex(index)) return FlatHandle.Null;

			// Entries are indexed in the map's key order, so an index is only stable until the
			// next add or remove.
			uint offset = myMap.GetView().GetKeyAt(index);
			return new FlatHandle(FileID, offset);
		}
		/// <summary>
		/// Returns the ref count at a given index.
		/// </summary>
		/// <param name="index">Index into this set.</param>
		/// <returns>Ref count at a given index. 0 if invalid index.</returns>
		public int GetRefCountAt(int index)
		{
			if (!verifyIndex(index)) return 0;

			return myMap.GetView().GetValueAt(index);
		}

		/// <summary>
		/// Returns the reference count for a given FlatHandle.
		/// </summary>
		/// <param name="h">FlatHandle that must be a valid instance from the same ShFile.</param>
		/// <returns>Returns the reference count for a given FlatHandle. 0 if not in set or invalid.</returns>
		public int GetRefCount(FlatHandle h)
		{
			if (!Contains(h)) return 0;
			return myMap.GetView().GetValue(h.Offset);
		}

		/// <summary>
		/// Sets the reference count for a given FlatHandle.
		/// </summary>
		/// <param name="h">FlatHandle that must be a valid instance from the same ShFile.</param>
		/// <param name="refCount">Reference count. Set to 0 or less to remove.</param>
		/// <returns>True if h is in this set and replacing is allowed. False if h isn't in this set, h is invalid or replacing has been disabled.</returns>
		public bool SetRefCount(FlatHandle h, int refCount)
		{
			// A null handle or a handle from another file is rejected before the map is touched.
			if (h.IsNull) return false;
			if (!verifyFileID(h)) return false;

			// A count of zero or less removes the entry, so a stored count is always positive.
			if (refCount <= 0)
				return myMap.Remove(h.Offset);

			// Replace can fail, and then the caller keeps the old count.
			return myMap.Replace(h.Offset, refCount);
		}

		/// <summary>
		/// True if a given FlatHandle is valid for this set and if it exists in this set.
		/// </summary>
		/// <param name="h">FlatHandle that must be a valid instance from the same ShFile.</param>
		/// <returns>True if h exists in this set.</returns>
		public bool Contains(FlatHandle h)
		{
			if (h.IsNull) return false;
			if (!verifyFileID(h)) return false;
			return myMap.ContainsKey(h.Offset);
		}

		/// <summary>
		/// Removes all members from this set.
		/// </summary>
		public void Clear()
		{
			myMap.Clear();
		}

		/// <summary>
		/// Increases the reference count by 1.
		/// </summary>
		/// <param name="h"></param>
		/// <returns>Current reference count (which can be 0 if someone else decremented the reference count since). Returns 0 on invalid input.</returns>
		public int IncrementRefCount(FlatHandle h)
		{
			// A handle that is missing starts at 0, so the first increment stores 1, as long as
			// Replace accepts a key it has not seen.
			int oldCount = GetRefCount(h);
			int newCount = oldCount + 1;
			// On failure the old count is returned, so a caller cannot tell a rejected increment
			// from an unchanged count.
			if (!SetRefCount(h, newCount)) return oldCount;

			return newCount;
		}

		/// <summary>
		/// Decrements the reference count. Removes the given handle, if the last reference is removed.
		/// </summary>
		/// <param name="h">Target handle.</param>
		/// <returns>Achieved reference count. -1 if invalid input.</returns>
		public int DecrementRefCount(FlatHandle h)
		{
			int oldCount = GetRefCount(h);
			// A missing or invalid handle gives -1, which lets callers tell it apart from a count
			// that reached 0.
			if (oldCount <= 0)
				return -1;

			// A decrement from 1 gives 0, and SetRefCount then removes the entry. For example, a
			// handle with count 3 becomes 2, while one with count 1 is removed and 0 is returned.
			int newCount = oldCount - 1;
			if (!SetRefCount(h, newCount)) return oldCount;

			return newCount;
		}

		/// <summary>
		/// Copies all FlatHandles in this set to a given list;
		/// </summary>
		/// <param name="hList">List that the handles get appended to.</param>
		/// <param name="repeatRefCountTimes">True to insert each FlatHandle <b>reference count</b> times. False to insert 1 copy per FlatHandle.</param>
		public void AppendTo(List<FlatHandle> hList, bool repeatRefCountTimes)
		{
			var view = myMap.GetView();
			for (int i = 0; i < view.Keys.Count; ++i)
			{
				uint offset = view.Keys.GetAt(i);

				FlatHandle h = new FlatHandle(FileID, offset);

				int refCount = view.Values.GetAt(i);

				if (repeatRefCountTimes)
				{
					// With a count of 3 the handle is appended three times, which keeps every
					// reference in the list.
					while (refCount-- > 0)
						hList.Add(h);
				}
				else if (refCount > 0)
					hList.Add(h);
			}
		}

		/// <summary>
		/// True if a given index is in range for this array.
		/// </summary>
		/// <param name="index">Index into this array.</param>
		/// <returns>True if the index is valid. False otherwise.</returns>
		private bool verifyIndex(int index)
		{
			// An index outside the range 0 to Count-1 fails the debug check and returns false, so
			// the callers return Null or 0.
			return DebugUtil.Verify (0 <= index && index < myMap.Count, string.Format ("Index {0} out of range", index));
		}

		/// <summary>
		/// True if FileID matches in a given FlatHandle.
		/// </summary>
		/// <param name="h">FlatHandle.</param>
		/// <returns>True if FileID matches.</returns>
		private bool verifyFileID(FlatHandle h)
		{
			// Offsets are stored without their file, so a handle from another file could match an
			// offset that belongs to a different object.
			return DebugUtil.Verify(h.FileID == FileID, "Invalid file ID");
		}

		/// <summary>
		/// Collection of reference counts. Offsets are unique. Multiplle identical SharedPtrs to the same offset are the same.
		/// This means that the same offset can have multiple references and must add up before a GC_TerminateData command can be issued.
		/// </summary>
		private CoreMap<uint, int> myMap = new CoreMap<uint, int>();
	}
}
