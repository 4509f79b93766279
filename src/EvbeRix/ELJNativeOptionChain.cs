using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf;
using com.dallezo.jmaf.options;
using com.dallezo.jmafkit.marketcenter;
using DalleZo.Avalanche;
using DalleZo.Utility;

namespace EvbeRix
{
	/// <summary>
	/// Option chain of one root and chain type, read from the session's chain. ELJKit caches it under Key and
	/// shares it: each user disposes it once, and the last Dispose releases the session's chain and raises
	/// Disposed.
	/// </summary>
	public class ELJNativeOptionChain : RefCountedImpl, IOptionChain, com.dallezo.jmaf.StatusListener
	{
		private const string MonthCodes = "FGHJKMNQUVXZ";

		private ELJKit myParent;
		private OptionChain myChain;
		private string myRoot;
		private bool myIsReady;
		private bool myIsError;
		private string myErrorMessage;
		private List<ELJOptionChainItem> myItems = new List<ELJOptionChainItem>();

		public ELJNativeOptionChain(ELJKit parent, McSession session, string root, EOptionChainType type)
		{
			myParent = parent;
			myRoot = root;
			Key = root + ":" + type.ToString();
			myChain = session.GetOptionChainFor(new RawSymbolName(root), (byte)type);
			// The chain tells its current status at once, so a chain already loaded fills the items here.
			myChain.AddStatusListener(this);
		}

		/// <summary>The kit's cache key: root and chain type.</summary>
		public string Key { get; private set; }

		public string Root
		{
			get { return myRoot; }
		}

		public int Count
		{
			get { return myItems.Count; }
		}

		public IOptionChainItem this[int index]
		{
			get { return myItems[index]; }
		}

		public IOptionChainItem this[string symbol]
		{
			get { return myItems.FirstOrDefault(item => string.Equals(item.Symbol, symbol, StringComparison.OrdinalIgnoreCase)); }
		}

		public IOptionChainItem[] Items
		{
			get { return myItems.ToArray<IOptionChainItem>(); }
		}

		public bool IsReady
		{
			get { return myIsReady; }
		}

		public bool IsError
		{
			get { return myIsError; }
		}

		public string ErrorMessage
		{
			get { return myErrorMessage; }
		}

		public event EventHandler StatusChanged;

		public void Dispose()
		{
			DecrementRefCount();
		}

		protected override void dispose()
		{
			myChain.RemoveStatusListener(this);
			myChain.Dispose();
		}

		public void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
		{
			OnChainStatus(sourceStatus);
		}

		public void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
		{
		}

		public void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
		{
			OnChainStatus(newStatus);
		}

		/// <summary>
		/// Status 0: the chain is loaded and the items are rebuilt from it; 2: error; 1: still downloading.
		/// </summary>
		private void OnChainStatus(int status)
		{
			if (status == 0)
			{
				var items = new List<ELJOptionChainItem>();
				foreach (Option option in myChain.RawChain)
				{
					DateTime exp = option.expiration;
					string my = exp == DateTime.MinValue ? "" : MonthCodes[exp.Month - 1].ToString() + (exp.Year % 10).ToString();
					items.Add(new ELJOptionChainItem(option.symbol, option.underlier, exp.Month, 0, exp.Year, my,
						option.strikePrice, option.type == Option.PUT, exp));
				}
				myItems = items;
				myIsError = false;
				myErrorMessage = "";
				myIsReady = true;
			}
			else if (status == 2)
			{
				myIsError = true;
				myErrorMessage = myChain.StatusDescription.ToString();
				myIsReady = true;
			}
			else
			{
				return;
			}
			StatusChanged?.Invoke(this, EventArgs.Empty);
		}
	}
}
