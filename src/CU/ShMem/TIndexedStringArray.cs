/*
 * Keeps a set of unique strings in caller-chosen order while allowing lookup by value through a
 * sorted copy. Three flat arrays sit under one flat parent: the values in position order, a sorted
 * copy, and an index array parallel to the sorted copy. Each entry of that index array holds the
 * value's position in the first array. The proxy class edits these arrays. The view struct reads
 * the same layout from a handle or pointer by child positions 0, 1 and 2, so the AppendList order
 * in the constructor must match those positions. Appends update the sorted copy incrementally;
 * inserts and removals rebuild it.
 */
using System;

namespace CU.ShMem {

public class TIndexedStringArray : TFlatObjectProxyT<TIndexedStringArrayView> {

	private TStringArray myValues;
	private TSortedStringArray mySortedValues;
	private TFlatArray<int> myExternalIndices;
	private TFlatParent myResult;

	public TIndexedStringArray(UInt16 userID = 0) : base(null, false) {
		myValues = new TStringArray();
		mySortedValues = new TSortedStringArray();
		myExternalIndices = new TFlatArray<int>();
		myResult = new TFlatParent(userID, true);
		myResult.AppendList(new IFlatObject[] { myValues, mySortedValues, myExternalIndices });
		SetInner(myResult, true);
	}


	public bool Append(string value) {
		// Duplicates are refused, which keeps each value at exactly one sorted position.
		if (Contains(value)) { return false; }
		// The new value's position is the count before appending. Example: values ["b"] with
		// indices [0]; appending "a" gives position 1 and sorted position 0, so indices become [1,
		// 0] and IndexOf("a") returns 1.
		var internalIndex = (int)myValues.Count;
		myValues.Append(value);
		var sortedIndex = mySortedValues.Replace(value);
		myExternalIndices.Insert((UInt32)sortedIndex, internalIndex);
		return true;
	}
	public bool Append(TStringView value) {
		if (Contains(value)) { return false; }
		var internalIndex = (int)myValues.Count;
		myValues.Append(value);
		var sortedIndex = mySortedValues.Add(value);
		myExternalIndices.Insert((UInt32)sortedIndex, internalIndex);
		return true;
	}

	public bool Insert(UInt32 index, string value) {
		if (index > myValues.Count) { return false; }
		// Inserting at the end is an append, which updates the index without a full rebuild.
		if (index == myValues.Count) { return Append(value); }
		if (Contains(value)) { return false; }
		myValues.Insert(index, value);
		// A middle insert shifts the positions of all later values, so the stored positions are
		// rebuilt from scratch.
		Reindex();
		return true;
	}
	public bool Insert(UInt32 index, TStringView value) {
		if (index > myValues.Count) { return false; }
		if (index == myValues.Count) { return Append(value); }
		if (Contains(value)) { return false; }
		myValues.Insert(index, value);
		Reindex();
		return true;
	}

	public bool RemoveAt(int index) {
		// A negative index, such as the -1 that Remove passes for a missing name, becomes
		// UInt32.MaxValue under the cast before myValues.RemoveAt sees it.
		if (!myValues.RemoveAt((UInt32)index)) { return false; }
		Reindex();
		return true;
	}
	public bool Remove(string name) { return RemoveAt(IndexOf(name)); }
	public bool Remove(TStringView name) { return RemoveAt(IndexOf(name)); }
	public void RemoveAll() {
		myValues.RemoveAll();
		Reindex();
	}

	public UInt32 Count { get { return myValues.Count; } }
	public bool Contains(string value) { return mySortedValues.Contains(value); }
	public bool Contains(TStringView value) { return mySortedValues.Contains(value); }
	public int IndexOf(string value) {
		var sortedIndex = mySortedValues.IndexOf(value);
		if (sortedIndex < 0) { return -1; }
		// The sorted position is translated into the caller-visible position through the parallel
		// index array.
		return myExternalIndices[(UInt32)sortedIndex];
	}
	public int IndexOf(TStringView value) {
		var sortedIndex = mySortedValues.IndexOf(value);
		if (sortedIndex < 0) { return -1; }
		return myExternalIndices[(UInt32)sortedIndex];
	}
	public TStringView GetStringViewAt(UInt32 index) { return myValues.GetView().GetStringViewAt(index); }
	public string GetStringAt(UInt32 index) { return myValues.GetView().GetStringAt(index); }

	/// <summary>
	/// Clears both lookup arrays and re-adds every value in position order, inserting each position
	/// at the sorted slot that Add returns. It stops with false at the first failure, leaving the
	/// lookup arrays only partly rebuilt.
	/// </summary>
	private bool Reindex() {
		mySortedValues.RemoveAll();
		myExternalIndices.RemoveAll();
		for (UInt32 I = 0, E = myValues.Count; I != E; ++I) {
			var sortedIndex = mySortedValues.Add(myValues.GetHandleAt(I));
			if (sortedIndex < 0) { return false; }
			if (!myExternalIndices.Insert((UInt32)sortedIndex, (int)I)) { return false; }
		}
		return true;
	}

}

public struct TIndexedStringArrayView {

	private TVarArrayView myResultView;

	public TIndexedStringArrayView(FlatHandle h) { myResultView = new TVarArrayView(h); }
	public TIndexedStringArrayView(FlatPtr ptr) { myResultView = new TVarArrayView(ptr); }

	private TStringArrayView Values { get { return new TStringArrayView(myResultView.GetHandleAt(0u)); } }
	private TSortedStringArrayView SortedValues { get { return new TSortedStringArrayView(myResultView.GetHandleAt(1u)); } }
	private TScalarArrayView<int> ExternalIndices { get { return new TScalarArrayView<int>(myResultView.GetHandleAt(2u)); } }

	public UInt32 Count { get { return Values.Count; } }
	public bool Contains(string value) { return SortedValues.Contains(value); }
	public bool Contains(TStringView value) { return SortedValues.Contains(value); }
	public int IndexOf(string value) {
		var sortedIndex = SortedValues.IndexOf(value);
		if (sortedIndex < 0) { return -1; }
		return ExternalIndices.GetAt((UInt32)sortedIndex);
	}
	public int IndexOf(TStringView value) {
		var sortedIndex = SortedValues.IndexOf(value);
		if (sortedIndex < 0) { return -1; }
		return ExternalIndices.GetAt((UInt32)sortedIndex);
	}
	public TStringView GetStringViewAt(UInt32 index) { return Values.GetStringViewAt(index); }
	public string GetStringAt(UInt32 index) { return Values.GetStringAt(index); }

}

} // namespace
