/*
 * Keeps a set of links that copy one source array into several destination collections: plain core
 * arrays, sorted core arrays and lists. Each edit call on the set is forwarded to every link,
 * which applies it to its own destination. These calls are begin and end of a batch, clear, set,
 * insert, replace, remove and swap. Destinations are matched by reference, and each can be linked
 * once, even through a different AddLink overload.
 */
using System;
using System.Collections.Generic;

namespace CU.Core
{
	public class CoreArrayLinkSetT<T> : ICoreArrayLinkT<T>, ICoreWriter, ICoreArrayLinkSetT<T>
	{
		public bool AddLink(ICoreArrayT<T> dstArray, ICoreArrayViewT<T> srcArray)
		{
			if (containsLink(dstArray))
				return false;

			// The new link is filled with the whole source through Set before it joins the set, so
			// the destination starts as a copy of srcArray.
			var link = new CoreArrayLinkToCoreArray<T>(dstArray);
			link.Set(srcArray);
			return mySet.Add(link);
		}

		public bool RemoveLink(ICoreArrayT<T> dstArray)
		{
			// findLink returns null when the destination is not linked, and HashSet.Remove of null
			// then returns false.
			var link = findLink(dstArray);
			return mySet.Remove(link);
		}

		public bool AddLink(IList<T> dstList, ICoreArrayViewT<T> srcArray)
		{
			if (containsLink(dstList))
				return false;

			var link = new CoreArrayLinkToList<T>(dstList);
			link.Set(srcArray);
			return mySet.Add(link);
		}

		public bool RemoveLink(IList<T> dstList)
		{
			var link = findLink(dstList);
			return mySet.Remove(link);
		}

		public bool AddLink(ICoreSortedArrayT<T> dstArray, ICoreArrayViewT<T> srcArray, Func<T, bool> dAccept = null)
		{
			if (containsLink(dstArray))
				return false;

			var link = new CoreArrayLinkToCoreSortedArray<T>(dstArray, dAccept);
			link.Set(srcArray);
			return mySet.Add(link);
		}

		public bool RemoveLink(ICoreSortedArrayT<T> dstArray)
		{
			var link = findLink(dstArray);
			return mySet.Remove(link);
		}

		public void BeginWrite()
		{
			foreach (var link in mySet)
				link.BeginWrite();
		}

		public void EndWrite()
		{
			foreach (var link in mySet)
				link.EndWrite();
		}

		public void Clear()
		{
			foreach (var link in mySet)
				link.Clear();
		}

		public void Set(ICoreArrayViewT<T> values)
		{
			foreach (var link in mySet)
				link.Set(values);
		}

		public void InsertAt(int index, T value)
		{
			foreach (var link in mySet)
				link.InsertAt(index, value);
		}

		public void SetAt(int index, T prevValue, T value)
		{
			foreach (var link in mySet)
				link.SetAt(index, prevValue, value);
		}

		public void RemoveAt(int index, T prevValue)
		{
			foreach (var link in mySet)
				link.RemoveAt(index, prevValue);
		}

		public void Swap(int i, int j, T iValue, T jValue)
		{
			foreach (var link in mySet)
				link.Swap(i, j, iValue, jValue);
		}

		private bool containsLink(ICoreArrayT<T> dstArray)
		{
			return findLink(dstArray) != null;
		}

		private bool containsLink(IList<T> dstList)
		{
			return findLink(dstList) != null;
		}

		private bool containsLink(ICoreSortedArrayT<T> dstArray)
		{
			return findLink(dstArray) != null;
		}

		/// <summary>
		/// Compares with == on object, so matching is by reference, not by Equals. The search is
		/// linear in the number of links.
		/// </summary>
		private ICoreArrayLinkedCollectionT<T> findLink(object collection)
		{
			foreach (var link in mySet)
				if (link.ObjCollection == collection)
					return link;
			return null;
		}

		private HashSet<ICoreArrayLinkedCollectionT<T>> mySet = new HashSet<ICoreArrayLinkedCollectionT<T>>();
	}
}
