/*
 * Sends each call made on the multi-kit RecordFacet to the right kit. For GetRecordFor and
 * GetHistoricRecordFor, a MultiSymbolSegmenter splits the symbol. When it finds a kit, the call is
 * repeated on that kit with the shorter symbol, and the result is wrapped in
 * MultiRecordSymbolNameProxy so symbol fields read back with the kit prefix. Otherwise a
 * MultiRecordSymbolContainmentProxy reports Downloading until MultiSymbolResolver resolves the
 * symbol, then builds the same wrapped record. Field lists are merged across kits, and the
 * throttle flag and FieldsChanged event are passed on to each kit that implements RecordFacet.
 */
using System;
using System.Collections;

using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using System.Reflection;
using DalleZo.Utility;

namespace DalleZo.MultiKitHandlers
{
	/// <summary>
	/// Summary description for MultiRecordHandler.
	/// 
	/// This handler exports methods :
	/// 
	/// a) GetRecordFor(SymbolName)
	/// b) GetRecordFor(SymbolName, bool)
	/// c) GetHistoricRecordFor(SymbolName, DateTime, Aggregation, bool)
	/// d) GetFields()
	/// e) get_ThrottleRecordUpdates()
	/// f) set_ThrottleRecordUpdates(bool)
    /// g) add_FieldsChanged(Action)
    /// h) remove_FieldsChanged(Action)
    /// 
    /// When it gets hits methods (a),(c) it first checks if the given SymbolName contains a kit seperator...
    /// If it does the it looks to see if the first token before the seperator is a kit prefix... 
    /// If it is...then it invokes the corresponding method on the RecordFacet of the corresponding kit...
    /// 
    /// for e.g.
    /// 
    /// IS@XYZ -> base kit 
    /// 
    /// BB@XYZ -> BB kit
    /// 
    /// If the first token before the seperator is not a valid kit prefix ...then we return a containment proxy 
    /// that is specifically designed to defer resolution of the unknown kit prefix until another resolver 
    /// instantiates the unknown kit...at which point it does the necessary resolution ...and then
    /// gets the proxy to "switch over" to the underlying (unknown kit instantiated by the resolver) record.  
    /// 
    /// In order to be able to defer resolution from other resolvers ...that may instantiate yet-unknown-kits...
    /// the Record objects constructed against these unknown kit prefixes need to be accessible wherever SymbolName
    /// objects are accessible.
    /// 
    /// So ... MultiRecordSymbolContainmentProxy 
    /// was designed to be accessible (i.e. in) the MultiSymbolResolver along with MultiErgonomicNameSymbolContainment
    /// proxy....etc.
	/// 
	/// </summary>
	[MultiFacetHandlerClass (typeof(RecordFacet))]
	public class MultiRecordFacet
	{

        /// <summary>
        /// Value returned by get_ThrottleRecordUpdates. It stays true until
        /// set_ThrottleRecordUpdates stores a new value, which that call also pushes to each kit's
        /// own flag.
        /// </summary>
        private static bool ourThrottleRecordUpdates = true;

        /// <summary>
        /// Kits that OnBaseKitFieldsChanged was attached to when the first FieldsChanged subscriber
        /// arrived; remove_FieldsChanged detaches from this same array.
        /// </summary>
        static Kit[] ourFieldsChangedKits;

