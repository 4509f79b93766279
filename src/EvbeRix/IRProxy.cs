/*
 * Two proxies stand in for a Record and an ErgonomicName whose symbol may first have to be
 * resolved through the IDAPI data source. If the symbol is already resolved at construction, the
 * proxy fetches the inner object from the kit at once. Otherwise it gets a resolver, reports
 * Downloading with "Resolving symbol", and waits for a resolver status other than Downloading.
 * Once an inner object exists, its status is copied and its change events are raised again with
 * the proxy as the sender. Until then, reads fall back to values based on the symbol, and
 * IsSnapshot is remembered and passed on when the inner object is fetched.
 */
using DalleZo.Avalanche.Utility;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;

namespace EvbeRix
{
	/// <summary>
	/// A null myInnerObject means resolution is still pending, and every member checks for that
	/// case.
	/// </summary>
	class ELJIRRecordProxy : RefCountedStatusSource, Record
	{
		IIDAPIDataSource myDataSource;
		IIDAPIResolver myResolver;
		ELJKit myKit;
		Record myInnerObject;
		SymbolName mySymbolName;
		bool myIsSnapshot;
		/// <summary>
		/// In the resolved branch the status is copied and no fields-changed event is raised,
		/// because no one can subscribe to the proxy before the constructor returns.
		/// </summary>
		public ELJIRRecordProxy(ELJKit kit, IIDAPIDataSource dataSource, SymbolName symbolName, bool isSnapshot) : base(StatusCode.Downloading, new SimpleStatusDescription("Resolving Expiration"))
		{
			mySymbolName = symbolName;
			myIsSnapshot = isSnapshot;
			myKit = kit;
			myDataSource = dataSource;

			if (myDataSource.IsIDAPISymbolResolved(mySymbolName.Decoded))
			{
				myInnerObject = myKit.GetRecordFor(mySymbolName, myIsSnapshot, false, true);
				OnInnerObjectStatusChanged(null);
				myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerObjectStatusChanged);
				myInnerObject.FieldsChangedEvent += new FieldsChangedDelegate(OnInnerObjectFieldsChanged);
			}
			else
			{
				SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
				myResolver = myDataSource.GetIDAPIResolver(mySymbolName.Decoded);
				myResolver.StatusChangedEvent += new StatusChanged(onResolver_StatusChanged);
			}
		}

