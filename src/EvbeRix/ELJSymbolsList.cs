/*
 * Wraps a symbol-list provider taken from the session and exposes its symbols, readiness and error
 * text, raising StatusChanged when the provider reports a result. When the provider status is not
 * 1, the constructor posts a status callback through the message queue; otherwise it registers as
 * a status listener. OnStatusChanged then records the outcome.
 */
using System;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmaf;
using DalleZo.Avalanche;
using DalleZo.Utility;
using StatusSource = com.dallezo.jmaf.StatusSource;
 

namespace EvbeRix
{
    public class ELJSymbolsList : ISymbolsList, StatusListener
	{
		private ELJKit myParent;
		private McSession mySession;
		private string myRoot;
		private SymbolListProvider myProvider;
		private bool myIsError;
		private bool myIsReady;
		private string myErrorMessage;
		private string[] myItems;
		 
		public ELJSymbolsList(ELJKit parent, McSession session, string root, ESymbolsListType listType)
		{
			myParent = parent;
			mySession = session;
			myRoot = root;
			// Items starts as a one-element array holding the root, so callers see the root before
			// any symbols arrive.
			myItems = new string[]{ myRoot };
			myProvider = mySession.GetSymbolListsProvider(root, (int)listType);
			if(myProvider.Status != 1)
			{
				// Passes the current status as both old and new, so OnStatusChanged runs later
				// from the queue.
				MessageQueuePoster.Post( new Action<StatusSource, int, int>(OnStatusChanged), myProvider, myProvider.Status, myProvider.Status );
			}
			else
				myProvider.AddStatusListener(this);
		}
		 
		public string Root
		{
			get{return myRoot;}
		}

		public string[] Items
		{
			get{return myItems;}
		}

		public bool IsReady
		{
			get{return myIsReady;}
		}

		public bool IsError
		{
			get{return myIsError;}
		}
		
		public string ErrorMessage
		{
			get{return myErrorMessage;}
		}

		public event EventHandler StatusChanged;
		 
		public void Dispose()
		{
			myProvider.RemoveStatusListener(this);
			myProvider.Dispose();
		}

		public void OnConnectedToSource(StatusSource source, int sourceStatus)
		{
		}

		public void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
		{
		}

		public void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
		{
			// Notifications from any other source are ignored.
			if(myProvider != source)
				return;
			// Status 2 means error: IsReady is also set to true, and Items keeps its previous
			// value.
			if(myProvider.Status == 2)
			{
				myIsError = true;
				myErrorMessage = myProvider.StatusDescription.ToString();
				myIsReady = true;
				if(StatusChanged != null)
					StatusChanged(this, null);
			}
			else if(myProvider.Status == 0)
			{
				// Status 0 replaces Items with the provider's symbols; other statuses change
				// nothing.
				myIsReady = true;
				myItems = myProvider.Symbols;
				if(StatusChanged != null)
					StatusChanged(this, null);
			}

		}
	}
}
