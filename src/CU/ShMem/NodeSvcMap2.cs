using System;
using System.Collections.Generic;
using CU.Core;
using CU.Logger;

namespace CU.ShMem
{
	/// <summary>
	/// A generic map from one or two keys to any child service. Maintains stable order and allows an enumerator.
	/// </summary>
	/// <typeparam name="TKey1">Type of key1 to use for equality checks.</typeparam>
	/// <typeparam name="TKey2">Type of key2 to use for equality checks.</typeparam>
	/// <typeparam name="TSvc">Type of child svc to store per key. Must derive from INodeSvc.</typeparam>
	public class NodeSvcMap2<TKey1, TKey2, TSvc> : INodeSvcMap2<TKey1, TKey2, TSvc>
		, IDisposable
		where TSvc : INodeSvc
	{
		/// <summary>
		/// Constructs a NodeSvcMap2 object.
		/// </summary>
		/// <param name="keyComparer1">Optional key comparer for TKey1. Defaults to EqualityComparer&lt;TKey&gt;.Default().</param>
		/// <param name="keyComparer2">Optional key comparer for TKey2. Defaults to EqualityComparer&lt;TKey&gt;.Default().</param>
		public NodeSvcMap2(IEqualityComparer<TKey1> keyComparer1 = null, IEqualityComparer<TKey2> keyComparer2 = null)
		{
			mySvcList = new NodeSvcList<TSvc>();
			// A null comparer falls back to the default comparer only if CoreStableOrder treats
			// null that way; this constructor passes both through unchanged.
			myStableOrder = new CoreStableOrder<TKey1, TKey2>(keyComparer1, keyComparer2);

			mySvcList.CompositeStatusChanged += onCompositeStatusChanged;
		}

		#region IDispose

		public void Dispose()
		{
			// Unsubscribing first keeps the Clear that follows from reaching this map's listeners.
			mySvcList.CompositeStatusChanged -= onCompositeStatusChanged;

			Clear();
		}

		#endregion
		#region Map Operations

		/// <summary>
		/// True if a given key exists in this map.
		/// </summary>
		/// <param name="key"></param>
		/// <returns>True, if key exists. False, if it doesn't.</returns>
		public bool Contains(TKey1 key1, TKey2 key2)
		{
			return myStableOrder.Contains(key1, key2);
		}
		/// <summary>
		/// Returns a zero based index for a given key.
		/// </summary>
		/// <param name="key"></param>
		/// <returns>Non negative index if key exists in this map. Negative if not.</returns>
		public int IndexOf(TKey1 key1, TKey2 key2)
		{
			return myStableOrder.IndexOf(key1, key2);
		}
		/// <summary>
		/// Adds a key and child service to this map.
		/// </summary>
		/// <param name="key">Unique key.</param>
		/// <param name="svc">New child service.</param>
		/// <returns>True, if child service has been added, false if key already exists.</returns>
		public bool Add(TKey1 key1, TKey2 key2, TSvc svc)
		{
			if (Contains(key1, key2))
			{
				DebugUtil.Failed("Key already exists");
				return false;
			}
			// The service and the key pair are appended together, so the position of a key pair is
			// the index of its service.
			mySvcList.Add(svc);
			myStableOrder.Append(key1, key2);
			return true;
		}

		/// <summary>
		/// Removes a given key and child service from this map.
		/// </summary>
		/// <param name="key">Target key.</param>
		/// <returns>True if removed, or false if key does not exist.</returns>
		public bool Remove(TKey1 key1, TKey2 key2)
		{
			int index = IndexOf(key1, key2);
			if (index < 0) return false;

			// The service is removed at the shared index before the key pair goes, so the index is
			// still valid in both collections.
			mySvcList.RemoveAt(index);
			myStableOrder.Remove(key1, key2);
			return true;
		}

		/// <summary>
		/// Removes all keys and child services.
		/// </summary>
		public void Clear()
		{
			mySvcList.Clear();
			myStableOrder.Clear();
		}
		#endregion
		#region INodeSvcList

		/// <summary>
		/// The number of child services/keys in this map.
		/// </summary>
		public int Count { get { return mySvcList.Count; } }

		/// <summary>
		/// Returns a child service at a given zero based index.
		/// </summary>
		/// <param name="index"></param>
		/// <returns>The child service at a given zero based index. Invalid input results in undefined behavior.</returns>
		public TSvc GetAt(int index)
		{
			return mySvcList.GetAt(index);
		}
		/// <summary>
		/// Returns a child service for a given key.
		/// </summary>
		/// <param name="key"></param>
		/// <returns>Child service for a given key. Null if key doesn't exist.</returns>
		public TSvc GetSvc(TKey1 key1, TKey2 key2)
		{
			int index = myStableOrder.IndexOf(key1, key2);
			// If the key pair is absent, the result is default(TSvc).
			if (index < 0) return default;

			return GetAt(index);
		}

		/// <summary>
		/// The composite status of all child services.
		/// </summary>
		public TSvcStatusList StatusList { get { return mySvcList.StatusList; } }
		/// <summary>
		/// The composite status of all child services.
		/// </summary>
		public TSvcStatus Status { get { return mySvcList.Status; } }

		/// <summary>
		/// Blocks until the composite status has left Pending state, or a time out occurs.
		/// </summary>
		/// <param name="toutMs">Time out in milliseconds.</param>
		/// <returns>True if composite status has left Pending state, false on time out.</returns>
		public bool WaitForResult(int toutMs)
		{
			return mySvcList.WaitForResult(toutMs);
		}

		#endregion

		/// <summary>
		/// Indicates that the composite status of this list has changed. Use the Status and/or StatusList to further query status.
		/// </summary>
		public event System.Action CompositeStatusChanged;
		/// <summary>
		/// Passes on changes from mySvcList to our own listeners.
		/// </summary>
		private void onCompositeStatusChanged()
		{
			var compositeStatusChanged = CompositeStatusChanged;
			if (compositeStatusChanged != null) compositeStatusChanged();
		}

		/// <summary>
		/// Permanent list of unique keys that determines iteration order and index.
		/// </summary>
		private CoreStableOrder<TKey1,TKey2> myStableOrder;
		private NodeSvcList<TSvc> mySvcList = new NodeSvcList<TSvc>();
	}
}
