using System;
using System.Collections.Generic;
using CU.Core;
using CU.Logger;

namespace CU.ShMem
{
	/// <summary>
	/// Singleton to manage a collection of active NodeSvcLinks on both, client and server side.
	/// </summary>
	public class NodeSvcLinkManager : IEnumerable<NodeSvcLink>
	{
		/// <summary>
		/// Undoes all provider setup.
		/// </summary>
		public void OnDeinit()
		{
			// Deinitialization only detaches the provider. Links, listeners and clients stay
			// registered.
			ClearProvider();
		}

		/// <summary>
		/// Zero, or one provider can process links in this manager. This clears that provider.
		/// </summary>
		public void ClearProvider()
		{
			// Call OnRemoving on all links.
			if (myProvider != null)
			{
				// Each current link is reported to the outgoing provider before it is dropped, so
				// the provider can release its per-link state.
				foreach (var link in myByID.Values)
					myProvider.OnRemoving(link);
			}
			// Clear provider reference.
			myProvider = null;
		}
		/// <summary>
		/// Zero, or one provider can process links in this manager. This sets that provider.
		/// </summary>
		/// <param name="provider"></param>
		public void SetProvider(INodeProvider provider)
		{
			// If the provider doesn't change, then there is no need to call OnRemoving/OnAdded. Providers manage their state and must be able to manage repeated OnAdded calls without redundant side effects.
			if (provider == myProvider) return;

			// Call OnRemoving for existing links on old provider.
			ClearProvider();

			// Set new provider reference.
			myProvider = provider;

			// Call OnAdded for existing links on new provider.
			if (myProvider != null)
			{
				// The new provider hears about links that existed before it was set.
				foreach (var link in myByID.Values)
					myProvider.OnAdded(link);
			}
		}

		/// <summary>
		/// Returns all IDs of all links that msgSender created.
		/// </summary>
		/// <param name="msgSender">Reference to client</param>
		/// <returns></returns>
		private List<uint> getLinkIDListFor(IPtpSender msgSender)
		{
			var rv = new List<uint>();

			foreach (var link in myByID.Values)
				if (link.IsSender(msgSender))
					rv.Add(link.ID);

			return rv;
		}
		/// <summary>
		/// Starts tracking client on provider.
		/// </summary>
		/// <param name="msgSender"></param>
		public void OnClientConnected(IPtpSender msgSender)
		{
			// Server only.
			// Link provider tells that new client connected -> Add to tracking list.

			AddActiveClient(msgSender);
		}
		/// <summary>
		/// Tells the provider that msgSender is no longer active. Will destroy all links created by msgSender.
		/// </summary>
		/// <param name="msgSender"></param>
		public void OnClientDisconnected(IPtpSender msgSender)
		{
			//Server only.
			var linkIDs = getLinkIDListFor(msgSender);
			// Links are removed before the client is untracked. Add checks that the client is
			// active, so a disconnect that happens during cleanup cannot register new links.
			if (linkIDs.Count > 0)
				Remove(linkIDs);

			RemoveActiveClient(msgSender);
		}
		#region IEnumerator

		/// <summary>
		/// Number of links in this manager.
		/// </summary>
		public int Count { get { return myByID.Count; } }
		/// <summary>
		/// Finds a link for a given ID.
		/// </summary>
		/// <param name="id">ID of link.</param>
		/// <returns>Link of null, if it cannot be found.</returns>
		public NodeSvcLink Find(uint id)
		{
			NodeSvcLink rv;
			myByID.TryGetValue(id, out rv);
			return rv;
		}
		/// <summary>
		/// True if a given ID is currently in this manager.
		/// </summary>
		/// <param name="id">ID of link.</param>
		/// <returns>True if this link is active, false if it isn't.</returns>
		public bool Contains(uint id)
		{
			return myByID.ContainsKey(id);
		}
		/// <summary>
		/// True if a given link is currently in this manager.
		/// </summary>
		/// <param name="svc">Link. Searches by ID.</param>
		/// <returns>True if this link is active, false if it isn't.</returns>
		public bool Contains(NodeSvcLink svc)
		{
			return myByID.ContainsKey(svc.ID);
		}

		#endregion

		#region Client Side Only

		/// <summary>
		/// Client Side only. Creates and adds a link for a given request.
		/// </summary>
		/// <param name="msgSender">Client that sends the request. Must be an active client.</param>
		/// <param name="rqData">Handle of the request data.</param>
		/// <param name="svcID">ID of the requested service.</param>
		/// <returns>True if successful, false if it failed.</returns>
		public bool Add(IPtpSender msgSender, FlatHandle rqData, uint svcID)
		{
			// Links are accepted only from clients recorded through OnClientConnected.
			if (msgSender == null || !ContainsActiveClient(msgSender)) return false;

			NodeSvcLink link = new NodeSvcLink(msgSender, rqData, svcID);
			return Add(link);
		}

