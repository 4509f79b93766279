/*
 * Presents the currency code of one symbol while the kit that serves the symbol may still be
 * unknown. The constructor makes sure the shared MultiSymbolResolver is initialized with the given
 * kits and then gets the resolver for the symbol. If the resolver has already picked a kit, that
 * kit's currency object becomes the inner object at once. Otherwise the proxy reports Downloading
 * and waits for SymbolResolvedEvent before creating it. After that, status and currency changes on
 * the inner object are copied into this proxy and raised again with the proxy as sender. dispose
 * detaches from both the resolver and the inner object and releases a reference on each.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.MultiKitHandlers
{
    /// <summary>
    /// Callers can hold this one object both before and after the symbol resolves to a kit.
    /// </summary>
    internal class MultiCurrencyContainmentProxy : RefCountedStatusSource, CurrencyCode
    {
        #region CurrencyCode Members
        /// <summary>
        /// Cached copy of the inner object's currency. It is an empty string until an inner object
        /// has been obtained.
        /// </summary>
        public string Currency
        {
            get
            {
                return myCurrencyCode;
            }
        }

        /// <summary>
        /// The sender is always this proxy, never the inner object. The event also fires once when
        /// an inner object is attached after a late resolution.
        /// </summary>
        public event CurrencyCodeChanged CurrencyCodeChanged;

        public bool IsSnapshot
        {
            get
            {
                // Before resolution, the snapshot flag is stored in myObjIsSnapshot and answered
                // from there. Afterwards, reads and writes go straight to the inner object.
                if (myInnerObject != null)
                    return myInnerObject.IsSnapshot;
                // Reports false if objIsSnapshot was null and no inner object exists yet.
                return myObjIsSnapshot != null && (bool)myObjIsSnapshot;
            }
            set
            {
                if (myInnerObject != null)
                    myInnerObject.IsSnapshot = value;
                else
                    myObjIsSnapshot = value;
            }
        }

        public void Refresh()
        {
            // Does nothing until the symbol has resolved to a kit.
            if (myInnerObject != null)
                myInnerObject.Refresh();
        }
        #endregion

        #region Constructor
        public MultiCurrencyContainmentProxy(Kit[] kits, SymbolName symbolName, object objIsSnapshot)
        {
            // The resolver singleton is shared, so only the first proxy built supplies the kit
            // list. Once it is initialized, the kits argument of later proxies is ignored.
            if( ! MultiSymbolResolver.Instance.IsInitialized  )
                MultiSymbolResolver.Instance.Init( kits );

            mySymbolName = symbolName;
            myObjIsSnapshot = objIsSnapshot;
            myCurrencyCode = "";
            // dispose releases this resolver with DecrementRefCount.
            mySymbolResolver = MultiSymbolResolver.Instance.GetResolverFor(symbolName);
            // If the resolver is resolved but ResolvedToKit is null, the proxy gets no inner
            // object. Currency then stays empty and Refresh does nothing.
            if (mySymbolResolver.Resolved)
            {
                if ( mySymbolResolver.ResolvedToKit != null  )
                {
                    // The cast throws InvalidCastException if the resolved kit does not implement
                    // SymbolInfoFacet.
                    SymbolInfoFacet symbolInfoFacet = (SymbolInfoFacet)mySymbolResolver.ResolvedToKit;
                    if (myObjIsSnapshot != null)
                        myInnerObject = symbolInfoFacet.GetCurrency(mySymbolName);
                    else
                        myInnerObject = symbolInfoFacet.GetCurrency(mySymbolName);
                    // Status and currency are copied before subscribing, so the proxy starts in
                    // step with the inner object.
                    SetStatus( myInnerObject.StatusCode, myInnerObject.StatusDescription );
                    myCurrencyCode = myInnerObject.Currency;
                    myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                    myInnerObject.CurrencyCodeChanged += OnInnerObjectCurrencyCodeChanged;
                }
            }
            else
            {
                // OnSymbolResolved replaces this placeholder with the inner object's status.
                SetStatus( StatusCode.Downloading, new SimpleStatusDescription( "Downloading" ) );
                mySymbolResolver.SymbolResolvedEvent += OnSymbolResolved;
            }
        }
        #endregion

        #region Protected Interface
        protected override void dispose()
        {
            // Removing a handler that was never added, or was already removed in OnSymbolResolved,
            // has no effect.
            mySymbolResolver.SymbolResolvedEvent -= OnSymbolResolved;
            mySymbolResolver.DecrementRefCount();
            // An inner object exists only if resolution reached a kit.
            if (myInnerObject != null)
            {
                myInnerObject.StatusChangedEvent -= OnInnerObjectStatusChanged;
                myInnerObject.CurrencyCodeChanged -= OnInnerObjectCurrencyCodeChanged;
                myInnerObject.DecrementRefCount();
            }
        }
        #endregion

        #region Private Implementation
        private void OnSymbolResolved( SymbolName symbolName, Kit kit )
        {
            // The handler unsubscribes itself first, so a repeated event cannot build a second
            // inner object.
            mySymbolResolver.SymbolResolvedEvent -= OnSymbolResolved;

            if( mySymbolResolver.ResolvedToKit != null )
            {
                SymbolInfoFacet symbolInfoFacet = (SymbolInfoFacet)mySymbolResolver.ResolvedToKit;
                if (myObjIsSnapshot != null)
                    myInnerObject = symbolInfoFacet.GetCurrency(mySymbolName);
                else
                    myInnerObject = symbolInfoFacet.GetCurrency(mySymbolName); 
                myCurrencyCode = myInnerObject.Currency;
                // These direct calls push the late-arriving status and currency to listeners that
                // subscribed while the proxy showed Downloading.
                OnInnerObjectStatusChanged( null );
                OnInnerObjectCurrencyCodeChanged( null );
                SetStatus( myInnerObject.StatusCode, myInnerObject.StatusDescription );
                myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                myInnerObject.CurrencyCodeChanged += OnInnerObjectCurrencyCodeChanged;
            }
        }
        /// <summary>
        /// OnSymbolResolved also calls this with null. The argument is ignored, and state is always
        /// read from myInnerObject.
        /// </summary>
        private void OnInnerObjectStatusChanged( StatusSource source )
        {
            SetStatus( myInnerObject.StatusCode, myInnerObject.StatusDescription );
        }
        /// <summary>
        /// The currency is re-read from myInnerObject rather than taken from the argument, so a
        /// direct call with null works.
        /// </summary>
        private void OnInnerObjectCurrencyCodeChanged( CurrencyCode n )
        {
            myCurrencyCode = myInnerObject.Currency;
            if( CurrencyCodeChanged != null )
                CurrencyCodeChanged( this );
        }
        #endregion

        #region Private Data
        private SymbolName      mySymbolName;
        /// <summary>
        /// Holds a boxed bool, or null when the caller gave no snapshot preference.
        /// </summary>
        private object          myObjIsSnapshot;
        private SymbolResolver  mySymbolResolver;
        private CurrencyCode    myInnerObject;
        private string          myCurrencyCode;
        #endregion

    }
}
