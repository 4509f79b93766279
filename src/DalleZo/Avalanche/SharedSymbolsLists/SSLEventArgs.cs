using DalleZo.Avalanche.Utility;
using System;
using System.Linq;

namespace DalleZo.Avalanche.SharedSymbolsLists
{
	/// <summary>
	/// Derived from EventArgs, carries information about a shared symbols list's state.
	/// Specifically with regards to its listening on modification notifications from the server.
	/// </summary>
	public class SSLEventArgs : EventArgs
	{
		public SSLEventArgs(StatusCode status, StatusDescription description, string listId)
		{
			myStatus = status;
			myStatusDescription = description;
			myListId = listId;
		}

		public StatusCode StatusCode
		{
			get { return myStatus; }
		}

		public StatusDescription StatusDescription
		{
			get { return myStatusDescription; }
		}

		public string ListId
		{
			get { return myListId; }
		}

		/// <summary>
		/// Only the status is volatile, so a thread that reads it sees the latest write; the
		/// description and list id have no such guarantee.
		/// </summary>
		private volatile StatusCode myStatus;
		private StatusDescription myStatusDescription;
		private string myListId;
	}
}
