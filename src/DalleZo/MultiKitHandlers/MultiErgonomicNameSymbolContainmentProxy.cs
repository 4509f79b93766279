/*
 * Presents the short and long display names of one symbol while the kit that serves the symbol may
 * still be unknown. The constructor initializes the shared MultiSymbolResolver with the kits if
 * needed and gets the resolver for the symbol. If the resolver is already resolved to a kit, that
 * kit's name object becomes the inner object straight away. Otherwise the proxy shows Downloading,
 * with the decoded symbol as both names, until SymbolResolvedEvent fires. After that, inner status
 * and name changes are cached and raised again with the proxy as sender. dispose unhooks from and
 * releases both the resolver and the inner object.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.MultiKitHandlers
{
    /// <summary>
    /// Callers can hold this one object both before and after the symbol resolves.
    /// </summary>
    internal class MultiErgonomicNameSymbolContainmentProxy : RefCountedStatusSource, ErgonomicName
    {
        #region ErgonomicName Members
        /// <summary>
        /// Cached value. It is the decoded symbol name until an inner object supplies its own
        /// ShortName.
        /// </summary>
        public string ShortName
        {
            get
            {
                return myShortName;
            }
        }

        public string LongName
        {
            get
            {
                return myLongName;
            }
        }

        /// <summary>
        /// Raised with this proxy as sender, including once when a late-resolved inner object is
        /// attached.
        /// </summary>
        public event ErgonomicNameChanged ErgonomicNameChanged;

        public bool IsSnapshot
        {
            get
            {
                // Before resolution, a value set here is stored in myObjIsSnapshot. It then
                // decides which GetErgonomicNameFor overload OnSymbolResolved uses. For example,
                // if the proxy was built with null and IsSnapshot is then set to true,
                // OnSymbolResolved calls GetErgonomicNameFor(name, true).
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
            // Does nothing until an inner object exists.
            if (myInnerObject != null)
                myInnerObject.Refresh();
        }

        #endregion

        #region Constructor
        public MultiErgonomicNameSymbolContainmentProxy(Kit[] kits, SymbolName symbolName, object objIsSnapshot)
        {
            // The resolver singleton is shared, so the kit list only counts on the first call.
            // Later kits arrays are ignored.
            if( ! MultiSymbolResolver.Instance.IsInitialized  )
                MultiSymbolResolver.Instance.Init( kits );
            
            mySymbolName = symbolName;
            myObjIsSnapshot = objIsSnapshot;
            // Both names show the decoded symbol as a placeholder until the inner object provides
            // real names.
            myShortName = symbolName.Decoded;
            myLongName = symbolName.Decoded;
            mySymbolResolver = MultiSymbolResolver.Instance.GetResolverFor(symbolName);
            // If the resolver is resolved but ResolvedToKit is null, the proxy keeps the
            // decoded-name placeholders for its whole life.
            if (mySymbolResolver.Resolved)
            {
                if ( mySymbolResolver.ResolvedToKit != null  )
                {
                    SymbolInfoFacet symbolInfoFacet = (SymbolInfoFacet)mySymbolResolver.ResolvedToKit;
                    // A non-null flag picks the overload that takes an explicit snapshot choice.
                    // The unboxing cast throws if the object is not a bool.
                    if (myObjIsSnapshot != null)
                        myInnerObject = symbolInfoFacet.GetErgonomicNameFor(mySymbolName, (bool)myObjIsSnapshot);
                    else
                        myInnerObject = symbolInfoFacet.GetErgonomicNameFor(mySymbolName);
                    // State is copied before subscribing, so the proxy starts in step with the
                    // inner object.
                    SetStatus( myInnerObject.StatusCode, myInnerObject.StatusDescription );
                    myShortName = myInnerObject.ShortName;
                    myLongName = myInnerObject.LongName;
                    myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                    myInnerObject.ErgonomicNameChanged += OnInnerObjectErgonomicNameChanged;
                }
            }
            else
            {
                // OnSymbolResolved replaces this Downloading status once the symbol resolves.
                SetStatus( StatusCode.Downloading, new SimpleStatusDescription( "Downloading" ) );
                mySymbolResolver.SymbolResolvedEvent += OnSymbolResolved;
            }
        }
        #endregion

        #region Protected Interface
        protected override void dispose()
        {
            // Removing a handler that is not subscribed has no effect, so this is fine whichever
            // path the constructor took.
            mySymbolResolver.SymbolResolvedEvent -= OnSymbolResolved;
            mySymbolResolver.DecrementRefCount();
            if (myInnerObject != null)
            {
                myInnerObject.StatusChangedEvent -= OnInnerObjectStatusChanged;
                myInnerObject.ErgonomicNameChanged -= OnInnerObjectErgonomicNameChanged;
                myInnerObject.DecrementRefCount();
            }
        }
        #endregion

        #region Private Implementation
        private void OnSymbolResolved( SymbolName symbolName, Kit kit )
        {
            // Self-unsubscribing first ensures only one inner object is ever created.
            mySymbolResolver.SymbolResolvedEvent -= OnSymbolResolved;

            if( mySymbolResolver.ResolvedToKit != null )
            {
                SymbolInfoFacet symbolInfoFacet = (SymbolInfoFacet)mySymbolResolver.ResolvedToKit;
                if (myObjIsSnapshot != null)
                    myInnerObject = symbolInfoFacet.GetErgonomicNameFor(mySymbolName, (bool)myObjIsSnapshot);
                else
                    myInnerObject = symbolInfoFacet.GetErgonomicNameFor(mySymbolName);
                myShortName = myInnerObject.ShortName;
                myLongName = myInnerObject.LongName;
                // These calls notify listeners that subscribed during Downloading.
                // OnInnerObjectErgonomicNameChanged raises ErgonomicNameChanged even though the
                // names were just assigned above.
                OnInnerObjectStatusChanged( null );
                OnInnerObjectErgonomicNameChanged( null );
                SetStatus( myInnerObject.StatusCode, myInnerObject.StatusDescription );
                myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                myInnerObject.ErgonomicNameChanged += OnInnerObjectErgonomicNameChanged;
            }
        }
        /// <summary>
        /// The argument is ignored and state is read from myInnerObject, so direct calls with null
        /// are valid.
        /// </summary>
        private void OnInnerObjectStatusChanged( StatusSource source )
        {
            SetStatus( myInnerObject.StatusCode, myInnerObject.StatusDescription );
        }
        /// <summary>
        /// Both names are refreshed together before the event, so a listener never sees one new
        /// name and one old one.
        /// </summary>
        private void OnInnerObjectErgonomicNameChanged( ErgonomicName n )
        {
            myShortName = myInnerObject.ShortName;
            myLongName = myInnerObject.LongName;

            if( ErgonomicNameChanged != null )
                ErgonomicNameChanged( this );
        }
        #endregion

        #region Private Data
        private SymbolName      mySymbolName;
        /// <summary>
        /// Holds a boxed bool, or null when no snapshot preference was given. Before resolution,
        /// the IsSnapshot setter may replace it.
        /// </summary>
        private object          myObjIsSnapshot;
        private SymbolResolver  mySymbolResolver;
        private ErgonomicName   myInnerObject;
        private string          myShortName;
        private string          myLongName;
        #endregion

    }
}
