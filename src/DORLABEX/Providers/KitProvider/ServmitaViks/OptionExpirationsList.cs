/*
 * Builds a list of option expirations for a root symbol from an option chain supplied by the kit's
 * option-chain facet. The constructor picks an equity or futures chain from the list type and
 * subscribes to the chain's StatusChanged. If the chain is already ready, it also posts the
 * handler to the message queue. OnInfoChainStatusChanged turns the chain's items into sorted,
 * de-duplicated entries in Items, sets IsReady or IsError, and raises StatusChanged. For a
 * whitespace list type, a failed or empty futures chain is replaced by an equity chain through
 * RetryStockChain, and Dispose releases whichever chain is current.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    internal class OptionExpirationsList : ISymbolsList
    {
        private IOptionChainFacet myOCFct;
        private string myRoot;
        private string myListType;
        private EOptionChainType myChainType;
        private IOptionChain myChain;
        private string[] myItems = new string[] { };
        private bool myIsReady = false;
        private bool myIsError = false;
        private string myErrorMessage = "";


        public OptionExpirationsList(DalleZo.Avalanche.KitSupport.Kit kit, string root, char listType)
        {
            // Walks down proxy wrappers until it reaches a kit exposing IOptionChainFacet or a kit
            // that is not a proxy; myOCFct stays null if no facet is found.
            while (kit is ProxyKit && !(kit is IOptionChainFacet))
            {
                kit = (kit as ProxyKit).BaseKit;
            }
            myOCFct = kit as IOptionChainFacet;
            myRoot = root;
            // A whitespace char trims to an empty string, and only that case allows the later
            // retry from a futures chain to an equity chain.
            myListType = listType.ToString().ToUpperInvariant().Trim();
            bool isEquity = myListType.StartsWith("E") || myListType.StartsWith("S");
            myChainType = isEquity ? EOptionChainType.EOCEquity : EOptionChainType.EOCFutures;
            string rootNameForChain = myRoot;
            // For futures, a root containing '!' after its first character is reduced to the
            // segmenter's Root before the chain lookup.
            if(!isEquity && rootNameForChain.IndexOf('!') > 0)
            {
                ESignalSymbolNameSegmenter nameSegmenter = new ESignalSymbolNameSegmenter(rootNameForChain, false);
                rootNameForChain = nameSegmenter.Root;
            }
            // The error is set without raising StatusChanged, so callers must check IsError after
            // construction.
            if (myOCFct == null)
            {
                myIsError = true;
                myErrorMessage = "Option chains are not available for this kit.";
                return;
            }
            myChain = myOCFct.GetOptionChainFor(rootNameForChain, myChainType);
            myChain.StatusChanged += OnInfoChainStatusChanged;
            // A chain that is already ready may not raise StatusChanged again, so the handler is
            // queued to run once anyway.
            if(myChain.IsReady)
            {
                MessageQueuePoster.Post(new EventHandler(OnInfoChainStatusChanged),myChain,null);
            }
        }

        public event EventHandler StatusChanged;
        public string Root { get { return myRoot; } }
        public string[] Items { get { return myItems; } }
        public bool IsReady { get { return myIsReady; } }
        public bool IsError { get { return myIsError; } }
        public string ErrorMessage { get { return myErrorMessage; } }

        #region Implementation

        /// <summary>
        /// Unsubscribes and disposes the current chain, then requests an equity chain for the
        /// unmodified myRoot. Setting myChainType to equity stops the retry conditions from firing
        /// a second time.
        /// </summary>
        private void RetryStockChain()
        {
            if(myChain != null)
            {
                myChain.StatusChanged -= OnInfoChainStatusChanged;
                myChain.Dispose();
            }
            myChainType = EOptionChainType.EOCEquity;
            myChain = myOCFct.GetOptionChainFor(myRoot, myChainType);
            myChain.StatusChanged += OnInfoChainStatusChanged;
            if (myChain.IsReady)
            {
                MessageQueuePoster.Post(new EventHandler(OnInfoChainStatusChanged), myChain, null);
            }
        }
        private void OnInfoChainStatusChanged(object sender, EventArgs e)
        {
            if (myChain == null)
            {
                return;
            }
            if (myChain.IsError)
            {
                if (myListType.Length == 0 && myChainType == EOptionChainType.EOCFutures)
                {
                    MessageQueuePoster.Post(new Action(RetryStockChain));
                    return;
                }
                myIsError = true;
                myErrorMessage = myChain.ErrorMessage;
                StatusChanged?.Invoke(this, null);
                return;
            }
            if (!myChain.IsReady)
            {
                return;
            }
            // An empty futures chain is retried as equity only for the empty list type; otherwise
            // an empty chain still counts as ready, with no items.
            if (myChain.Count == 0 && myListType.Length == 0 && myChainType == EOptionChainType.EOCFutures)
            {
                MessageQueuePoster.Post(new Action(RetryStockChain));
                return;
            }
            if (myChain.Count == 0)
            {
                myIsReady = true;
                StatusChanged?.Invoke(this, null);
                return;
            }
            // Each key is "yyMMdd,MY", so items sharing both expiry and MY collapse into one
            // entry. Because yyMMdd has fixed width, sorting the strings orders them by expiry
            // date first.
            HashSet<string> hashOfDatesMonthsOut = new HashSet<string>();
            foreach (IOptionChainItem item in myChain.Items)
            {
                hashOfDatesMonthsOut.Add(item.ExpDate.ToString("yyMMdd") + "," + item.MY);
            }
            List<string> dates_months_list = hashOfDatesMonthsOut.ToList();
            dates_months_list.Sort();
            List<string> returned_list = new List<string>();
            // Futures lists return the MY part of each key, while equity lists return the yyMMdd
            // date part.
            if (myChainType == EOptionChainType.EOCFutures)
            {
                foreach (string expdateMonthsOut in dates_months_list)
                {
                    string[] pieces = expdateMonthsOut.Split(new char[] { ',' });
                    if (pieces.Length > 1)
                    {
                        returned_list.Add(pieces[1]);
                    }
                }
            }
            else
            {
                foreach (string expdateMonthsOut in dates_months_list)
                {
                    string[] pieces = expdateMonthsOut.Split(new char[] { ',' });
                    returned_list.Add(pieces[0]);
                }

            }
            myItems = returned_list.ToArray();
            myIsReady = true;
            StatusChanged?.Invoke(this, null);
        }

        /// <summary>
        /// Setting myChain to null makes any later status callback return at the handler's null
        /// check.
        /// </summary>
        public void Dispose()
        {
            if (myChain != null)
            {
                myChain.Dispose();
                myChain = null;
            }
        }
        #endregion Implementation
    }
}
