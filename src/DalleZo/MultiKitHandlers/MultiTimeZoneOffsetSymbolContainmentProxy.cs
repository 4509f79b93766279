/*
 * Presents the time zone offset of one symbol while the kit that serves the symbol may still be
 * unknown. The constructor initializes the shared MultiSymbolResolver with the kits if needed and
 * gets the resolver for the symbol. If the resolver is already resolved, the inner offset object
 * is created at once. Otherwise the proxy reports Downloading and waits for SymbolResolvedEvent.
 * Unlike a cached value, each offset query is forwarded to the inner object, with zero returned
 * while there is none. Inner status and offset changes are raised again with the proxy as sender,
 * and dispose unhooks from and releases both the resolver and the inner object.
 */
using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.MultiKitHandlers
{
    /// <summary>
    /// Callers can hold this one object both before and after the symbol resolves.
    /// </summary>
    internal class MultiTimeZoneOffsetSymbolContainmentProxy : RefCountedStatusSource, TimeZoneOffset
    {
        #region TimeZoneOffset Members
        /// <summary>
        /// The offset is not cached. Each call goes to the inner object, so it always reflects the
        /// inner object's current rules for the given time.
        /// </summary>
        public TimeSpan GetOffsetFromUTC( DateTime t )
        {
            if( myInnerObject != null )
                return myInnerObject.GetOffsetFromUTC( t );
            // Before resolution, or when resolution reached no kit, every time is treated as UTC.
            // For example, 12:00 maps to an offset of 0 minutes.
            return TimeSpan.FromMinutes( 0 );
        }

        /// <summary>
        /// Raised with this proxy as sender. The event carries no offset, so listeners must call
        /// GetOffsetFromUTC again.
        /// </summary>
        public event TimeZoneOffsetChanged TimeZoneOffsetChanged;

        public bool IsSnapshot
        {
            get
            {
                // Before resolution, a value set here is stored in myObjIsSnapshot, which decides
                // which GetTimeZoneOffsetFor overload is called later.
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
        public MultiTimeZoneOffsetSymbolContainmentProxy(Kit[] kits, SymbolName symbolName, object objIsSnapshot)
        {
            // The resolver singleton is shared, so later kits arrays are ignored once it is
            // initialized.
            if( ! MultiSymbolResolver.Instance.IsInitialized  )
                MultiSymbolResolver.Instance.Init( kits );

            mySymbolName = symbolName;
            myObjIsSnapshot = objIsSnapshot;

            mySymbolResolver = MultiSymbolResolver.Instance.GetResolverFor(symbolName);
            if (mySymbolResolver.Resolved)
            {
                // If the resolver is resolved but ResolvedToKit is null, the proxy keeps its
                // default status and returns a zero offset for its whole life.
                if (mySymbolResolver.ResolvedToKit != null)
                {
                    SymbolInfoFacet symbolInfoFacet = (SymbolInfoFacet)mySymbolResolver.ResolvedToKit;
                    // The unboxing cast throws if objIsSnapshot is not a bool.
                    if (myObjIsSnapshot != null)
                        myInnerObject = symbolInfoFacet.GetTimeZoneOffsetFor(mySymbolName, (bool)myObjIsSnapshot);
                    else
                        myInnerObject = symbolInfoFacet.GetTimeZoneOffsetFor(mySymbolName);

                    // Calling the handlers directly copies the inner status. During construction
                    // nobody can have subscribed yet, so the offset event raised here reaches no
                    // listener.
                    OnInnerObjectStatusChanged( null );
                    OnInnerObjectTimeZoneOffsetChanged( null );
                    myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                    myInnerObject.TimeZoneOffsetChanged += OnInnerObjectTimeZoneOffsetChanged;
                }
            }
            else
            {
                // OnSymbolResolved replaces this status once the symbol resolves.
                SetStatus( StatusCode.Downloading, new SimpleStatusDescription( "Downloading" ) );
                mySymbolResolver.SymbolResolvedEvent += OnSymbolResolved;
            }
        }
        #endregion

        #region Protected Interface
        protected override void dispose()
        {
            // Removing a handler that is not attached has no effect, so this works on both
            // constructor paths.
            mySymbolResolver.SymbolResolvedEvent -= OnSymbolResolved;
            mySymbolResolver.DecrementRefCount();
            if (myInnerObject != null)
            {
                myInnerObject.StatusChangedEvent -= OnInnerObjectStatusChanged;
                myInnerObject.TimeZoneOffsetChanged -= OnInnerObjectTimeZoneOffsetChanged;
                myInnerObject.DecrementRefCount();
            }
        }
        #endregion

        #region Private Implementation
        private void OnSymbolResolved( SymbolName symbolName, Kit kit )
        {
            // The handler unsubscribes itself first, so only one inner object is ever created.
            mySymbolResolver.SymbolResolvedEvent -= OnSymbolResolved;

            if( mySymbolResolver.ResolvedToKit != null )
            {
                SymbolInfoFacet symbolInfoFacet = (SymbolInfoFacet)mySymbolResolver.ResolvedToKit;
                if (myObjIsSnapshot != null)
                    myInnerObject = symbolInfoFacet.GetTimeZoneOffsetFor(mySymbolName, (bool)myObjIsSnapshot);
                else
                    myInnerObject = symbolInfoFacet.GetTimeZoneOffsetFor(mySymbolName);

                // Unlike in the constructor, listeners may exist by now. These calls tell them
                // about the new status and that offsets now come from the inner object.
                OnInnerObjectStatusChanged( null );
                OnInnerObjectTimeZoneOffsetChanged( null );
                myInnerObject.StatusChangedEvent += OnInnerObjectStatusChanged;
                myInnerObject.TimeZoneOffsetChanged += OnInnerObjectTimeZoneOffsetChanged;
            }
        }
        /// <summary>
        /// The argument is ignored, which allows the direct calls with null.
        /// </summary>
        private void OnInnerObjectStatusChanged( StatusSource source )
        {
            SetStatus( myInnerObject.StatusCode, myInnerObject.StatusDescription );
        }
        /// <summary>
        /// Only forwards the notification. No state is copied because GetOffsetFromUTC always asks
        /// the inner object.
        /// </summary>
        private void OnInnerObjectTimeZoneOffsetChanged( TimeZoneOffset timeZoneOffset )
        {
            if( TimeZoneOffsetChanged != null )
                TimeZoneOffsetChanged( this );
        }
        #endregion

        #region Private Data
        private SymbolName          mySymbolName;
        /// <summary>
        /// Holds a boxed bool, or null when no snapshot preference was given.
        /// </summary>
        private object              myObjIsSnapshot;
        private SymbolResolver      mySymbolResolver;
        private TimeZoneOffset      myInnerObject;
        #endregion
    }
}
