using System.Collections.Generic;

namespace CU.ShMem
{
	/// <summary>
	/// Set of NodeSvcListeners to fire.
	/// </summary>
	public class NodeSvcListenerSet : INodeSvcListenerSet
	{
		/// <summary>
		/// Incrementing ID, unique per process.
		/// </summary>
		private static uint ourNextListenerID = 0;
		/// <summary>
		/// Listener targets, by unique ID.
		/// </summary>
		private Dictionary<uint, INodeSvcListener> myListeners = new Dictionary<uint, INodeSvcListener>();

		#region INodeSvcListener

		public void Add(INodeSvcListener listener)
		{
			// Listeners are keyed by ID, so adding a listener whose ID is already present replaces
			// the earlier one instead of adding a second.
			myListeners[listener.ID] = listener;
		}

		public void Remove(INodeSvcListener listener)
		{
			myListeners.Remove(listener.ID);
		}

		public void Clear()
		{
			myListeners.Clear();
		}

		public void FireOnChanged(INodeSvc svc)
		{
			// A copy is enumerated, so a listener may add or remove listeners from inside a
			// callback without changing the collection being enumerated.
			foreach (var l in new List<INodeSvcListener>(myListeners.Values))
				l.OnChanged(svc);
		}

		public void FireOnInfo(INodeSvc svc)
		{
			foreach (var l in new List<INodeSvcListener>(myListeners.Values))
				l.OnInfo(svc);
		}

		public static uint GetNextListenerID()
		{
			// The increment is not atomic, and the first ID handed out is 1.
			return ++ourNextListenerID;
		}

		#endregion

	}
}