		/// <summary>
		/// Handles every RecordFacet member called in multi-kit mode: method is the interface
		/// member and parameters its arguments, and the branches choose by method.Name. Any name
		/// not listed goes to kits[0].
		/// </summary>
		[MultiFacetHandlerMethod (typeof(RecordFacet))]
		public static object MultiRecordFacetHandler (Kit[] kits, MethodInfo method, object[] parameters)
		{
			if (method.Name == "GetRecordFor")
			{
				SymbolName symbolName = (SymbolName) parameters[0];
				// The decoded text keeps the prefix, e.g. "BB@XYZ", and the segmenter splits it
				// into a kit and the rest of the symbol.
				string multikitSymbol = symbolName.Decoded;
				// Present only for the GetRecordFor(SymbolName, bool) overload; null selects the
				// one-argument overload when the call is repeated.
				object IsSnapshot = (parameters.Length > 1 ? parameters[1] : null);

				MultiSymbolSegmenter multiKitSegmenter = new MultiSymbolSegmenter(kits, multikitSymbol);

				// A non-null Kit means the prefix named a loaded kit, so the record can be built
				// at once.
				if(multiKitSegmenter.Kit != null)
				{
					object[] parms;
					// The argument count must match the overload behind method, because the same
					// MethodInfo is invoked on the kit.
					if (IsSnapshot != null)
					{
						parms = new object[] { new SymbolName(multiKitSegmenter.SymbolName), IsSnapshot };
					}
					else
					{
						parms = new object[] { new SymbolName(multiKitSegmenter.SymbolName) };
					}

					// Invoking the interface MethodInfo on the kit object runs that kit's own
					// implementation, given the symbol without its prefix.
					Record record = (Record)method.Invoke(multiKitSegmenter.Kit, parms);
					// The wrapper puts KitId back on SymbolName-typed fields, so a caller that
					// asked for "BB@XYZ" does not read back just "XYZ".
					MultiRecordSymbolNameProxy mrsnp = new MultiRecordSymbolNameProxy(record, multiKitSegmenter.KitId);
					// Releases the reference returned by the kit call once the wrapper has been
					// given the record.
					record.DecrementRefCount();
					return mrsnp;
				}
				else
				{
					// Unknown prefix: the proxy gets the original, unsplit name and the snapshot
					// argument, and builds the record after the resolver finishes.
					return new MultiRecordSymbolContainmentProxy(kits, (SymbolName)parameters[0], IsSnapshot);
				}

			}
			else if (method.Name == "GetHistoricRecordFor")
			{
				SymbolName symbolName = (SymbolName) parameters[0];
				string multikitSymbol = symbolName.Decoded;
				// The arguments run in the order forWhen, aggregation, exactTime. They are passed
				// to the kit as plain objects; only the proxy path below casts them.
				object forWhen = parameters[1];
				object ag = parameters[2];
				object exactTime = parameters[3];

				MultiSymbolSegmenter multiKitSegmenter = new MultiSymbolSegmenter(kits, multikitSymbol);

				if(multiKitSegmenter.Kit != null)
				{
					object[] parms = new object[] { new SymbolName(multiKitSegmenter.SymbolName), forWhen, ag, exactTime};

					Record record = (Record)method.Invoke(multiKitSegmenter.Kit, parms);
					MultiRecordSymbolNameProxy mrsnp = new MultiRecordSymbolNameProxy(record, multiKitSegmenter.KitId);
					record.DecrementRefCount();
					return mrsnp;
				}
				else
				{
					// The proxy needs typed values because it repeats GetHistoricRecordFor itself
					// once the symbol resolves; a wrong argument type throws InvalidCastException
					// here.
					return new MultiRecordSymbolContainmentProxy(
						kits,
						(SymbolName)parameters[0], 
						(DateTime)forWhen,
						(Aggregation)ag,
						(bool)exactTime);
				}

			}
			else if (method.Name == "GetFields")
			{
				// Fields are merged in kit order, and Contains drops repeats. For example, kit A
				// with [F1, F2] and kit B with [F2, F3] give [F1, F2, F3].
				ArrayList consolidatedFields = new ArrayList();

				foreach(Kit kit in kits)
				{
					// Kits that do not implement RecordFacet add no fields.
					if(kit is RecordFacet)
					{
						foreach(RecordField field in ((RecordFacet)kit).GetFields())
						{
							if (!consolidatedFields.Contains(field))
							{
								consolidatedFields.Add(field);
							}
						}
					}
				}
				return (RecordField[])consolidatedFields.ToArray(typeof(RecordField));
			}
            else if (method.Name == "set_ThrottleRecordUpdates")
            {
                // The value is stored first, so the getter can answer without asking any kit.
                ourThrottleRecordUpdates = (bool)parameters[0];
                foreach (Kit kit in kits)
                {
                    if (kit is RecordFacet)
                    {
                        ((RecordFacet)kit).ThrottleRecordUpdates = (bool)parameters[0];
                    }
                }

                return null;
            }
            else if (method.Name == "get_ThrottleRecordUpdates")
            {
                // Returns the stored value, not any kit's current flag.
                return ourThrottleRecordUpdates;
            }
            else if (method.Name == "add_FieldsChanged")
            {
                // Since someone added a sub on FieldsChanged
                //we need to subscribe to the various kits. We don't have to 
                //do this if the event is not subscribed to.

                if (FieldsChanged == null)
                {
                    // Only the first subscriber, while the event is still null, attaches
                    // OnBaseKitFieldsChanged to each RecordFacet kit. Each kit therefore feeds the
                    // handler once, however many subscribers join later, and the kit array is kept
                    // for detaching.
                    ourFieldsChangedKits = kits;
                    foreach (Kit kit in ourFieldsChangedKits)
                    {
                        RecordFacet rf = kit as RecordFacet;
                        if (rf != null)
                        {
                            rf.FieldsChanged += new Action(OnBaseKitFieldsChanged);
                        }
                    }
                }

                // The "as" cast gives null for an argument that is not an Action, and adding null
                // leaves the event unchanged.
                FieldsChanged += parameters[0] as Action;

                return null;
            }
            else if (method.Name == "remove_FieldsChanged")
            {
                // When the last subscriber leaves, the event becomes null and the kit handlers are
                // detached. A new delegate for the same static method compares equal, so removing
                // it here works.
                FieldsChanged -= parameters[0] as Action;
                if (FieldsChanged == null)
                {
                    foreach (Kit kit in ourFieldsChangedKits)
                    {
                        RecordFacet rf = kit as RecordFacet;
                        if (rf != null)
                        {
                            rf.FieldsChanged -= new Action(OnBaseKitFieldsChanged);
                        }
                    }
                }

                return null;
            }
			else
			{
				// Any other member goes to the first kit with the parameters unchanged.
				return method.Invoke(kits[0], parameters);
			}
		}

