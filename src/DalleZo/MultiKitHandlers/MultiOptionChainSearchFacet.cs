/*
 * Routes GetOptionChainSearchFor to the kit named in the symbol when MultiSymbolSegmenter can
 * tell. Otherwise it returns a LiveMultiOptionChainSearch that waits for MultiSymbolResolver to
 * decide the kit. That object takes a resolver reference and listens for resolution, then opens
 * the chosen kit's search and mirrors its status. Its Hits and UnderlyerSymbol come from that
 * inner search only while the status is Ok, and CancelSearch and disposal both release the inner
 * search and the resolver.
 */
using System.Reflection;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;

namespace DalleZo.MultiKitHandlers
{
    [MultiFacetHandlerClass(typeof(OptionChainSearchFacet))]
    public class MultiOptionChainSearchFacet
    {
        [MultiFacetHandlerMethod(typeof(OptionChainSearchFacet))]
        public static object MultiOptionChainSearchFacetHandler(Kit[] kits, MethodInfo method, object[] parameters)
        {
            if (method.Name == "GetOptionChainSearchFor")
            {
                // The symbol is normalised through SymbolName before segmenting, and what is
                // passed on is the kit-local name from the segmenter, not the caller's string.
                SymbolName parameterSymbolName = new SymbolName(parameters[0] as string);

                string symbol = parameterSymbolName.Normalized;
                MultiSymbolSegmenter seg = new MultiSymbolSegmenter(kits, symbol);
                if (seg.Kit != null)
                {
                    OptionChainSearchFacet facet = seg.Kit as OptionChainSearchFacet;
                    if (facet == null)
                    {
                        return null;
                    }
                    return facet.GetOptionChainSearchFor(seg.SymbolName);
                }
                else
                {
                    // if symbol doesn't decode now, then we need to be lazy
                    System.Collections.ArrayList usedKits = new System.Collections.ArrayList();
                    // Only kits implementing OptionChainSearchFacet are collected, in array order.
                    foreach (Kit kit in kits)
                    {
                        if (kit is OptionChainSearchFacet)
                        {
                            usedKits.Add(kit);
                        }
                    }

                    // need to initialize symbol resolver before we create resolver directly
                    if (!MultiSymbolResolver.Instance.IsInitialized)
                    {
						// The resolver is initialised with the full kit array, not just the
						// collected facet kits.
						MultiSymbolResolver.Instance.Init(kits);
                    }
                    return new LiveMultiOptionChainSearch((OptionChainSearchFacet[]) usedKits.ToArray(typeof(OptionChainSearchFacet)), seg.SymbolName);
                }
            }
            return null;
        }
    }

    internal class LiveMultiOptionChainSearch : RefCountedStatusSource, LiveOptionChainSearch
    {
        private OptionChainSearchFacet[] myKits;
        private SymbolName mySymbolName;
        private SymbolResolver mySymbolResolver;
        private LiveOptionChainSearch myInnerSearch;

        /// <summary>
        /// Subscribing before testing Resolved covers a resolver that has already finished, in
        /// which case the handler is called directly. Either way, updateStatus then sets the
        /// initial status.
        /// </summary>
        public LiveMultiOptionChainSearch(OptionChainSearchFacet[] kits, string symbol)
        {
            myKits = kits;
            mySymbolName = new SymbolName(symbol);
            mySymbolResolver = MultiSymbolResolver.Instance.GetResolverFor(mySymbolName);
            mySymbolResolver.SymbolResolvedEvent += OnSymbolResolved;
            if (mySymbolResolver.Resolved)
            {
                OnSymbolResolved(mySymbolName, mySymbolResolver.ResolvedToKit);
            }

            updateStatus();
        }

        protected override void dispose()
        {
            deinit();
        }

        /// <summary>
        /// Unsubscribes from the inner search and the resolver, releases the reference count on
        /// each and nulls them, so a second call finds nothing to release.
        /// </summary>
        private void deinit()
        {
            if (myInnerSearch != null)
            {
                myInnerSearch.StatusChangedEvent -= OnInnerSearchStatusChanged;
                myInnerSearch.DecrementRefCount();
                myInnerSearch = null;
            }
            if (mySymbolResolver != null)
            {
                mySymbolResolver.SymbolResolvedEvent -= OnSymbolResolved;
                mySymbolResolver.DecrementRefCount();
                mySymbolResolver = null;
            }
        }

        private void OnSymbolResolved(SymbolName symbolName, Kit kit)
        {
            OptionChainSearchFacet facet = kit as OptionChainSearchFacet;
            // Uses the stored name's Decoded form rather than the event's argument. A resolved kit
            // without the facet leaves no inner search, and the status becomes Error "Empty".
            myInnerSearch = (facet == null) ? null : facet.GetOptionChainSearchFor(mySymbolName.Decoded);
            if (myInnerSearch != null)
            {
                myInnerSearch.StatusChangedEvent += OnInnerSearchStatusChanged;
            }
            updateStatus();
        }

        private void OnInnerSearchStatusChanged(StatusSource source)
        {
            updateStatus();
        }

        private void updateStatus()
        {
            // Checks run in this order. After CancelSearch or disposal the resolver is null, so
            // the status is Error "Not Initialized" whatever else holds. Next comes Downloading
            // while resolving, then Error "Empty", and only then are the inner search's code and
            // description text copied.
            if (mySymbolResolver == null)
            {
                setStatus(StatusCode.Error, "Not Initialized");
                return;
            }
            if (!mySymbolResolver.Resolved)
            {
                setStatus(StatusCode.Downloading, "Resolving Symbol");
                return;
            }
            if (myInnerSearch == null)
            {
                setStatus(StatusCode.Error, "Empty");
                return;
            }
            setStatus(myInnerSearch.StatusCode, myInnerSearch.StatusDescription.ToString());
        }

        private void setStatus(StatusCode code)
        {
            setStatus(code, null);
        }
        /// <summary>
        /// A null description makes the description from the status code instead.
        /// </summary>
        private void setStatus(StatusCode code, string desc)
        {
            if (desc != null)
            {
                SetStatus(code, new SimpleStatusDescription(desc));
            }
            else
            {
                SetStatus(code, new SimpleStatusDescription(code));
            }
        }

        private bool isReady
        {
            get
            {
                // In this class's code, Ok is only set by copying the status of an inner search
                // that is present; Hits and UnderlyerSymbol rely on this before they read
                // myInnerSearch.
                return StatusCode == StatusCode.Ok;
            }
        }

        private void writeHits(SearchedOption[] hits)
        {
        }
        #region OptionChainSearch Members

        public SearchedOption[] Hits
        {
            get
            {
                if (isReady)
                {
                    writeHits(myInnerSearch.Hits);
                }

                // When not ready this gives null, not an empty array.
                return isReady ? myInnerSearch.Hits : null;
            }
        }

        public string UnderlyerSymbol
        {
            get
            {
                return isReady ? myInnerSearch.UnderlyerSymbol : null;
            }
        }

        /// <summary>
        /// Releases the inner search rather than cancelling it, and leaves the status at Error "Not
        /// Initialized"; with the resolver gone and its handler removed, the object cannot resolve
        /// again.
        /// </summary>
        public void CancelSearch()
        {
            deinit();
            updateStatus();
        }

        #endregion

    }
}
