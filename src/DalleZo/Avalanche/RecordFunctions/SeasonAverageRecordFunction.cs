/*
 * Builds a live price record that averages the contracts a resolver picks for a root, year and
 * season, and exposes it to expressions as a data source. SeasonAverageRecordDataSource owns a
 * SeasonAverageSymbolsResolver. Whenever the resolver is Ok, at construction or after one of its
 * status or symbol events, the source builds a fresh SeasonAverageRecord over the expired and
 * active symbols. It swaps that record into a SeasonAverageRecordProxy and rebuilds the ergonomic
 * name and tooltip. SeasonAverageRecord listens to one underlying record per symbol and recomputes
 * plain averages of their prices on each change. The proxy gives callers one stable Record across
 * rebuilds, forwarding the inner record's events and falling back to the source's status until an
 * inner record exists. Lifetimes are managed with IncrementRefCount and DecrementRefCount.
 */
using System;
using System.Windows.Forms;
using DalleZo.Utility;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.KitSupport;
using CommonUtility;

namespace DalleZo.Avalanche.RecordFunctions
{
	/// <summary>
	/// This function wrappers a SeasonAverageRecord for use in expressions.
	/// </summary>
	[Serializable]
	public class SeasonAverageRecordDataSource : RefCountedStatusSource, RecordDataSource
	{
		// streamed
		private Kit myKit;
		// streamed
		private string myRoot;

		// streamed
		private int myYear;

		// streamed
		private ESeason mySeason;
		// streamed
		private bool myUseExpired;
		

		// streamed
		private SeasonAverageSymbolsResolver myResolver;

		// streamed
		private SeasonAverageRecordProxy myRecord;

        // streamed
        private SimpleErgonomicName myErgonomicName;

        // streamed
        private string myToolTipText = "";

		/// <summary>
		/// The base status starts as Downloading until the resolver settles. The root is
		/// upper-cased with the invariant culture and passed through SymbolName.Decoded, so the
		/// resolver and every generated name see that normalized form.
		/// </summary>
		public SeasonAverageRecordDataSource(Kit kit, string root, int year, ESeason season, bool useExpired) : base(StatusCode.Downloading, new SimpleStatusDescription("Resolving"))
        {
            myKit = kit;
			myRoot = new SymbolName(root.ToUpper(System.Globalization.CultureInfo.InvariantCulture)).Decoded;
			myYear = year;
			mySeason = season;
			myUseExpired = useExpired;

            myResolver = new SeasonAverageSymbolsResolver(myKit, myRoot, myYear, mySeason);
			myResolver.StatusChangedEvent += new StatusChanged(OnResolverStatusChanged);
			myResolver.SymbolsChanged += new SeasonAverageSymbolsResolver.SymbolsChangedDelegate(OnResolverSymbolsChanged);

			// If the resolver is not Ok yet, the record is built later from
			// OnResolverStatusChanged.
			if(myResolver.StatusCode == StatusCode.Ok)
				InitializeDataSource();
        }

        #region RecordDataSource Members

        /// <summary>
        /// The proxy is created lazily, so a caller can take the record before any symbols are
        /// resolved and keep it across rebuilds. Each call adds one reference for the caller,
        /// separate from the one this source releases in dispose.
        /// </summary>
        public Record GetRecord()
        {
			if(myRecord == null)
				myRecord = new SeasonAverageRecordProxy(this);
            
			myRecord.IncrementRefCount();
			return myRecord;
        }

        public LiveFormatDef GetFormatDef()
        {
			// should be the same for all the symbols, since they all have the same expiration fulfilment and rollover
			return myResolver.GetFormatDef();
        }

        public ErgonomicName GetErgonomicName()
        {
			// Both names get the same text, e.g. function name, then "(", root, ", ", year, ")".
			// If InitializeDataSource ran first, the object already exists and carries the symbol
			// formula instead.
			if(myErgonomicName == null)
				myErgonomicName = new SimpleErgonomicName(SeasonAverageSymbolsResolver.SeasonToFunctionName(mySeason, myUseExpired) + "(" + myRoot + ", " + myYear.ToString() + ")", SeasonAverageSymbolsResolver.SeasonToFunctionName(mySeason, myUseExpired) + "(" + myRoot + ", " + myYear.ToString() + ")", StatusCode.Ok);

			
			// Every call adds a reference that the caller must release.
			myErgonomicName.IncrementRefCount();
			return myErgonomicName;
        }

        public TimeZoneOffset GetTimeZoneOffset()
        {
			return myResolver.GetTimeZoneOffset();
        }