        /// <summary>
        /// Used to route the Multikit version of FieldsChanged to all kits in multi-kit mode
        /// </summary>
        public static event Action FieldsChanged;

        /// <summary>
        /// Any base kit raising FieldsChanged reaches this handler, which re-raises the multi-kit
        /// event with no arguments.
        /// </summary>
        static void OnBaseKitFieldsChanged()
        {
            // Just dispatch the event to the subscibers here.

            if (FieldsChanged != null) FieldsChanged();
        }

	}
}


namespace DalleZo.MultiKitHandlers
{
    /// <summary>
    /// Summary description for MultiRecordSymbolContainmentProxy.
    /// </summary>
    class MultiRecordSymbolContainmentProxy : RefCountedStatusSource, Record
    {
        /// <summary>
        /// Shared resolver obtained from MultiSymbolResolver; dispose releases it with
        /// DecrementRefCount.
        /// </summary>
        private SymbolResolver mySymbolResolver;

        /// <summary>
        /// Stays null until the symbol resolves to a kit, and each member below checks it and falls
        /// back when it is null.
        /// </summary>
        private Record myInnerObject;
        private SymbolName mySymbolName;
        private Kit[] myKits;
        /// <summary>
        /// Holds a boxed bool or null; null means the one-argument GetRecordFor, matching the call
        /// the caller made.
        /// </summary>
        private object myObjIsSnapshot;
        /// <summary>
        /// Chooses GetHistoricRecordFor when resolution completes; myDateTime, myAggregation and
        /// myExactTime are used only when this is true.
        /// </summary>
        private bool myIsHistoric;

        private DateTime myDateTime;
        private Aggregation myAggregation;
        private bool myExactTime;

