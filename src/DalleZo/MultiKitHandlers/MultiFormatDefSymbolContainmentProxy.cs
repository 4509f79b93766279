/*
 * Presents the format definition of one symbol while the kit that serves the symbol may still be
 * unknown. The constructor initializes the shared MultiSymbolResolver with the kits if needed and
 * gets the resolver for the symbol. If the resolver has already chosen a kit, that kit's format
 * object becomes the inner object at once. Otherwise the proxy reports Downloading and waits for
 * SymbolResolvedEvent. Until an inner object exists, FormatDef returns the default that the field
 * initializer builds. After that, inner changes are cached and raised again with this proxy as
 * sender, and dispose unhooks from and releases both the resolver and the inner object.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.MultiKitHandlers
{
    /// <summary>
    /// Callers can hold this one object both before and after the symbol resolves.
    /// </summary>
    internal class MultiFormatDefSymbolContainmentProxy : RefCountedStatusSource, LiveFormatDef
    {
        #region LiveFormatDef Members
        public FormatDefinition FormatDef
        {
            // Returns the field's initial default until an inner object has supplied a definition.
            get { return myFormatDef; }
        }

        /// <summary>
        /// Raised with this proxy as sender, including once after a late resolution.
        /// </summary>
        public event FormatDefChanged FormatDefChanged;

        public bool IsSnapshot
        {
            get
            {
                // Before resolution, the setter stores its value in myObjIsSnapshot.
                // OnSymbolResolved then uses that value to choose between the GetFormatDefFor
                // overloads.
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
        public MultiFormatDefSymbolContainmentProxy( Kit[] kits, SymbolName symbolName, object objIsSnapshot )
        {
            // The resolver singleton is shared, so only the first initialization uses its kits
            // argument.
            if( ! MultiSymbolResolver.Instance.IsInitialized )
                MultiSymbolResolver.Instance.Init( kits );

            mySymbolName = symbolName;
            myObjIsSnapshot = objIsSnapshot;
            mySymbolResolver = MultiSymbolResolver.Instance.GetResolverFor( symbolName );
            if( mySymbolResolver.Resolved )
            {
                // If the resolver is resolved but ResolvedToKit is null, no inner object is
                // created and the default definition stays in place.
                if( mySymbolResolver.ResolvedToKit != null )
                {
                    SymbolInfoFacet symbolInfoFacet = (SymbolInfoFacet)mySymbolResolver.ResolvedToKit;
                    // The cast to bool throws if objIsSnapshot holds anything other than a boxed
                    // bool.
                    if (myObjIsSnapshot != null)
                        myInnerObject = symbolInfoFacet.GetFormatDefFor(mySymbolName, (bool)myObjIsSnapshot);
                    else
                        myInnerObject = symbolInfoFacet.GetFormatDefFor(mySymbolName);
                    // Subscribing here, before the definition is copied, means a change raised in
                    // between still updates the cache.
                    myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                    myInnerObject.FormatDefChanged += OnInnerObjectFormatDefChanged;
                    myFormatDef = myInnerObject.FormatDef;
                    SetStatus( myInnerObject.StatusCode, myInnerObject.StatusDescription );
                }
            }
            else
            {
                // OnSymbolResolved replaces this Downloading status with the inner object's
                // status.
                SetStatus( StatusCode.Downloading, new SimpleStatusDescription( "Downloading" ) );
                mySymbolResolver.SymbolResolvedEvent += OnSymbolResolved;
            }
        }
        #endregion

        #region Protected Interface
        protected override void dispose()
        {
            // Unsubscribing a handler that is not attached has no effect, so both constructor
            // paths are covered.
            mySymbolResolver.SymbolResolvedEvent -= OnSymbolResolved;
            mySymbolResolver.DecrementRefCount();
            if (myInnerObject != null)
            {
                myInnerObject.StatusChangedEvent -= OnInnerObjectStatusChanged;
                myInnerObject.FormatDefChanged -= OnInnerObjectFormatDefChanged;
                myInnerObject.DecrementRefCount();
            }
        }
        #endregion

        #region Private Implementation
        private void OnSymbolResolved( SymbolName symbolName, Kit kit )
        {
            // The handler removes itself first, so the inner object is built only once.
            mySymbolResolver.SymbolResolvedEvent -= OnSymbolResolved;
            if( mySymbolResolver.ResolvedToKit != null )
            {
                SymbolInfoFacet symbolInfoFacet = (SymbolInfoFacet)mySymbolResolver.ResolvedToKit;
                if (myObjIsSnapshot != null)
                    myInnerObject = symbolInfoFacet.GetFormatDefFor( mySymbolName, (bool)myObjIsSnapshot );
                else
                    myInnerObject = symbolInfoFacet.GetFormatDefFor( mySymbolName );
                myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                myInnerObject.FormatDefChanged += OnInnerObjectFormatDefChanged;
                SetStatus( myInnerObject.StatusCode, myInnerObject.StatusDescription );
                // Copies the resolved definition over the default and tells listeners that
                // subscribed during Downloading.
                OnInnerObjectFormatDefChanged( null );
            }
        }
        /// <summary>
        /// The argument is ignored. State always comes from myInnerObject.
        /// </summary>
        private void OnInnerObjectStatusChanged( StatusSource source )
        {
            SetStatus( myInnerObject.StatusCode, myInnerObject.StatusDescription );
        }
        /// <summary>
        /// A direct call with null from OnSymbolResolved works because the argument is never read.
        /// </summary>
        private void OnInnerObjectFormatDefChanged( LiveFormatDef d )
        {
            myFormatDef = myInnerObject.FormatDef;
            if( FormatDefChanged != null )
                FormatDefChanged( this );
        }
        #endregion

        #region Private Data
        private SymbolName      mySymbolName;
        /// <summary>
        /// Holds a boxed bool, or null for no snapshot preference.
        /// </summary>
        private object          myObjIsSnapshot;
        private SymbolResolver  mySymbolResolver;
        private LiveFormatDef   myInnerObject;
        /// <summary>
        /// The default definition, reported until an inner object replaces it.
        /// </summary>
        private FormatDefinition myFormatDef = FormatDefinition.Create( 2, 1, 1 ); 
        #endregion

    }
}