		#endregion

		/// <summary>
		/// Takes over an existing client side link.
		/// </summary>
		/// <param name="link">Link.</param>
		public bool Add(NodeSvcLink link)
		{
			if (!ContainsActiveClient(link.MsgSender)) return false;

			// Verify that ID isn't already in use.
			if (link.ID == 0 || myByID.ContainsKey(link.ID)) return false;
			
			myByID.Add(link.ID, link);

			// Notify provider.
			Log.Write(link.StrID + " Added");

			// The provider is activated before it is notified, so a provider created here also
			// receives OnAdded for this link.
			Node.Instance?.ActivateProviderIfNeeded();

			if (myProvider != null)
				myProvider.OnAdded(link);

			// Notify listeners.
			foreach (var l in myListeners)
				l.OnAdded(link);

			return true;
		}
		/// <summary>
		/// Removes a link from this manager.
		/// </summary>
		/// <param name="id">ID of link to remove.</param>
		/// <returns>True if successful, false if not. (Does not exist)</returns>
		public bool Remove(uint id)
		{
			NodeSvcLink link;
			// A missing ID returns false, and no provider or listener is notified.
			if (!myByID.TryGetValue(id, out link)) return false; // Fail silently. Not an error.

			Log.Write(link.StrID + " Removing");

			// Notify provider.
			if (myProvider != null)
				myProvider.OnRemoving(link);

			// Notify listeners.
			foreach (var l in myListeners)
				l.OnRemoving(link);

			// The call to Remove() will dispose the link. Do additional cleanup work here.
			link.Deinit();

			myByID.Remove(id);

			return true;
		}

		/// <summary>
		/// Removes a given link.
		/// </summary>
		/// <param name="link">Link to remove</param>
		/// <returns>True if ID was found. False if not.</returns>
		public bool Remove(NodeSvcLink link)
		{
			return Remove(link.ID);
		}

		/// <summary>
		/// Removes a sequence of links given their ID.
		/// </summary>
		/// <param name="idList">IDs of links.</param>
		/// <returns>True if any IDs were found. False if not.</returns>
		public bool Remove(IEnumerable<uint> idList)
		{
			int found = 0;
			foreach (var id in idList)
			{
				if (Remove(id))
					++found;
			}
			return found > 0;
		}

		/// <summary>
		/// Refreshes a link given its ID.
		/// </summary>
		/// <param name="id">ID of link to refresh.</param>
		/// <returns>True if link is found. False if not.</returns>
		public bool Refresh(uint id)
		{
			NodeSvcLink link = Find(id);
			if (link == null)
				return false;

			if (myProvider != null)
				myProvider.OnRefresh(link);

			// Notify listeners.
			foreach (var l in myListeners)
				l.OnRefresh(link);

			return true;
		}

		/// <summary>
		/// Refresh an XL Workbook.
		/// </summary>
		/// <param name="selection">The workbook to refresh.</param>
		/// <returns></returns>
		public bool RefreshXLWorkbook(string selection)
		{
			var block = CoreXLUtil.ParseBlock(selection);

			myTargets.OnRefreshWorkbook(block);

			return true;
		}

		/// <summary>
		/// Refresh an XL Worksheet.
		/// </summary>
		/// <param name="selection">The cell range to refresh.</param>
		/// <returns></returns>
		public bool RefreshXLWorksheet(string selection)
		{
			var block = CoreXLUtil.ParseBlock(selection);

			myTargets.OnRefreshWorksheet(block);

			return true;
		}
		/// <summary>
		/// Refreshes an ExcelSelection.
		/// </summary>
		/// <param name="selection">The worksheets and ranges to refresh.</param>
		/// <returns></returns>
		public bool RefreshXLSelection(string selection)
		{
			var block = CoreXLUtil.ParseMultiBlock(selection);

			myTargets.OnRefreshSelection(block);

			return true;
		}

		/// <summary>
		/// Adds a link listener.
		/// </summary>
		/// <param name="listener">Listener to add.</param>
		/// <returns>True if not already in the list.</returns>
		public bool AddListener(INodeSvcLinkManagerListener listener, bool notifyExisting)
		{
			// Because the listeners are kept in a set, adding the same one twice returns false and
			// sends no replay.
			bool rv = myListeners.Add(listener);
			if (rv && notifyExisting)
			{
				// With notifyExisting set, a new listener is told of every current link as though
				// each had just been added.
				foreach (var link in myByID.Values)
					listener.OnAdded(link);
			}
			return rv;
		}
		/// <summary>
		/// Removes a link listener.
		/// </summary>
		/// <param name="listener">Listener to remove.</param>
		/// <returns>True if found.</returns>
		public bool RemoveListener(INodeSvcLinkManagerListener listener)
		{
			return myListeners.Remove(listener);
		}

		#region Private Members