		/// <summary>
		/// Returns the tool tip.
		/// </summary>
		/// <returns>Eg: "(Abc + Def + Fgh ) / 3"</returns>
		public string ToolTipText
		{
			get { return myToolTipText; }
		}

		#endregion

        /// <summary>
        /// Handlers are removed before the resolver is released, so a late resolver event cannot
        /// rebuild a record on a disposed source. After that, the source drops its own references
        /// to the name and the proxy.
        /// </summary>
        protected override void dispose()
        {
			if(myResolver != null)
			{
				myResolver.StatusChangedEvent -= new StatusChanged(OnResolverStatusChanged);
				myResolver.SymbolsChanged -= new SeasonAverageSymbolsResolver.SymbolsChangedDelegate(OnResolverSymbolsChanged);
				myResolver.DecrementRefCount();
				myResolver = null;
			}

			if(myErgonomicName != null)
			{
				myErgonomicName.DecrementRefCount();
				myErgonomicName = null;
			}

			if(myRecord != null)
			{
				myRecord.DecrementRefCount();
				myRecord = null;
			}
        }

		/// <summary>
		/// This may run many times, once per resolver change. Each run builds a new
		/// SeasonAverageRecord and swaps it into the same proxy, so records already returned by
		/// GetRecord stay valid. The name object is also updated in place, not replaced.
		/// </summary>
		private void InitializeDataSource()
		{
			// this function creates the record, and sets it in the proxy.
			// So, it should never be called unless the myResolver.StatusCode is SC_SUCCESS
			if(myResolver.StatusCode != StatusCode.Ok)
				return;

			DalleZo.Avalanche.RecordSuite.Record seasonAverageRecord;

			if(myUseExpired)
			{
				// first check if any of our symbols available
				if(myResolver.ActiveSymbols.Length == 0 && myResolver.ExpiredSymbols.Length == 0)
				{
					// The proxy keeps whatever inner record an earlier run gave it; only this
					// source's status changes.
					SetStatus(StatusCode.Error, new SimpleStatusDescription("No mathcing symbols"));
					return;
				}

				// create the record
				seasonAverageRecord = new SeasonAverageRecord(myKit, myResolver.ExpiredSymbols, myResolver.ActiveSymbols);
				if(myRecord == null)
					myRecord = new SeasonAverageRecordProxy(this);

				myRecord.SetRecord(seasonAverageRecord);
				// SetRecord takes its own reference, so the reference held here is released and
				// the proxy alone keeps the record alive.
				seasonAverageRecord.DecrementRefCount();

				// create the new ergonimic name
				string algorithmDesc = "(";

				// Builds the formula shown as the second name. For example, expired {A, B} and
				// active {C} give "(A + B + C) / 3".
				if(myResolver.ExpiredSymbols.Length != 0)
				{
					for(int i = 0; i < myResolver.ExpiredSymbols.Length - 1; i++)
						algorithmDesc += myResolver.ExpiredSymbols[i] + " + ";

					algorithmDesc += myResolver.ExpiredSymbols[myResolver.ExpiredSymbols.Length - 1];
				}

				if(myResolver.ActiveSymbols.Length != 0)
				{
					if(algorithmDesc.Length > 2)
						algorithmDesc += " + ";

					for(int i = 0; i < myResolver.ActiveSymbols.Length - 1; i++)
						algorithmDesc += myResolver.ActiveSymbols[i] + " + ";

					algorithmDesc += myResolver.ActiveSymbols[myResolver.ActiveSymbols.Length - 1];
				}
				// The divisor counts both arrays, matching the number of records
				// SeasonAverageRecord divides by.
				algorithmDesc += ") / " + (myResolver.ExpiredSymbols.Length + myResolver.ActiveSymbols.Length).ToString();
			
				// The name may not exist yet if GetErgonomicName was never called. SetNames
				// changes the existing object rather than creating a new one.
				if(myErgonomicName == null)
					myErgonomicName = new SimpleErgonomicName("", "");
			
				myErgonomicName.SetNames(SeasonAverageSymbolsResolver.SeasonToFunctionName(mySeason, myUseExpired) + "(" + myRoot + ", " + myYear.ToString() + ")", algorithmDesc);
			}
			else
			{
				// first check if any of our symbols available
				if(myResolver.ActiveSymbols.Length == 0)
				{
					SetStatus(StatusCode.Error, new SimpleStatusDescription("All symbols have expired"));
					return;
				}
				
				// An empty expired array means only live contracts are averaged.
				seasonAverageRecord = new SeasonAverageRecord(myKit, new string[0], myResolver.ActiveSymbols);
				if(myRecord == null)
					myRecord = new SeasonAverageRecordProxy(this);

				myRecord.SetRecord(seasonAverageRecord);
				seasonAverageRecord.DecrementRefCount();

				// create the new ergonimic name
				string algorithmDesc = "(";

				for(int i = 0; i < myResolver.ActiveSymbols.Length - 1; i++)
					algorithmDesc += myResolver.ActiveSymbols[i] + " + ";

				// For example, active {C, D} gives "(C + D) / 2".
				algorithmDesc += myResolver.ActiveSymbols[myResolver.ActiveSymbols.Length - 1] + ") / " + myResolver.ActiveSymbols.Length.ToString();
			
				if(myErgonomicName == null)
					myErgonomicName = new SimpleErgonomicName("", "");
			
				myErgonomicName.SetNames(SeasonAverageSymbolsResolver.SeasonToFunctionName(mySeason, myUseExpired) + "(" + myRoot + ", " + myYear.ToString() + ")", algorithmDesc);
			}

			// Tooltip and Ok status are set last, after the record and name are in place. Status
			// listeners, including the proxy through OnParentDSStatusChanged, therefore see a
			// finished state.
			SetToolTipText();
			SetStatus(StatusCode.Ok, new SimpleStatusDescription(StatusCode.Ok));
		}