		/// <summary>
		/// Intermediate Downloading statuses are ignored. Any other status while the symbol is
		/// still unresolved leaves the proxy subscribed and in its resolving status, so a later
		/// change can still complete it.
		/// </summary>
		private void onResolver_StatusChanged(StatusSource source)
		{
			if (myResolver.StatusCode == StatusCode.Downloading)
				return;
			if (myDataSource.IsIDAPISymbolResolved(mySymbolName.Decoded))
			{
				// Unsubscribing first stops a later resolver status change from fetching a second
				// inner record.
				myResolver.StatusChangedEvent -= new StatusChanged(onResolver_StatusChanged);
				myInnerObject = myKit.GetRecordFor(mySymbolName, myIsSnapshot, false, true);
				// For a symbol that is not itself an IDAPI symbol, LAST is read once right after
				// fetching, and the returned value is not used.
				if (myDataSource.IsIDAPISymbol(mySymbolName.Decoded) == false)
				{
					myInnerObject.ReadField(StandardRecordFields.LAST);
				}
				myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerObjectStatusChanged);
				myInnerObject.FieldsChangedEvent += new FieldsChangedDelegate(OnInnerObjectFieldsChanged);
				// Subscriptions are already in place before the status and the full field list are
				// pushed, so listeners already attached to the proxy get every field reported as
				// changed.
				OnInnerObjectStatusChanged(null);
				OnInnerObjectFieldsChanged(null, GetFields());
			}
		}
		public bool Initialized => myInnerObject != null && myInnerObject.Initialized;

		public bool IsSnapshot
		{
			get { return myInnerObject != null ? myInnerObject.IsSnapshot : this.myIsSnapshot; }
			set
			{
				myIsSnapshot = value;
				if (myInnerObject != null)
					myInnerObject.IsSnapshot = value;
			}
		}

		public void Refresh()
		{
			if (myInnerObject != null)
				myInnerObject.Refresh();
		}
		public event FieldsChangedDelegate FieldsChangedEvent;
		/// <summary>
		/// While unresolved, the kit's field list is returned, so callers still see a field set.
		/// </summary>
		public RecordField[] GetFields()
		{
			if (myInnerObject == null)
				return myKit.GetFields();
			return myInnerObject.GetFields();
		}
		/// <summary>
		/// SYMBOL always returns the proxy's own SymbolName, even after resolution. DISPSYMBOL does
		/// the same only while unresolved, and every other field reads UndefinedValue until the
		/// inner record exists.
		/// </summary>
		public object ReadField(RecordField field)
		{
			if(field == StandardRecordFields.SYMBOL)
				return mySymbolName;
			if(field == StandardRecordFields.DISPSYMBOL && myInnerObject == null)
				return mySymbolName;
			if (myInnerObject == null)
				return field.UndefinedValue;
			return myInnerObject.ReadField(field);
		}

		/// <summary>
		/// The resolver listener and the inner object are unsubscribed and the inner object is
		/// released; with no inner object nothing is released here.
		/// </summary>
		protected override void dispose()
		{
			if (myResolver != null)
				myResolver.StatusChangedEvent -= new StatusChanged(onResolver_StatusChanged);
			if (myInnerObject != null)
			{
				myInnerObject.StatusChangedEvent -= new StatusChanged(OnInnerObjectStatusChanged);
				myInnerObject.FieldsChangedEvent -= new FieldsChangedDelegate(OnInnerObjectFieldsChanged);
				myInnerObject.DecrementRefCount();
			}
		}
		/// <summary>
		/// This is called with a null source and reads myInnerObject directly, so it must only run
		/// once the inner object is set.
		/// </summary>
		void OnInnerObjectStatusChanged(StatusSource source)
		{
			SetStatus(myInnerObject.StatusCode, myInnerObject.StatusDescription);
		}

		void OnInnerObjectFieldsChanged(Record record, RecordField[] changedFields)
		{
			if (FieldsChangedEvent != null)
				FieldsChangedEvent(this, changedFields);
		}
	}
    /// <summary>
    /// Follows the same resolve-then-wrap pattern as the record proxy, but does no extra field read
    /// and announces a name change once resolution completes.
    /// </summary>
    class ELJIRErgonomicNameProxy : RefCountedStatusSource, ErgonomicName
    {
		IIDAPIDataSource myDataSource;
		IIDAPIResolver myResolver;
		ELJKit myKit;
		ErgonomicName myInnerObject;
		SymbolName mySymbolName;
		bool myIsSnapshot;
		public ELJIRErgonomicNameProxy(ELJKit kit, IIDAPIDataSource dataSource, SymbolName symbolName, bool isSnapshot) : base(StatusCode.Downloading, new SimpleStatusDescription("Resolving Expiration"))
		{
			mySymbolName = symbolName;
			myIsSnapshot = isSnapshot;
			myKit = kit;
			myDataSource = dataSource;

			if (myDataSource.IsIDAPISymbolResolved(mySymbolName.Decoded))
			{
				myInnerObject = myKit.GetErgonomicNameFor(mySymbolName, myIsSnapshot, false, true);
				OnInnerObjectStatusChanged(null);
				myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerObjectStatusChanged);
				myInnerObject.ErgonomicNameChanged += new ErgonomicNameChanged(OnInnerObjectErgonomicNameChanged);
			}
			else
			{
				SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Resolving symbol"));
				myResolver = myDataSource.GetIDAPIResolver(mySymbolName.Decoded);
				myResolver.StatusChangedEvent += new StatusChanged(onResolver_StatusChanged);
			}
		}

		private void onResolver_StatusChanged(StatusSource source)
		{
			if (myResolver.StatusCode == StatusCode.Downloading)
				return;
			if (myDataSource.IsIDAPISymbolResolved(mySymbolName.Decoded))
			{
				myResolver.StatusChangedEvent -= new StatusChanged(onResolver_StatusChanged);
				myInnerObject = myKit.GetErgonomicNameFor(mySymbolName, myIsSnapshot, false, true);
				myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerObjectStatusChanged);
				myInnerObject.ErgonomicNameChanged += new ErgonomicNameChanged(OnInnerObjectErgonomicNameChanged);
				OnInnerObjectStatusChanged(null);
				// Passing this makes no difference, because the handler ignores its argument and
				// always raises the event with the proxy as the sender.
				OnInnerObjectErgonomicNameChanged(this);
			}
		}
		public bool IsSnapshot
		{
			get { return myInnerObject != null ? myInnerObject.IsSnapshot : this.myIsSnapshot; }
			set
			{
				myIsSnapshot = value;
				if (myInnerObject != null)
					myInnerObject.IsSnapshot = value;
			}
		}

		/// <summary>
		/// Before resolution, ShortName and LongName are both the symbol's Decoded string, so the
		/// two names are equal until the inner object exists.
		/// </summary>
		public string ShortName => myInnerObject == null ? mySymbolName.Decoded : myInnerObject.ShortName;

		public string LongName => myInnerObject == null ? mySymbolName.Decoded : myInnerObject.LongName;

		public void Refresh()
		{
			if (myInnerObject != null)
				myInnerObject.Refresh();
		}
		public event ErgonomicNameChanged ErgonomicNameChanged;

		/// <summary>
		/// The order matches the record proxy: the resolver listener is detached first, then the
		/// inner name's handlers, and then its reference is released.
		/// </summary>
		protected override void dispose()
		{
			if (myResolver != null)
				myResolver.StatusChangedEvent -= new StatusChanged(onResolver_StatusChanged);
			if (myInnerObject != null)
			{
				myInnerObject.StatusChangedEvent -= new StatusChanged(OnInnerObjectStatusChanged);
				myInnerObject.ErgonomicNameChanged -= new ErgonomicNameChanged(OnInnerObjectErgonomicNameChanged);
				myInnerObject.DecrementRefCount();
			}
		}
		/// <summary>
		/// The source argument is unused, and myInnerObject must already be set when this runs.
		/// </summary>
		void OnInnerObjectStatusChanged(StatusSource source)
		{
			SetStatus(myInnerObject.StatusCode, myInnerObject.StatusDescription);
		}

		void OnInnerObjectErgonomicNameChanged(ErgonomicName source)
		{
			if (ErgonomicNameChanged != null)
				ErgonomicNameChanged(this);
		}
	}
}