		/// <summary>
		/// Default constructor.
		/// </summary>
		private NodeSvcLinkManager()
		{
			
		}

		/// <summary>
		/// The one and only manager instance.
		/// </summary>
		[ThreadStatic]
		private static NodeSvcLinkManager ourInstance;
		/// <summary>
		/// One and only link provider.
		/// </summary>
		private INodeProvider myProvider;
		/// <summary>
		/// Refresh targets.
		/// </summary>
		private CoreXLRefreshTargetSet myTargets = new CoreXLRefreshTargetSet();

		/// <summary>
		/// All link objects, accessible by ID.
		/// </summary>
		private Dictionary<uint, NodeSvcLink> myByID = new Dictionary<uint, NodeSvcLink>();

		/// <summary>
		/// All listeners on link changes.
		/// </summary>
		private HashSet<INodeSvcLinkManagerListener> myListeners = new HashSet<INodeSvcLinkManagerListener>();

		/// <summary>
		/// Track connected clients.
		/// </summary>
		private Dictionary<IPtpSender, bool> myActiveClients = new Dictionary<IPtpSender, bool>();

		/// <summary>
		/// True if a given client is currently tracked as connected.
		/// </summary>
		/// <param name="client">Client.</param>
		/// <returns>True if the client is active.</returns>
		private bool ContainsActiveClient(IPtpSender client)
		{
			return myActiveClients.ContainsKey(client);
		}

		/// <summary>
		/// Starts tracking a given client as connected.
		/// </summary>
		/// <param name="client">Client.</param>
		/// <returns>True if added, false if already tracked.</returns>
		private bool AddActiveClient(IPtpSender client)
		{
			if (ContainsActiveClient(client)) return false;

			myActiveClients.Add(client, true);
			return true;
		}

		/// <summary>
		/// Stops tracking a given client.
		/// </summary>
		/// <param name="client">Client.</param>
		/// <returns>True if the client was tracked.</returns>
		private bool RemoveActiveClient(IPtpSender client)
		{
			return myActiveClients.Remove(client);
		}

		/// <summary>
		/// Algorithm to provide sequential IDs that are guaranteed to be unique at any given time.
		/// </summary>
		/// <returns>The next available ID that is guaranteed not to be in use.</returns>
		internal uint GetNextID()
		{
			// Until the counter first wraps, IDs are just sequential. For example, after
			// 4294967295 the increment yields 0, and from then on every ID is checked against the
			// links in use.
			var id = ++myNextID;

			if (id != 0 && !myIsNextSvcIDWrapped)
				return id;

			// Once set, this flag never clears, so every later call probes for a free ID.
			myIsNextSvcIDWrapped = true;
			while (myByID.ContainsKey(id))
			{
				// The probe skips 0 and then moves on to the next free value. For example, if 1
				// and 2 are in use, it returns 3.
				if (++id == 0) ++id;
			}
			myNextID = id;
			return id;
		}
		private uint myNextID = 0;
		private bool myIsNextSvcIDWrapped;

		/// <summary>
		/// IEnumerator interface that provides all links.
		/// </summary>
		/// <returns></returns>
		public IEnumerator<NodeSvcLink> GetEnumerator()
		{
			return myByID.Values.GetEnumerator();
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Adds a given target to this refresher.
		/// </summary>
		/// <param name="t"></param>
		public void AddXLRefreshTarget(ICoreXLRefreshTarget t)
		{
			myTargets.Add(t);
		}

		/// <summary>
		/// Removes a given target from this refresher.
		/// </summary>
		/// <param name="t"></param>
		public void RemoveXLRefreshTarget(ICoreXLRefreshTarget t)
		{
			myTargets.Remove(t);
		}

		/// <summary>
		/// Periodically called from node dispatch thread. Can be used for deadlock detection.
		/// </summary>
		internal void OnCommonNodeTimer()
		{
			var clients = myByID.Values;
			// Iterating the values directly means a link callback that adds or removes links
			// during the timer would invalidate the enumeration.
			foreach (var link in clients)
				link.OnCommonNodeTimer();

		}

		#endregion
		#region Singleton Code

		/// <summary>
		/// Returns an instance of the link manager if exists, or creates a new instance if missing.
		/// </summary>
		public static NodeSvcLinkManager Instance { get { return getInstance(); } }
		/// <summary>
		/// Returns an instance of the link manager if exists, or null if not.
		/// </summary>
		public static NodeSvcLinkManager WeakInstance { get { return ourInstance; } }

		/// <summary>
		/// Returns an instance of the link manager if exists, or creates a new instance if missing.
		/// </summary>
		private static NodeSvcLinkManager getInstance()
		{
			// This lazy creation has no lock, which is enough because each thread has its own
			// field.
			if (ourInstance == null)
				ourInstance = new NodeSvcLinkManager();
			return ourInstance;
		}

		#endregion

	} // NodeSvcLinkManager
}