        /// <summary>
        /// Any status other than Error goes to InitializeDataSource, which returns at once unless
        /// the resolver is Ok.
        /// </summary>
        private void OnResolverStatusChanged(StatusSource source)
        {
			if(myResolver.StatusCode == StatusCode.Error)
				SetStatus(StatusCode.Error, myResolver.StatusDescription);
			else
				InitializeDataSource();
        }

        private void OnResolverSymbolsChanged()
        {
			InitializeDataSource();
        }

		/// <summary>
		/// Rebuilds the formula with a space before the closing parenthesis, and counts expired
		/// symbols only when myUseExpired is set. For example, active {C, D} gives "(C + D ) / 2".
		/// It runs only after InitializeDataSource has confirmed at least one symbol, so the count
		/// is never zero here.
		/// </summary>
		void SetToolTipText()
		{
			string toolTipText = "(";
			if(myUseExpired && myResolver.ExpiredSymbols.Length > 0)
			{
				for(int i = 0; i < myResolver.ExpiredSymbols.Length - 1; i++)
					toolTipText += myResolver.ExpiredSymbols[i] + " + ";
					
				toolTipText += myResolver.ExpiredSymbols[myResolver.ExpiredSymbols.Length - 1];
			}
			if(myResolver.ActiveSymbols.Length > 0)
			{
				// A length above 1 means expired symbols were already appended after "(", so a
				// separator is needed.
				if(toolTipText.Length > 1)
					toolTipText += " + ";
					
				for(int i = 0; i < myResolver.ActiveSymbols.Length - 1; i++)
					toolTipText += myResolver.ActiveSymbols[i] + " + ";
					
				toolTipText += myResolver.ActiveSymbols[myResolver.ActiveSymbols.Length - 1];
			}
			
			toolTipText += " ) / " + ((myUseExpired ? myResolver.ExpiredSymbols.Length : 0) + myResolver.ActiveSymbols.Length).ToString();
			
			myToolTipText = toolTipText;

		}
	}

	/// <summary>
	/// A SeasonAverageRecord takes an array of symbols, calculate a weighted average;
	/// </summary>
	[Serializable]
	internal class SeasonAverageRecord : RefCountedStatusSource, DalleZo.Avalanche.RecordSuite.Record
	{
        private Kit myKit;
		private string[] myExpiredSymbols;
		private string[] myActiveSymbols;

		/// <summary>
		/// Combines the status of every underlying record. ReadField and the recompute both return
		/// early unless this is Ok.
		/// </summary>
		private volatile CompositeStatus myStatus;
		/// <summary>
		/// Holds expired records first, then active ones, in the same order as the two symbol
		/// arrays.
		/// </summary>
		private DalleZo.Avalanche.RecordSuite.Record[] myRecords;

        private double myOpen;
        private double myHigh;
        private double myLow;
        private double myLast;
        private double myChange;
        private double myRecent;
        private DateTime myLastTime;