        public MultiRecordSymbolContainmentProxy(Kit[] kits, SymbolName symbolName, object objIsSnapshot)
        {
            // The resolver has to be initialized with the kits before GetResolverFor is called.
            if (!MultiSymbolResolver.Instance.IsInitialized)
            {
                MultiSymbolResolver.Instance.Init (kits);
            }

            this.mySymbolName = symbolName;
            this.myObjIsSnapshot = objIsSnapshot;
            this.myKits = kits;
            mySymbolResolver = MultiSymbolResolver.Instance.GetResolverFor (symbolName);
            
            // Already resolved: the inner record is built right away. If the symbol resolved to no
            // kit, no status is set here and myInnerObject stays null.
            if (mySymbolResolver.Resolved)
            {
                if (mySymbolResolver.ResolvedToKit != null)
                {
                    RecordFacet rf 
                        = (RecordFacet) mySymbolResolver.ResolvedToKit;
                    Record baseRecord 
                        = myObjIsSnapshot == null? 
                            rf.GetRecordFor (mySymbolName)
                            :
                            rf.GetRecordFor (mySymbolName, (bool) myObjIsSnapshot);
                    myInnerObject = 
                        new MultiRecordSymbolNameProxy (
                        baseRecord, 
                        mySymbolResolver.ResolvedToKit.KitPrefix);
                    // Releases the reference from the kit call once the wrapper has the record.
                    baseRecord.DecrementRefCount();

                    // Copies the inner status before subscribing, so the proxy starts out matching
                    // the record.
                    OnInnerObjectStatusChanged(null);
                    (myInnerObject as StatusSource).StatusChangedEvent
                        += new StatusChanged(OnInnerObjectStatusChanged);
                    myInnerObject.FieldsChangedEvent 
                        += new FieldsChangedDelegate(OnInnerObjectFieldsChanged);
                }
            }
            else
            {
                // Pending: the proxy reports Downloading until OnSymbolResolved runs.
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
                mySymbolResolver.SymbolResolvedEvent 
                    += new SymbolResolved(OnSymbolResolved);
            }
        }

        /// <summary>
        /// Historic version: it keeps the time, aggregation and exactTime so the same request can
        /// be made once the symbol resolves.
        /// </summary>
        public MultiRecordSymbolContainmentProxy(Kit[] kits,
            SymbolName symbolName, DateTime forWhen, Aggregation ag, bool exactTime)
        {
            if (!MultiSymbolResolver.Instance.IsInitialized)
            {
                MultiSymbolResolver.Instance.Init (kits);
            }

            this.mySymbolName = symbolName;
            this.myObjIsSnapshot = null;
            this.myIsHistoric = true;

            this.myDateTime = forWhen;
            this.myExactTime = exactTime;
            this.myAggregation = ag;

            this.myKits = kits;
            mySymbolResolver = MultiSymbolResolver.Instance.GetResolverFor (symbolName);
            if (mySymbolResolver.Resolved)
            {
                if (mySymbolResolver.ResolvedToKit != null)
                {
                    Record baseRecord
                        = ((RecordFacet) mySymbolResolver.ResolvedToKit)
                            .GetHistoricRecordFor (
                                mySymbolName, myDateTime, myAggregation, myExactTime);
                    myInnerObject = 
                        new MultiRecordSymbolNameProxy (
                            baseRecord, 
                            mySymbolResolver.ResolvedToKit.KitPrefix);
                    baseRecord.DecrementRefCount();

                    OnInnerObjectStatusChanged(null);
                    (myInnerObject as StatusSource).StatusChangedEvent
                        += new StatusChanged(OnInnerObjectStatusChanged);
                    myInnerObject.FieldsChangedEvent 
                        += new FieldsChangedDelegate(OnInnerObjectFieldsChanged);
                }
            }
            else
            {
                SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
                mySymbolResolver.SymbolResolvedEvent 
                    += new SymbolResolved(OnSymbolResolved);
            }
        }

        /// <summary>
        /// False while the symbol is pending or resolved to no kit.
        /// </summary>
        public bool Initialized
        {
            get
            {
                return 
                    myInnerObject != null
                    &&
                    myInnerObject.Initialized;
            }
        }

        /// <summary>
        /// Before resolution this reports the requested snapshot flag, where null reads as false.
        /// </summary>
        public bool IsSnapshot
        {
            get
            {
                if (myInnerObject != null)
                    return myInnerObject.IsSnapshot;
                else 
                    return (myObjIsSnapshot != null) && (bool) myObjIsSnapshot;
            }
            set
            {
                // Stored so that a pending proxy passes the new flag to the two-argument
                // GetRecordFor when resolution builds the record.
                this.myObjIsSnapshot = value;
                if (myInnerObject != null)
                    myInnerObject.IsSnapshot = value;
            }
        }

        /// <summary>
        /// Does nothing while there is no inner record.
        /// </summary>
        public void Refresh()
        {
            if (myInnerObject != null)
                myInnerObject.Refresh();
        }

        public event FieldsChangedDelegate FieldsChangedEvent;

