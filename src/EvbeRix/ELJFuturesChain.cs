/*
 * Wraps a market-center futures chain for one root, taken from the session, and exposes its
 * contracts as ELJFuturesChainItem wrappers through IFuturesChain. The constructor registers this
 * object as both chain listener and status listener, and from then on the chain drives it.
 * OnFuturesChainChanged rebuilds the item list on status 0 and records an error on status 2, while
 * OnStatusChanged records only the status-2 error. Both paths raise StatusChanged so consumers can
 * re-read Count, the indexer and the flags. Dispose unhooks both listeners, tells the parent kit
 * the root is gone and disposes the chain.
 */
using com.dallezo.jmaf;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmafkit.marketcenter;
using System;
using System.Collections.Generic;
using Futures = com.dallezo.jmaf.futureschain;
using LanriLia;
using DalleZo.Avalanche;
using DalleZo.Utility;
using StatusSource = com.dallezo.jmaf.StatusSource;

namespace EvbeRix
{
    public class ELJFuturesChain : IFuturesChain, Futures.FuturesChainListener, StatusListener
    {
        #region data members...
        /// <summary>
        /// Owning kit, told the root from Dispose.
        /// </summary>
        private ELJKit myParent;
        private McSession mySession;
        private string myRoot;
        private Futures.FuturesChain myChain;
        /// <summary>
        /// Passed to GetContracts on every rebuild, so this filter holds for the chain's whole
        /// lifetime.
        /// </summary>
        private bool myLiveOnly;
        private bool myIsError;
        private bool myIsReady;
        private string myErrorMessage;
        /// <summary>
        /// Replaced with a new list on each status-0 change; it stays empty until the first one, so
        /// Count is 0 before IsReady.
        /// </summary>
        private List<ELJFuturesChainItem> myItems = new List<ELJFuturesChainItem>();
        #endregion
        #region construction...
        public ELJFuturesChain(ELJKit parent, McSession session, string root, bool liveOnly)
        {
            myParent = parent;
            mySession = session;
            myRoot = root;
            myLiveOnly = liveOnly;
            myChain = mySession.GetFuturesChainFor(root);
            // Both registrations are undone in Dispose before the chain itself is disposed.
            myChain.AddFuturesChainListener(this);
            myChain.AddStatusListener(this);
        }
        #endregion
        #region interface FuturesChain...
        public string Root
        {
            get { return myRoot; }
        }
        #endregion
        #region interface IFuturesChain...
        public int Count
        {
            get { return myItems.Count; }
        }
        public IFuturesChainItem this[int index]
        {
            get { return myItems[index]; }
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
        #endregion
        #region interface IDisposable...
        public void Dispose()
        {
            myChain.RemoveStatusListener(this);
            myChain.RemoveFuturesChainListener(this);
            myParent.FuturesChainDisposed(myRoot);
            myChain.Dispose();
        }
        #endregion
        #region interface FuturesChainListener...
        public void OnFuturesChainChanged()
        {
            // Any status other than 0 or 2 leaves items and flags unchanged, but StatusChanged is
            // still raised below.
            if (myChain.Status == 0)
            {
                List<FuturesChainItem> source = myChain.GetContracts(myLiveOnly);
                myItems = new List<ELJFuturesChainItem>();
                foreach (FuturesChainItem item in source)
                    myItems.Add(new ELJFuturesChainItem(item));
                myIsError = false;
                myErrorMessage = "";
                myIsReady = true;
            }
            else if (myChain.Status == 2)
            {
                myIsError = true;
                // The items from an earlier status-0 load stay in place, so Count can still report
                // contracts while IsError is true.
                myErrorMessage = myChain.StatusDescription.ToString();
                myIsReady = true;
            }
            if (StatusChanged != null)
                StatusChanged(this, null);
        }
        #endregion
        #region interface SourceStatusListener...
        public void OnConnectedToSource(StatusSource source, int sourceStatus)
        {
        }
        public void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
        {
        }
        public void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
        {
            // Reference comparison against this wrapper's own chain; status events from any other
            // source are ignored.
            if ((object)myChain != (object)source)
                return;
            // Only status 2 is handled here; status 0 is left to OnFuturesChainChanged, which also
            // rebuilds the items.
            if (myChain.Status == 2)
            {
                myIsError = true;
                myErrorMessage = myChain.StatusDescription.ToString();
                myIsReady = true;
                if (StatusChanged != null)
                    StatusChanged(this, null);
            }
        }
        #endregion
    }
}