        /// <summary>
        /// Expired symbols get daily historic records and active symbols get live records. Each one
        /// is added to the composite status and subscribed for field changes.
        /// </summary>
        public SeasonAverageRecord(Kit kit, string[] expiredSymbols, string[] activeSymbols) : base(StatusCode.Downloading, new SimpleStatusDescription(StatusCode.Downloading))
        {
            myKit = kit;
            myExpiredSymbols = expiredSymbols;
			myActiveSymbols = activeSymbols;

            // All values stay NaN or undefined until the first successful recompute.
            myOpen = myHigh = myLow = myLast = myChange = myRecent = double.NaN;
            myLastTime = Value.UndefinedDateTime;

			myStatus = new CompositeStatus();

			// set up records;
			this.myRecords = new DalleZo.Avalanche.RecordSuite.Record[myExpiredSymbols.Length + myActiveSymbols.Length];
			for(int i = 0; i < myExpiredSymbols.Length; i++)
			{
				myRecords[i] = ((RecordFacet)myKit).GetHistoricRecordFor(new SymbolName(myExpiredSymbols[i]), Value.UndefinedDateTime, DalleZo.Avalanche.TimeSeriesSuite.Aggregation.Daily, false);
				myStatus.Add(myRecords[i]);
				myRecords[i].FieldsChangedEvent += new FieldsChangedDelegate(this.OnRecordFieldsChangedEvent);
			}

			for(int i = 0; i < myActiveSymbols.Length; i++)
			{
				myRecords[myExpiredSymbols.Length + i] = ((RecordFacet)myKit).GetRecordFor(new SymbolName(myActiveSymbols[i]));
				myStatus.Add(myRecords[myExpiredSymbols.Length + i]);
				myRecords[myExpiredSymbols.Length + i].FieldsChangedEvent += new FieldsChangedDelegate(this.OnRecordFieldsChangedEvent);
			}

			myStatus.StatusChangedEvent += new StatusChanged(this.OnCompositeStatusChanged);

			// If every underlying record is already Ok, the composite may never raise a change
			// event. The averages are therefore computed here directly.
			if(myStatus.StatusCode == StatusCode.Ok)
			{
				OnCompositeStatusChanged(myStatus);
			}
        }

        #region Record Members

        public RecordField[] GetFields()
        {
            return new RecordField[] {StandardRecordFields.OPEN, StandardRecordFields.HIGH, StandardRecordFields.LOW, StandardRecordFields.LAST, StandardRecordFields.NET_CHANGE, StandardRecordFields.LAST_TIME, StandardRecordFields.RECENT};
        }

        public event FieldsChangedDelegate FieldsChangedEvent;

        public bool Initialized
        {
            get { return true; }
        }

        public bool IsSnapshot
        {
            get { return false; }
            set { return; }
        }

        public void Refresh()
        {
        }

        #endregion

        /// <summary>
        /// Every underlying record is unsubscribed and released. The array is then replaced with an
        /// empty one so later loops over it do nothing.
        /// </summary>
        protected override void dispose()
        {
			myStatus.RemoveAll();

			for(int i = 0; i < myRecords.Length; i++)
			{
				myRecords[i].FieldsChangedEvent -= new FieldsChangedDelegate(this.OnRecordFieldsChangedEvent);
				myRecords[i].DecrementRefCount();
			}
			
			myRecords = new Record[] {};
        }

		/// <summary>
		/// Returns undefined values of the field's type until the composite status is Ok. LAST and
		/// RECENT both return the same averaged value.
		/// </summary>
		public object ReadField(RecordField field)
		{
			if(myStatus.StatusCode != StatusCode.Ok)
				return Value.GetUndefinedFor(field.FieldType);

			if(field == StandardRecordFields.OPEN)
				return new Price(myOpen);
			else if(field == StandardRecordFields.HIGH)
				return new Price(myHigh);
			else if(field == StandardRecordFields.LOW)
				return new Price(myLow);
			else if(field == StandardRecordFields.LAST)
				return new Price(myLast);
			else if(field == StandardRecordFields.RECENT)
				return new Price(myRecent);
			else if(field == StandardRecordFields.NET_CHANGE)
				return new Price(myChange);
			else if(field == StandardRecordFields.LAST_TIME)
				return myLastTime;
			
			return Value.GetUndefinedFor(field.FieldType);
		}

		/// <summary>
		/// An undefined time counts as absent, so the other value wins. If both are undefined, the
		/// result is undefined.
		/// </summary>
		private DateTime maxDateTime(DateTime dt1, DateTime dt2)
		{
			if(Value.IsUndefined(dt1))
				return dt2;
			if(Value.IsUndefined(dt2))
				return dt1;

			return dt1 > dt2 ? dt1 : dt2;
		}