        /// <summary>
        /// While pending, the kit is not yet known, so this returns the fields of every RecordFacet
        /// kit gathered into a RecordFieldSet.
        /// </summary>
        public RecordField[] GetFields()
        {
            if (myInnerObject == null)
            {
				RecordFieldSet fieldSet = new RecordFieldSet();

				foreach(Kit kit in myKits)
				{
					RecordFacet recordFacet = kit as RecordFacet;

					if (recordFacet != null)
					{
						fieldSet.AddRange(recordFacet.GetFields());
					}
				}
                return fieldSet.AsArray;
            }
            else
                return myInnerObject.GetFields();
        }

        /// <summary>
        /// SYMBOL always returns the original prefixed name, even after resolution. DISPSYMBOL
        /// falls back to that name only while pending, and other fields read as their
        /// UndefinedValue until an inner record exists.
        /// </summary>
        public object ReadField(RecordField field)
        {
            if (field == StandardRecordFields.SYMBOL)
                return mySymbolName;
            else if (field == StandardRecordFields.DISPSYMBOL && myInnerObject == null)
            {
                return mySymbolName;
            }
            else if (myInnerObject == null)
                return field.UndefinedValue;
            else
                return myInnerObject.ReadField(field);
        }




        /// <summary>
        /// Removing a handler that was already removed does nothing, so this is the same whether or
        /// not resolution happened.
        /// </summary>
        protected override void dispose()
        {
            mySymbolResolver.SymbolResolvedEvent 
                -= new SymbolResolved(OnSymbolResolved);
            mySymbolResolver.DecrementRefCount();

            if (myInnerObject != null)
            {
                (myInnerObject as StatusSource).StatusChangedEvent
                    -= new StatusChanged(OnInnerObjectStatusChanged);
                myInnerObject.FieldsChangedEvent
                    -= new FieldsChangedDelegate(OnInnerObjectFieldsChanged);
                myInnerObject.DecrementRefCount();
            }
        }

        /// <summary>
        /// Removes itself first, so the handler runs at most once for this proxy.
        /// </summary>
        private void OnSymbolResolved (SymbolName symbolName, Kit kit)
        {
            mySymbolResolver.SymbolResolvedEvent 
                -= new SymbolResolved(OnSymbolResolved);

            if (mySymbolResolver.ResolvedToKit != null)
            {
                RecordFacet rf 
                    = (RecordFacet) mySymbolResolver.ResolvedToKit;

                Record baseRecord;

                // The flag set by the constructor decides whether the historic or the live request
                // is repeated.
                if (myIsHistoric)
                {
                    baseRecord = rf.GetHistoricRecordFor (
                        mySymbolName, myDateTime, myAggregation, myExactTime);
                }
                else
                {
                    baseRecord 
                        = myObjIsSnapshot == null?
                            rf.GetRecordFor (mySymbolName)
                            :
                            rf.GetRecordFor (mySymbolName, (bool) myObjIsSnapshot);
                }

                myInnerObject = new MultiRecordSymbolNameProxy (
                        baseRecord, 
                        mySymbolResolver.ResolvedToKit.KitPrefix);
                baseRecord.DecrementRefCount();

                (myInnerObject as StatusSource).StatusChangedEvent
                    += new StatusChanged(OnInnerObjectStatusChanged);
                myInnerObject.FieldsChangedEvent 
                    += new FieldsChangedDelegate(OnInnerObjectFieldsChanged);


                // After subscribing, the proxy copies the status and raises FieldsChangedEvent
                // with the full field list, so listeners learn that real fields have replaced the
                // placeholder set.
                OnInnerObjectStatusChanged(null);
                OnInnerObjectFieldsChanged(null, GetFields());
            }
            else
            {
                // Resolved to no kit: status becomes Error, the inner record stays null and reads
                // keep returning undefined values.
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Symbol does not belong to any kit"));
            }
        }

        private void OnInnerObjectStatusChanged(StatusSource source)
        {
            SetStatus
                (myInnerObject.StatusCode, 
                 myInnerObject.StatusDescription);
        }

        private void OnInnerObjectFieldsChanged(Record record, RecordField[] changedFields)
        {
            // Re-raises with the proxy as sender, so subscribers see the object they hold rather
            // than the inner wrapper.
            if (FieldsChangedEvent != null)
                FieldsChangedEvent(this, changedFields);
        }
    }
}
