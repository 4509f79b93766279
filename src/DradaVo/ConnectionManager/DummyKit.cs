/*
 * Stands in for a real data kit: every record, time series, iterator, data range, format, name,
 * currency and time zone lookup gets a placeholder object that holds no market data. Most
 * placeholders derive from RefCountedStatusSource and start with StatusCode.Error and an "Error"
 * description, so consumers see a failed source rather than valid empty data. The only state the
 * kit keeps is its connection status, which SetConnectionStatus replaces and announces through
 * ConnectionStatusChanged. Throttling and similar settings return fixed values and ignore
 * assignments.
 */
using System;
using System.Collections.Generic;
using CommonUtility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;
using DORLABEX.Common.Processors;

using EvbeRix;
using RenviRio;

namespace DradaVo.ConnectionManager
{
	internal class DummyKit : Kit, IConnectionStatus
	{
        /// <summary>
        /// Starts as NotConnectedStandingBy with a matching text until SetConnectionStatus is called.
        /// </summary>
        private EConnectionStatus myConnectionStatus = EConnectionStatus.NotConnectedStandingBy;
        /// <summary>
        /// SetConnectionStatus writes the same text into this field and the description field, so
        /// the two never differ.
        /// </summary>
        private string myConnectionStatusString = "Not Connected (Standing By)";
        private string myConnectionStatusDescription = "Not Connected (Standing By)";

        public DummyKit() 
		{
		}
		
		#region RecordFacet Members

		/// <summary>
		/// A new DummyRecord is built on every call and nothing is cached, so two calls for the
		/// same symbol give distinct objects.
		/// </summary>
		public Record GetRecordFor(SymbolName symbol)
		{
			return new DummyRecord(symbol);
		}

        /// <summary>
        /// isSnapshot is ignored, so this gives the same result as the one-argument overload.
        /// </summary>
        public Record GetRecordFor(SymbolName symbol, bool isSnapshot)
		{
            return new DummyRecord(symbol);
		}

		public bool ThrottleRecordUpdates { get { return false; } set {}}

		/// <summary>
		/// forWhen, ag and exactTime are ignored; only the symbol reaches the record.
		/// </summary>
		public Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Aggregation ag, bool exactTime)
		{
            return new DummyRecord(symbol);
		}
		