		/// <summary>
		/// Every average is recomputed from all records, whichever record changed. The arguments
		/// are ignored, which is why OnCompositeStatusChanged can pass nulls. Each underlying
		/// RECENT feeds the averaged last price; the LAST field is not read. For example, RECENT
		/// values 10, 11 and 15 give myLast = 12.
		/// </summary>
		private void OnRecordFieldsChangedEvent(DalleZo.Avalanche.RecordSuite.Record record, RecordField[] changedFields)
		{
			if(myStatus.StatusCode != StatusCode.Ok)
				return;

            double open = 0, high = 0, low = 0, last = 0, change = 0;
			DateTime lastTime = Value.UndefinedDateTime;

			for(int i = 0; i < myRecords.Length; i++)
			{
				open += (double)(Price)myRecords[i].ReadField(StandardRecordFields.OPEN);
				high += (double)(Price)myRecords[i].ReadField(StandardRecordFields.HIGH);
				low += (double)(Price)myRecords[i].ReadField(StandardRecordFields.LOW);
				last += (double)(Price)myRecords[i].ReadField(StandardRecordFields.RECENT);
				change += (double)(Price)myRecords[i].ReadField(StandardRecordFields.NET_CHANGE);
				lastTime = maxDateTime(lastTime, (DateTime)myRecords[i].ReadField(StandardRecordFields.LAST_TIME));
			}

			// Each sum is divided by the record count. InitializeDataSource builds this record
			// only when it has at least one symbol.
			myOpen = open / myRecords.Length;
			myHigh = high / myRecords.Length;
			myLow = low / myRecords.Length;
			myLast = last / myRecords.Length;
			myRecent = myLast;
			myChange = change / myRecords.Length;
			myLastTime = lastTime;

			// Listeners are told every field changed, because every average was rewritten.
			if(FieldsChangedEvent != null)
				FieldsChangedEvent(this, GetFields());
		}

		/// <summary>
		/// Values are recomputed before the status is passed on, so a listener reacting to Ok reads
		/// current averages.
		/// </summary>
		private void OnCompositeStatusChanged(StatusSource source)
		{
			OnRecordFieldsChangedEvent(null, null);
			SetStatus(myStatus.StatusCode, myStatus.StatusDescription);
		}
	}

	/// <summary>
	/// Stands in for the current SeasonAverageRecord so callers keep one object while the data
	/// source swaps inner records. It holds one reference on its inner record.
	/// </summary>
	[Serializable]
	internal class SeasonAverageRecordProxy : RefCountedImpl, StatusSource, DalleZo.Avalanche.RecordSuite.Record, System.Runtime.Serialization.IDeserializationCallback
	{
		private DalleZo.Avalanche.RecordSuite.Record myInnerObject = null;
		private SeasonAverageRecordDataSource myParentDS;

		/// <summary>
		/// Until an inner record exists, the parent's status changes are forwarded as this proxy's
		/// own.
		/// </summary>
		public SeasonAverageRecordProxy(SeasonAverageRecordDataSource parentDS)
		{
			myParentDS = parentDS;

			myParentDS.StatusChangedEvent += new StatusChanged(OnParentDSStatusChanged);
		}


		/// <summary>
		/// Handloving of re-subscribing to events & unsubscribing from events is done here for streaming purposes.
		/// </summary>
		protected virtual void SubscribeToEventsOnDeserialization()
		{
			EventBinder.Bind(this, typeof(SeasonAverageRecordProxy));
		}

		/// <summary>
		/// Handloving of re-subscribing to events & unsubscribing from events is done here for streaming purposes.
		/// </summary>
		protected virtual void OnDeserialization()
		{
			// After deserialization, the reference on the inner record is taken again and the
			// inner-record handlers are rebound through EventBinder.
			if(myInnerObject != null)
			{
				myInnerObject.IncrementRefCount();
				// now subscribe to events
				SubscribeToEventsOnDeserialization();
			}
		}

		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender)
		{
			OnDeserialization();
		}


		#region Simple API

