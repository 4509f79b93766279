using System;
using System.Collections.Generic;
using CU.Core;

namespace CU.ShMem
{
	/// <summary>
	/// A generic map from any key to any child service. Maintains stable order and thus allows an enumerator.
	/// </summary>
	/// <typeparam name="TKey">Type of key to use for equality checks.</typeparam>
	/// <typeparam name="TSvc">Type of child svc to store per key. Must derive from INodeSvc.</typeparam>
	public class NodeSvcMap<TKey, TSvc> : INodeSvcMap<TKey, TSvc>
		, IDisposable
		where TSvc : INodeSvc
	{
		/// <summary>
		/// Permanent list of unique keys that determines iteration order.
		/// </summary>
		private CoreStableOrder<TKey> myStableOrder;
		/// <summary>
		/// This initializer is replaced by each constructor, so the event subscription is made on
		/// the list that is actually kept.
		/// </summary>
		private NodeSvcList<TSvc> mySvcList = new NodeSvcList<TSvc>();

		/// <summary>
		/// Constructs this NodeSvcMap with an EqualityComparer from EqualityComparer/Default().
		/// </summary>
		public NodeSvcMap()
		{
			mySvcList = new NodeSvcList<TSvc>();
			myStableOrder = new CoreStableOrder<TKey>();

			mySvcList.CompositeStatusChanged += onCompositeStatusChanged;
		}
		/// <summary>
		/// Constructs this NodeSvcMap. The given EqualityComparer must provide equality and hash functions for keys of type TKey.
		/// </summary>
		/// <param name="comparer">EqualityComparer that defines equality and hash functions for keys of type TKey.</param>
		public NodeSvcMap(IEqualityComparer<TKey> comparer)
		{
			mySvcList = new NodeSvcList<TSvc>();
			myStableOrder = new CoreStableOrder<TKey>(comparer);

			mySvcList.CompositeStatusChanged += onCompositeStatusChanged;
		}

		#region IDispose

		public void Dispose()
		{
			// Unsubscribing first means the Clear that follows raises nothing to this map's
			// listeners.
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
		public bool Contains(TKey key)
		{
			return myStableOrder.Contains(key);
		}

		/// <summary>
		/// Returns a zero based index for a given key.
		/// </summary>
		/// <param name="key"></param>
		/// <returns>Non negative index if key exists in this map. Negative if not.</returns>
		public int IndexOf(TKey key)
		{
			return myStableOrder.IndexOf(key);
		}

		/// <summary>
		/// Adds a key and child service to this map.
		/// </summary>
		/// <param name="key">Unique key.</param>
		/// <param name="svc">New child service.</param>
		/// <returns>True, if child service has been added, false if key already exists.</returns>
		public bool Add(TKey key, TSvc svc)
		{
			if (Contains(key))
			{
				DebugUtil.Failed("Key already exists");
				return false;
			}
			// Service index and key index must stay equal. Appending to both here and removing
			// from both in Remove keeps the two in step.
			mySvcList.Add(svc);
			myStableOrder.Append(key);
			return true;
		}

		/// <summary>
		/// Removes a given key and child service from this map.
		/// </summary>
		/// <param name="key">Target key.</param>
		/// <returns>True if removed, or false if key does not exist.</returns>
		public bool Remove(TKey key)
		{
			int index = IndexOf(key);
			if (index < 0) return false;

			// The index is taken before either collection changes and applies to both, because
			// they share positions.
			mySvcList.RemoveAt(index);
			myStableOrder.Remove(key);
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
		public TSvc GetSvc(TKey key)
		{
			int index = myStableOrder.IndexOf(key);
			// A missing key returns default(TSvc), which is null for reference types.
			if (index < 0) return default;

			return GetAt(index);

		}
		/// <summary>
		/// The composite status of all child services.
		/// </summary>
		public TSvcStatus Status { get { return mySvcList.Status; } }
		/// <summary>
		/// The composite status of all child services.
		/// </summary>
		public TSvcStatusList StatusList { get { return mySvcList.StatusList; } }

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
	};
}