		public Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag, DateTime forWhen, int index, bool fillForward)
		{
            return new DummyRecord(symbol);
		}

        /// <summary>
        /// These kit-level fields come from ELJRecord.AllFields and differ from the four fields a
        /// DummyRecord reports for itself.
        /// </summary>
        public RecordField[] GetFields()
		{
            return ELJRecord.AllFields;
		}

		/// <summary>
		/// Nothing in this class raises FieldsChanged.
		/// </summary>
		public event Action FieldsChanged;
		
		#endregion

		#region	TimeSeriesFacet Members


		public TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
		{
			return new DummyTimeSeries(symbol);
		}

		/// <summary>
		/// The range arguments are not stored, so the returned series reports MinValue times and -1
		/// bars, not what was requested.
		/// </summary>
		public HistoryTimeSeries GetHistoryTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties, DateTime startTime, DateTime endTime, int nBars)
		{
			return new DummyTimeSeries(symbol);
		}

		/// <summary>
		/// Only the aggregation decides the list; the symbol is ignored, and the list can differ
		/// from DummyTimeSeries.Fields, which holds only Close.
		/// </summary>
		public TimeSeriesField[] GetFieldsFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
		{
			return ELJTimeSeriesUtils.GetFieldsFor(timeSeriesProperties.Aggregation);
		}
		
		public ServerDataRange GetDataRangeFor(SymbolName symbol, Aggregation ag)
		{
			return new DummyDataRange(symbol, ag);
		}

		public string GetMultiTimeRefList()
		{
			return "";
		}

		public string GetAdditionalFieldsForSymbol(string symbol, string exchange)
		{
			return "";
		}

		public string GetTickFieldsForSymbol(string symbol, string exchange)
		{
			return "";
		}

		/// <summary>
		/// Returns null, so callers must handle a missing default field.
		/// </summary>
		public TimeSeriesField GetDefaultFieldFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
		{
			return null;
		}

		public SessionTimes GetSessionTimes(SymbolName symbol, int nSession)
		{
			// All four session values are zero and nSession is ignored.
			return new SessionTimes(0, 0, 0, 0);
		}

		public bool ThrottleTimeSeriesUpdates { get { return false; } set {}}
		/// <summary>
		/// Always reads 10; the setter discards its value.
		/// </summary>
		public int TimeSeriesUpdatesPerSecond { get { return 10; } set {}}
		public bool GaplessIntraday { get { return true; } set {}}
		public bool UseCloseOnlyForDailyBars { get { return false; } set {}}
		public bool FixSettleRange { get { return false; } set {}}

		#endregion

		#region SymbolInfoFacet Members

		public LiveFormatDef GetFormatDefFor(SymbolName s)
		{
			return new DummyLiveFormatDef();
		}

		public ErgonomicName GetErgonomicNameFor(SymbolName s)
		{
			return new DummyErgonomicName();
		}

		public TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s)
		{
			return new DummyTimeZoneOffset();
		}

		public LiveFormatDef GetFormatDefFor(SymbolName s, bool isSnapshot)
		{
			return new DummyLiveFormatDef();
		}

		public ErgonomicName GetErgonomicNameFor(SymbolName s, bool isSnapshot)
		{
			return new DummyErgonomicName();
		}

		public TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s, bool isSnapshot)
		{
			return new DummyTimeZoneOffset();
		}

		public bool IsQuotesOnlySymbol(SymbolName s)
		{
			return false;
		}

		/// <summary>
		/// Makes no lookup: the callback is handed to MessageQueuePoster.Post with an empty
		/// case-insensitive dictionary instead of being invoked here, so no symbol ever gets an
		/// alias.
		/// </summary>
		public void RequestAliasesFor(IEnumerable<string> symbols, bool forRoots, Action<Dictionary<string, string>> callback)
		{
			var response = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
			MessageQueuePoster.Post(callback, response);
		}

		public CurrencyCode GetCurrency(SymbolName s)
		{
			return new DummyCurrencyCode();
		}

		#endregion

		#region CommonUtility.ISymbolResolverSource Members

		/// <summary>
		/// Fixed prefix for the ISymbolResolverSource member.
		/// </summary>
		public string KitPrefix { get { return "DK"; } }

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
		}

		#endregion


        #region CommonUtility.IConnectionStatus Members

		public EConnectionStatus ConnectionStatus 
		{
			get
			{
                return myConnectionStatus;
			}
		}

		/// <summary>
		/// All three status fields are updated before the event is raised, so handlers that read
		/// ConnectionStatusString already see the new text. The event fires even when the status is
		/// unchanged, and is skipped when nobody is subscribed.
		/// </summary>
		public void SetConnectionStatus(EConnectionStatus status, string statusDesc)
		{
			myConnectionStatus = status;
			myConnectionStatusString = statusDesc;
            myConnectionStatusDescription = statusDesc;
			if (ConnectionStatusChanged != null)
				ConnectionStatusChanged(this, myConnectionStatus);
		}
        
        public string ConnectionStatusString
        {
            get
            {
                return myConnectionStatusString;
            }
        }

        public string ConnectionStatusDescription
        {
            get
            {
                return myConnectionStatusDescription;
            }
        }

        public event ConnectionStatusChangedEvent ConnectionStatusChanged;

		#endregion

    }

	/// <summary>
	/// Record whose status is Error from construction; it carries only the symbol.
	/// </summary>
	public class DummyRecord : RefCountedStatusSource, Record
	{
		private SymbolName mySymbol;
		public DummyRecord(SymbolName symbol) 
            : base(StatusCode.Error, new DalleZo.Avalanche.Utility.SimpleStatusDescription("Error"))
		{
			mySymbol = symbol;
		}

		#region Record Members

		/// <summary>
		/// A new four-field array is built on each call, but ReadField returns undefined for all of
		/// these fields.
		/// </summary>
		public RecordField[] GetFields()
		{
			return new RecordField[] {
                StandardRecordFields.OPEN,
                StandardRecordFields.HIGH,
                StandardRecordFields.LOW,
                StandardRecordFields.CLOSE
                };
		}

		/// <summary>
		/// Only SYMBOL, which is not in the GetFields list, returns a real value; reading CLOSE,
		/// for example, gives Value.GetUndefinedFor with CLOSE's FieldType.
		/// </summary>
		public object ReadField(RecordField field)
		{
			if (field == StandardRecordFields.SYMBOL)
				return mySymbol;
            return DalleZo.Avalanche.Value.GetUndefinedFor(field.FieldType);
		}

		public event FieldsChangedDelegate FieldsChangedEvent;

		#endregion


        protected override void dispose()
		{
		}

        /// <summary>
        /// Reports true even though the status is Error.
        /// </summary>
        public bool Initialized { get { return true; } }

        public bool IsSnapshot
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public void Refresh()
        {

        }
    }

	/// <summary>
	/// History series with no bars and Error status; the symbol argument is discarded.
	/// </summary>
	public class DummyTimeSeries : RefCountedStatusSource, HistoryTimeSeries
	{
        public DummyTimeSeries(SymbolName symbol)
            : base(StatusCode.Error, new DalleZo.Avalanche.Utility.SimpleStatusDescription("Error"))
		{
		}

        protected override void dispose()
		{
		}

        #region HistoryTimeSeries Members

        public DateTime RequestedStartTime
        {
            get { return DateTime.MinValue; }
        }

        public DateTime RequestedEndTime
        {
            get { return DateTime.MinValue; }
        }

        /// <summary>
        /// -1 together with the MinValue start and end times means no request range was kept.
        /// </summary>
        public int RequestedNBars
        {
            get { return -1; }
        }

        /// <summary>
        /// The returned iterator can never move, and every field it reads is undefined or a
        /// sentinel.
        /// </summary>
        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            return new DummyTSIterator();
        }

        public event BarsInRangeChanged BarsInRangeChanged;

        #endregion

        #region TimeSeries Members

        public event FieldsChanged FieldsChanged;

        /// <summary>
        /// Always true.
        /// </summary>
        public bool Expired
        {
            get { return true; }
        }

        public TimeSeriesDataInfo GetDataInfo()
        {
            return new TimeSeriesDataInfo(DateTime.MinValue, DateTime.MinValue, true, 0);
        }

        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            return new DummyTimeIterator();
        }

        #endregion

        #region Timeline Members

        public Aggregation GetAggregation()
        {
            // Daily regardless of the aggregation the caller asked for.
            return Aggregation.Daily;
        }

        public CanonicalSession[] GetSessions()
        {
            return new CanonicalSession[] { };
        }

        public event TimelineIdentityChanged TimelineIdentityChanged;

        public event TimelineChanged TimelineChanged;

        public event LastTimeChanged LastTimeChanged;

        public event FirstTimeChanged FirstTimeChanged;

        /// <summary>
        /// The identity is the instance itself, so no two DummyTimeSeries share an identity.
        /// </summary>
        public object GetIdentity()
        {
            return this;
        }

        public DateTime LastTime
        {
            get { return DateTime.MinValue; }
        }

        public DateTime FirstTime
        {
            get { return DateTime.MinValue; }
        }

        public bool HasFirstTime
        {
            get { return false; }
        }

        #endregion

        #region FieldCollection Members

        /// <summary>
        /// A new array holding only Close is built on each read, matching DefaultField.
        /// </summary>
        public TimeSeriesField[] Fields
        {
            get { return new TimeSeriesField[] { StandardFields.Close }; }
        }

        public TimeSeriesField DefaultField
        {
            get { return StandardFields.Close; }
        }

        #endregion

    }
	/// <summary>
	/// Iterator over an empty series: Increment and Decrement always fail, IsAtHead is always true,
	/// and Time is MinValue.
	/// </summary>
	public class DummyTSIterator : TimeSeriesIterator
	{
		public DummyTSIterator()
		{
		}
		public bool Increment()
		{
			return false;
		}

		public bool Decrement()
		{
			return false;
		}

		public bool IsAtHead()
		{
			return true;
		}

		public DateTime Time { get { return DateTime.MinValue; } }

		public object ReadField(TimeSeriesField field)
		{
            return DalleZo.Avalanche.Value.GetUndefinedFor(field.FieldType);
		}

		/// <summary>
		/// The int, long and double readers return int.MinValue, long.MinValue and NaN as their
		/// no-value sentinels.
		/// </summary>
		public int ReadIntField(TimeSeriesField field)
		{
			return int.MinValue;
		}

		public long ReadLongField(TimeSeriesField field)
		{
			return long.MinValue;
		}

		public double ReadDoubleField(TimeSeriesField field)
		{
			return double.NaN;
		}

		/// <summary>
		/// There is no position to copy, so a new instance is equivalent.
		/// </summary>
		public TimeSeriesIterator MakeCopy()
		{
			return new DummyTSIterator();
		}
	}

	/// <summary>
	/// Time iterator whose moves do nothing, so Time stays MinValue however often it is moved.
	/// </summary>
	public class DummyTimeIterator : TimeIterator
	{
		public DummyTimeIterator()
		{
		}

        public void Increment()
		{
		}

        public void Decrement()
		{
		}

		public DateTime Time { get { return DateTime.MinValue; } }

		public TimeIterator MakeCopy()
		{
			return new DummyTimeIterator();
		}
    }

	/// <summary>
	/// Not reference counted; it implements the status members itself and keeps only the
	/// aggregation.
	/// </summary>
	public class DummyDataRange : ServerDataRange
	{
		private Aggregation myAggregation;

		/// <summary>
		/// The symbol parameter is discarded.
		/// </summary>
		public DummyDataRange(SymbolName symmbol, Aggregation ag)
		{
            myAggregation = ag;
		}

        #region ServerDataRange Members

        public Aggregation Aggregation
	    {
	        get
	        {
                return myAggregation;
	        }
	    }

		public DateTime FirstDateTime
	    {
            get { return DateTime.MinValue; }
	    }

		public DateTime LastDateTime
	    {
            get { return DateTime.MinValue; }
	    }

		#endregion

		#region StatusSource Members

        public StatusCode StatusCode { get { return StatusCode.Error; } }

        /// <summary>
        /// A new description object is built on every read.
        /// </summary>
        public StatusDescription StatusDescription { get { return new DalleZo.Avalanche.Utility.SimpleStatusDescription("Error"); } }

		/// <summary>
		/// Never raised, because the status never changes.
		/// </summary>
		public event StatusChanged StatusChangedEvent;

		#endregion
	}

	public class DummyLiveFormatDef : RefCountedStatusSource, LiveFormatDef
	{
        public DummyLiveFormatDef()
            : base(StatusCode.Error, new DalleZo.Avalanche.Utility.SimpleStatusDescription("Error"))
        {
        }

        protected override void dispose()
        {
        }

        #region LiveFormatDef Members

        public FormatDefinition FormatDef
	    {
	        get
	        {
                // A new definition is built on each read from fixed arguments and does not depend
                // on any symbol.
                return new FormatDefinition(PriceFormatType.Standard, 2, 1, 1, 1);
	        }
	    }

		public event FormatDefChanged FormatDefChanged;

		public bool IsSnapshot
		{
			get
			{
				return false;
			}
			set
			{

			}
		}

        public void Refresh()
        {

        }

		#endregion
	}
	
	
	public class DummyErgonomicName : RefCountedStatusSource, ErgonomicName
	{
		public DummyErgonomicName() 
            : base(StatusCode.Error, new DalleZo.Avalanche.Utility.SimpleStatusDescription("Error"))
		{
		}

		protected override void dispose()
		{
		}

		#region ErgonomicName Members

		/// <summary>
		/// Both names are empty strings.
		/// </summary>
		public string ShortName { get { return ""; } }
		public string LongName { get { return ""; } }
		
		public event ErgonomicNameChanged ErgonomicNameChanged;

		public bool IsSnapshot
		{
			get
			{
				return false;
			}
			set
			{
 
			}
		}

        public void Refresh()
        {

        }

		#endregion
	}

	public class DummyCurrencyCode : RefCountedStatusSource, CurrencyCode
	{
		public DummyCurrencyCode() 
            : base(StatusCode.Error, new DalleZo.Avalanche.Utility.SimpleStatusDescription("Error"))
		{
		}

		protected override void dispose()
		{
		}

		#region CurrencyCode Members

		/// <summary>
		/// The currency is always an empty string.
		/// </summary>
		public string Currency { get { return ""; } }

		public event CurrencyCodeChanged CurrencyCodeChanged;

        public bool IsSnapshot
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public void Refresh()
        {

        }

		#endregion
	}

	public class DummyTimeZoneOffset : RefCountedStatusSource, TimeZoneOffset
	{
		public DummyTimeZoneOffset() 
            : base(StatusCode.Error, new DalleZo.Avalanche.Utility.SimpleStatusDescription("Error"))
		{
		}

		protected override void dispose()
		{
		}

		#region TimeZoneOffset Members

		/// <summary>
		/// Zero for any time, so every symbol is treated as having no offset from UTC.
		/// </summary>
		public TimeSpan GetOffsetFromUTC(DateTime t)
		{
            return TimeSpan.Zero;
		}

		public event TimeZoneOffsetChanged TimeZoneOffsetChanged;

        public bool IsSnapshot
        {
            get
            {
                return false;
            }
            set
            {

            }
        }

        public void Refresh()
        {

        }

		#endregion
	}
}
