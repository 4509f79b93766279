/*
 * Caches lookup tables keyed by a mapping ID and fetches mapping files from the session to fill
 * them. GetMappingFile sends a file request tagged with a fresh client-data value and records
 * which mapping ID that tag belongs to. OnFileDataReceived matches the returned tag, drops the
 * pending entry and hands the bytes to ProcessFileData. CreateMapping and ProcessFileData do
 * nothing here and are meant to be overridden. NotifyListeners reports changes together with the
 * mapping type given at construction. The status members return fixed values.
 */
namespace com.dallezo.jmafkit.marketcenter
{
	using System;
	using com.dallezo.jmaf.mapping;

	public class McMapping : CommunicationEventsAdapter, MappingProvider, com.dallezo.jmaf.StatusSource, IDisposable
	{
		private McSession mySession;
		/// <summary>
		/// Passed as the first argument of every OnMappingChanged call so listeners can tell which
		/// kind of mapping changed.
		/// </summary>
		private int myMappingType;

		protected internal System.Collections.Hashtable myMapping = new System.Collections.Hashtable();
		/// <summary>
		/// Maps the client-data tag of an outstanding file request to the mapping ID it was sent
		/// for; an entry lives from GetMappingFile until its response arrives.
		/// </summary>
		private System.Collections.Generic.Dictionary<Nullable<int>, Nullable<int>> myPendingFileRequests = new System.Collections.Generic.Dictionary<Nullable<int>, Nullable<int>>();
		private System.Collections.Generic.IList<MappingListener> myListeners = new System.Collections.Generic.List<MappingListener>();

		public McMapping(McSession session, int mappingType)
		{
			mySession = session;
			myMappingType = mappingType;
			// Registering here lets file responses reach OnFileDataReceived; Dispose removes the
			// registration.
			mySession.AddCommunicationEventsListener(this);
		}

		public virtual System.Collections.Hashtable GetMappingFor(int mappingID)
		{
			System.Collections.Hashtable mapping = (System.Collections.Hashtable)myMapping[mappingID];
			if (mapping == null)
			{
				// The table returned by CreateMapping is not stored in myMapping by this method,
				// so any caching is left to the override.
				mapping = CreateMapping(mappingID);
			}
			return mapping;
		}

		protected internal virtual System.Collections.Hashtable CreateMapping(int mappingID)
		{
			return null;
		}

		/// <summary>
		/// Falls back to defaultValue when there is no table, the key is null, or the stored value
		/// is null; a stored null therefore reads the same as a missing key.
		/// </summary>
		public virtual object GetMappingFor(int mappingID, object key, object defaultValue)
		{
			System.Collections.Hashtable mapping = GetMappingFor(mappingID);
			if (mapping != null && key != null)
			{
				object value = mapping[key];
				if (value != null)
				{
					return value;
				}
			}
			return defaultValue;
		}

		public virtual void AddMappingListener(MappingListener mappingListener)
		{
			if (!myListeners.Contains(mappingListener))
			{
				myListeners.Add(mappingListener);
			}
		}

		public virtual void RemoveMappingListener(MappingListener mappingListener)
		{
			myListeners.Remove(mappingListener);
		}

		// StatusSource implementation

		public virtual int Status
		{
			get
			{
				return 0;
			}
		}

		public virtual com.dallezo.jmaf.StatusDescription StatusDescription
		{
			get
			{
				return null;
			}
		}

		public virtual void AddStatusListener(com.dallezo.jmaf.StatusListener statusListener)
		{
		}

		public virtual void RemoveStatusListener(com.dallezo.jmaf.StatusListener statusListener)
		{
		}

		public virtual void Dispose()
		{
			mySession.RemoveCommunicationEventsListener(this);
			myListeners.Clear();
			myMapping.Clear();
		}

	//
	//	Protected
	//

		/// <summary>
		/// Request a mapping file from the server.
		/// </summary>
		protected internal virtual void GetMappingFile(int mappingID, string fileName)
		{
			if (fileName != null)
			{
				// Only one request per mapping ID can be outstanding. This check scans the
				// dictionary's values linearly.
				if (myPendingFileRequests.ContainsValue(new Nullable<int>(mappingID)))
				{
					return;
				}
				// When disconnected, nothing is sent and nothing is recorded, so the caller must
				// request again later.
				if (mySession.Connected)
				{
					int clientData = McSession.GetAndIncrementClientData();
					myPendingFileRequests[new Nullable<int>(clientData)] = new Nullable<int>(mappingID);
					mySession.SendFileRequest(clientData, fileName);
				}
			}
		}

		// CommunicationEventsAdapter implementation

		public override void OnFileDataReceived(int clientData, byte[] data)
		{
			// The session delivers every file response to all listeners; a tag that is not in the
			// table belongs to some other requester.
			if (!myPendingFileRequests.ContainsKey(new Nullable<int>(clientData)))
			{
				return;
			}
			int mappingID = myPendingFileRequests[new Nullable<int>(clientData)].GetValueOrDefault(-1);
			// The entry is removed before parsing, so a repeated response with the same tag is
			// ignored.
			myPendingFileRequests.Remove(new Nullable<int>(clientData));
			ProcessFileData(mappingID, data);
		}

		/// <summary>
		/// Parse the file data received in the response from the MC Server, and fill in mapping.
		/// </summary>
		protected internal virtual void ProcessFileData(int mappingID, byte[] data)
		{
		}

		protected internal virtual void NotifyListeners(int mappingID)
		{
			// Notification runs over a copy, so listeners can add or remove themselves during it.
			// A throwing listener is skipped and the rest are still called.
			foreach (MappingListener listener in new System.Collections.Generic.List<MappingListener>(myListeners))
			{
				try
				{
					listener.OnMappingChanged(myMappingType, mappingID);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
