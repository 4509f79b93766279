using System;
using System.Collections.Generic;
using CU.Logger;

namespace CU.ShMem
{
	/// <summary>
	/// Represents a list of child services.
	/// </summary>
	/// <typeparam name="TSvc">Type of child service.</typeparam>
	public class NodeSvcList<TSvc> : INodeSvcList<TSvc>, IDisposable, INodeSvcParent where TSvc : INodeSvc
	{
		#region IDispose

		public void Dispose()
		{
			Clear();
		}

		#endregion
		#region INodeSvcList

		public void Add(TSvc svc)
		{
			// The new index equals the list length before the add, which keeps ParentIndex equal
			// to the position in the list and the status key.
			int index = mySvcList.Count;

			svc.Parent = this;
			svc.ParentIndex = index;

			mySvcList.Add(svc);
			myStatusList.Add(index, svc.Status);
		}

		public bool RemoveAt(int index)
		{
			var svc = GetAt(index);
			if (svc == null) return false;

			// Kill svc
			reindexGT(index);
			// Later children are reindexed before the removal, while their old positions are still
			// valid.
			mySvcList.RemoveAt(index);
			// The child is disposed only after it has left the list, so any callback from it finds
			// the list already updated.
			svc.Dispose();

			// Recompute composite status.
			rebuildStatus();
			return true;
		}

		public void Clear()
		{
			// Children are disposed while still listed; Clear fires no CompositeStatusChanged.
			foreach (var svc in mySvcList)
				if (svc != null)
					svc.Dispose();

			mySvcList.Clear();
			myStatusList.Clear();
		}

		/// <summary>
		/// Number of child services in this list.
		/// </summary>
		public int Count { get { return mySvcList.Count; } }

		/// <summary>
		/// Maps an index to a child service. Error if index is out of range.
		/// </summary>
		/// <param name="index">Zero based index into this list.</param>
		/// <returns>Child service at a given index.</returns>
		public TSvc GetAt(int index)
		{
			return mySvcList[index];
		}

		#endregion
		#region INodeSvcParent

		/// <summary>
		/// Called from child service, whenever it changes.
		/// </summary>
		/// <param name="svc"></param>
		void INodeSvcParent.OnChanged(INodeSvc svc)
		{
			// Recompute status.
			// Fire event if changed.
			var oldCompositeStatus = myStatusList.CompositeStatus;
			// ParentIndex must be current for this update to reach the right entry, which is why
			// the child indexes are kept in step.
			myStatusList.Update(svc.ParentIndex, svc.Status);

			// The event fires only when the combined status changes, not on every change to a
			// child.
			if (oldCompositeStatus != myStatusList.CompositeStatus)
			{
				var compositeStatusChanged = CompositeStatusChanged;
				if (compositeStatusChanged != null) compositeStatusChanged();
			}
		}

		void INodeSvcParent.OnInfo(INodeSvc svc)
		{
			// Doesn't matter, we don't hold any data.
		}

		#endregion
		#region Public Members

		/// <summary>
		/// Indicates that the composite status of this list has changed. Use the Status and/or StatusList to further query status.
		/// </summary>
		public event System.Action CompositeStatusChanged;

		/// <summary>
		/// Composite status as a StatusList.
		/// </summary>
		public TSvcStatusList StatusList { get { return myStatusList; } }
		/// <summary>
		/// Composite status.
		/// </summary>
		public TSvcStatus Status { get { return myStatusList.CompositeStatus; } }

		/// <summary>
		/// Blocks until all child services have reached Ready state, or a time out has occurred.
		/// </summary>
		/// <param name="toutMs">Time out in milliseconds.</param>
		/// <returns>True if all child services have reached Ready state, false on time out.</returns>
		public bool WaitForResult(int toutMs)
		{
			// Proxies account for interface type difference and allow Ready and Failed events from polling links.
			var proxies = new INodeSvc[mySvcList.Count];
			for (int i = 0; i < mySvcList.Count; ++i)
				proxies[i] = new NodeSvcProxy(mySvcList[i], null, null);

			// This call might also fire events from proxies.
			bool rv = NodeSvcUtil.WaitForAll(toutMs, proxies);

			foreach (var p in proxies)
				((IDisposable)p)?.Dispose();

			return rv;
		}

		#endregion
		#region Private Members

		/// <summary>
		/// Some base services might have changed their status. Rebuild our list and status.
		/// </summary>
		private void rebuildStatus()
		{
			myStatusList.Clear();
			for (int i = 0; i < mySvcList.Count; ++i)
				myStatusList.Add(i, mySvcList[i].Status);
		}
		/// <summary>
		/// Re-indexes child services that follow a service that is about to be removed. 
		/// </summary>
		/// <param name="index">Index of service that is about to be removed from the collection.</param>
		private void reindexGT(int index)
		{
			for (int i = index + 1; i < mySvcList.Count; ++i)
			{
				var svc = mySvcList[i];
				svc.ParentIndex = i - 1;
			}
		}

		/// <summary>
		/// List of child services to track status.
		/// </summary>
		private List<TSvc> mySvcList = new List<TSvc>();
		private TSvcStatusList myStatusList = new TSvcStatusList();

		#endregion
	}
}