		/// <summary>
		/// Sets this record to proxy a new inner record.
		/// </summary>
		/// <remarks>This object takes its own reference on the provided inner object and releases the previous one.</remarks>
		/// <param name="record">The inner record to wrapper.</param>
		public void SetRecord(DalleZo.Avalanche.RecordSuite.Record record)
		{
			// Setting the current record again returns early, with no change to references or
			// events.
			Param.NotNull(record);
			if(myInnerObject == record)
				return;

			// With no previous inner record, the old status counts as Error. The first inner
			// record to arrive already Ok therefore raises a status event.
			StatusCode prevStatusCode = (myInnerObject == null) ? StatusCode.Error : myInnerObject.StatusCode;

			// remvove old inner object
			if(myInnerObject != null)
			{
				// Handlers are unbound before the reference is released, so the old record's
				// events no longer reach this proxy.
				EventBinder.Unbind(this, typeof(SeasonAverageRecordProxy));
				myInnerObject.DecrementRefCount();
				myInnerObject = null;
			}

			// create a new one
			if(record != null)
			{
				record.IncrementRefCount();
				myInnerObject = record;

				// Rebinds the handlers marked ListensTo to the new inner record.
				EventBinder.Bind(this, typeof(SeasonAverageRecordProxy));
			}

			// send out change events as appropriate
			if(FieldsChangedEvent != null && myInnerObject != null)
				FieldsChangedEvent(this, myInnerObject.GetFields());

			if(StatusChangedEvent != null && myInnerObject != null && myInnerObject.StatusCode != prevStatusCode)
				OnInnerStatusChanged(this);
		}

		#endregion

		public virtual RecordField[] GetFields()
		{
			if(myInnerObject == null)
				return new RecordField[] {};

			return myInnerObject.GetFields();
		}

		public virtual object ReadField(RecordField field)
		{
			if(myInnerObject == null)
				return Value.GetUndefinedFor(field.FieldType);
			
			return myInnerObject.ReadField(field);
		}

		// delegate which the concretee implements to receive notifications of changes of the templatized type
		public event FieldsChangedDelegate FieldsChangedEvent;

		/////////////
		// The events which need propagating
		//
		[ListensTo("myInnerObject", "FieldsChangedEvent")]
		public void OnFieldsChanged(DalleZo.Avalanche.RecordSuite.Record record, RecordField[] changedFields)
		{
			if(FieldsChangedEvent != null)
				FieldsChangedEvent(this, changedFields);
		}

		/////////////
		// Accessors which need to expose publicly where possible
		//
		public bool Initialized
		{
			get { return myInnerObject.Initialized; }
		}

		public bool IsSnapshot
		{
			get { return myInnerObject.IsSnapshot; }
			set { myInnerObject.IsSnapshot = value; }
		}

		public void Refresh()
		{
			myInnerObject.Refresh();
		}

		#region StatusSource Members

		/// <summary>
		/// Before any inner record exists, status comes from the parent data source.
		/// </summary>
		public DalleZo.Avalanche.StatusCode StatusCode
		{
			get 
			{ 
				// poor mans binding on start, kinda
				if(myInnerObject == null)
					return myParentDS.StatusCode;

				return myInnerObject.StatusCode;
			}
		}

		public StatusDescription StatusDescription
		{
			get 
			{ 
				// poor mans binding on start, kinda
				if(myInnerObject == null)
					return myParentDS.StatusDescription;

				return myInnerObject.StatusDescription;
			}
		}
		#endregion

		// delegate which the concretee implements to receive notifications of status change of myInnerObject
		public event StatusChanged StatusChangedEvent;

		/////////////
		// The events which need propagating
		//
		[ListensTo("myInnerObject", "StatusChangedEvent")]
		public void OnInnerStatusChanged(DalleZo.Avalanche.StatusSource s)
		{
			if (StatusChangedEvent != null)
				StatusChangedEvent(this);
		}

		/// <summary>
		/// Frees the wrapped inner object.
		/// </summary>
		protected override void dispose()
		{
			// this objects were intialized by whom-ever created this object. This object only wrappers the inner.
			if(myInnerObject != null)
			{
				// do not call dispose on inner object - must be done externally
				EventBinder.Unbind(this, typeof(SeasonAverageRecordProxy));
				myInnerObject.DecrementRefCount();
				myInnerObject = null;
			}
		}

		internal DalleZo.Avalanche.RecordSuite.Record BaseRecord
		{
			get { return myInnerObject; }
		}

		/// <summary>
		/// Once an inner record is set, its status events are forwarded through
		/// OnInnerStatusChanged instead, so this handler stays quiet.
		/// </summary>
		private void OnParentDSStatusChanged(StatusSource source)
		{
			// if there is an inerface that we are wrappering, then it (instead of us) will be firing these events
			if(myInnerObject == null && StatusChangedEvent != null)
				StatusChangedEvent(this);
		}
	}
}
