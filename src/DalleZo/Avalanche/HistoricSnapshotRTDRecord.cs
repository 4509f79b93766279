/*
 * Builds a one-off snapshot of historic time-series data for a list of symbol.field requests, and
 * publishes it as an XML string or as data-table and progress handles. The constructor parses each
 * request into symbol and field parts with units and currencies, groups the fields under kit
 * symbol names, gets a HistoricTimeRTDRecord from the factory and subscribes to its field and
 * status events. Each FieldsChanged from that record updates the cached progress string, rebuilds
 * the response through createResponse or createDataTableResponses, and raises this record's own
 * FieldsChangedEvent. Once the record reports Ok with all series ready, or reports Error, the
 * status is set to Ok. The record is then unsubscribed and its reference count dropped, so later
 * reads return the cached response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CommonUtility;
using CommonUtility.Logger;
using CU.ShMem;
using DORLABEX.Base.TimeSeries;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using CU;
using StatusChanged = DalleZo.Avalanche.StatusChanged;
using System.Reflection;

namespace DalleZo.Avalanche
{
	/// <summary>
	/// Returns a snapshot, as XML, of the data held in a HistoricTimeRTDRecord.
	/// Snapshots are filled to datetimes retrieved by the TimelineSpec of the record.
	/// 
	/// The lifetime of this record is limited: Once the snapshot is complete, the record
	/// releases the underlying historic record.
	/// </summary>
	public class HistoricSnapshotRTDRecord : RefCountedStatusSource, Record, IdentifiedObject
	{
		/// <summary>
		/// Aggregation of the requested bars, set once in the constructor and passed to the
		/// historic record factory.
		/// </summary>
		[LoggableInvariant]
		Aggregation myAggregation;
		/// <summary>
		/// Fill option; null is passed to the factory as it is.
		/// </summary>
		[LoggableInvariant]
		EFillOption? myFill;
		/// <summary>
		/// Falls back to DayOfWeekMask.ALL when the caller passes null.
		/// </summary>
		[LoggableInvariant]
		DayOfWeekMask myDowMask;
		/// <summary>
		/// Falls back to TimeOfDayRange.FULL when the caller passes null.
		/// </summary>
		[LoggableInvariant]
		TimeOfDayRange myIntradayTimeRange;
		[LoggableInvariant]
		MonthMask myMonthMask;
		[LoggableInvariant]
		String myTimeRefType;
		[LoggableInvariant]
		TimelineSpec myTimeline;
		[LoggableInvariant]
		TimeRangeSpec myTimeRange;
		/// <summary>
		/// Compared with "python" by both serializers to turn on per-symbol entitlement checks and
		/// field type names.
		/// </summary>
		[LoggableInvariant]
		String myClientID;
		/// <summary>
		/// True exactly when a reply builder was supplied; selects the handle-based data-table
		/// output everywhere instead of the cached XML string.
		/// </summary>
		[LoggableInvariant]
		bool myUseDataTable;

		IForexManager forexManager;
		/// <summary>
		/// Converts field values between a field's intrinsic unit and the unit asked for by a
		/// postfix, in both serializers.
		/// </summary>
		IUnitManager unitManager;
		/// <summary>
		/// Cached XML returned by ReadField for XmlSnapshot; createResponse sets it to empty when
		/// no usable times exist yet.
		/// </summary>
		String myResponse = string.Empty;

		//for backwards compatibility
		//this controlls the HFI periodic update on historic charts
		private DateTime lastFirstBar = DateTime.MinValue;
		/// <summary>
		/// Pipe-separated progress text of the form prefix|total|current|rows|message. Index 4 is
		/// read whenever there is more than one segment, so any such string needs at least five
		/// segments; for example fireInitialStatus gives total, current and rows of -1.
		/// </summary>
		private string myProgressString;

		/// <summary>
		/// First segment of every progress string built by this class.
		/// </summary>
		public const string ProgressPrefix = "__PROGRESS__";
		public const string FilenamePrefix = "__FILENAME__";
		/// <summary>
		/// Output field in XML mode; its value is the cached myResponse string.
		/// </summary>
		public static readonly RecordField XmlSnapshot = new RecordField(@"XmlSnapshot", "X", typeof(String));
		public static readonly RecordField JsonSnapshot = new RecordField(@"JsonSnapshot", "J", typeof(String));
		private TVarRecord myInfoBuilder;
		/// <summary>
		/// Data-table field whose value is a handle on myInfoBuilder, which holds the Total,
		/// Current, MinRows and Message entries.
		/// </summary>
		public static readonly RecordField FHProgressRecord = new RecordField(@"Progress", "P", typeof(FlatHandle));
		private TTimeSeriesReplyBuilder myReplyBuilder;
		/// <summary>
		/// Data-table field whose value is a handle on myReplyBuilder, filled with cells by
		/// writeTimeSeriesToDataTable.
		/// </summary>
		public static readonly RecordField FHDataTable = new RecordField(@"DataTable", "D", typeof(FlatHandle));
		private List<string> myForexCodes;
		/// <summary>
		/// Created only when at least one request has a postfix unit and its symbol has no cast
		/// unit; the constructor subscribes to it and dispose decrements its reference count.
		/// </summary>
		private UnitScaleRates myUnitScaleRates;
		/// <summary>
		/// Underlying historic record; releaseRecord sets it to null, after which the handlers and
		/// response builders return early.
		/// </summary>
		private HistoricTimeRTDRecord myRecord;
		/// <summary>
		/// Copy of the caller's requests; ReadField joins it for the SYMBOL field, and the
		/// serializers parse it again to decide field order.
		/// </summary>
		private List<string> mySymbolsWithFields;
		Kit myKit;
		/// <summary>
		/// Starts in Downloading status. Each request is split around its last '.' into a symbol
		/// part and a field part, and both parts are parsed as ItemWithUnitOfMeasure. The first
		/// notification is posted through MessageQueuePoster rather than raised here, so it runs
		/// outside the constructor.
		/// </summary>
		public HistoricSnapshotRTDRecord(Kit kit, IList<string> symbolsWithFields, EFillOption? fillOpt, DayOfWeekMask dowMask, Aggregation aggregation, TimeOfDayRange intradayTimeRange, MonthMask monthMask, String timeRefType, TimelineSpec timeline, TimeRangeSpec timeRange, String clientID=null, TTimeSeriesReplyBuilder replyBuilder = null, TVarRecord infoBuilder=null)
			:base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
		{
			// Gives each instance the next ID from the shared helper for this type.
			ID = IdentifiedObjectHelpers<HistoricSnapshotRTDRecord>.GetNextID();
			mySymbolsWithFields = new List<string>(symbolsWithFields);

			// Maps each distinct parsed symbol to its distinct parsed fields, so duplicate
			// requests collapse through ItemWithUnitOfMeasure equality.
			Dictionary<ItemWithUnitOfMeasure, List<ItemWithUnitOfMeasure>> _kitSymbolnameFields = new Dictionary<ItemWithUnitOfMeasure, List<ItemWithUnitOfMeasure>>();

			myForexCodes = new List<string>();
			// The cast needs the kit to implement ForexAndUnitConversionFacet; any other kit
			// throws InvalidCastException here.
			ForexAndUnitConversionFacet bg = (ForexAndUnitConversionFacet)kit;
			forexManager = bg.GetForexConversion();
			unitManager = bg.GetUnitConversion();

			// Collects the symbol items whose units must come from UnitScaleRates.
			List<string> uoms = new List<string>();

			foreach (string fieldWithCMA in symbolsWithFields)
			{
				string[] fieldWithCMA_split = fieldWithCMA.SplitAroundLastSeparator('.');

				// Only the symbol part is unescaped; the field part is used exactly as split.
				fieldWithCMA_split[0]=CommonUtility.StringUtility.UnescapePunctuation(fieldWithCMA_split[0]);
                ItemWithUnitOfMeasure symbolWithCMA = new ItemWithUnitOfMeasure(fieldWithCMA_split[0].Trim());
                string field = fieldWithCMA_split[1].Trim();

                ItemWithUnitOfMeasure fieldUoM = new ItemWithUnitOfMeasure(field);

				if (!_kitSymbolnameFields.ContainsKey(symbolWithCMA))
					_kitSymbolnameFields[symbolWithCMA] = new List<ItemWithUnitOfMeasure>();

				if (!_kitSymbolnameFields[symbolWithCMA].Contains(fieldUoM))
					_kitSymbolnameFields[symbolWithCMA].Add(fieldUoM);

				// A symbol with a cast unit is left out because serialization uses castUnit
				// directly in that case and asks myUnitScaleRates only when no cast unit is
				// present.
				if (!symbolWithCMA.hasCastUnit && (fieldUoM.hasPostfixUnit || symbolWithCMA.hasPostfixUnit))
                    if (!uoms.Contains(symbolWithCMA.item))
                        uoms.Add(symbolWithCMA.item);
			}

			myKit = kit;
			myAggregation = aggregation;
			myFill = fillOpt;
			myDowMask = dowMask ?? DayOfWeekMask.ALL;
			myIntradayTimeRange = intradayTimeRange ?? TimeOfDayRange.FULL;
			myMonthMask = monthMask;
			myTimeRefType = timeRefType;
			myTimeline = timeline;
			myTimeRange = timeRange;
			myClientID = clientID;
			myReplyBuilder = replyBuilder;
			myInfoBuilder = infoBuilder;
			myUseDataTable = (replyBuilder != null);
			
			// The rates are looked up during serialization through GetSymbolUnit; the handler only
			// detaches itself once their status leaves Downloading.
			if (uoms.Count > 0)
			{
				myUnitScaleRates = UnitScaleRates.GetUnitScaleRate(myKit, uoms);
				myUnitScaleRates.StatusChangedEvent += uscf_StatusChangedEvent;
			}

			// uomSymbols keeps kit names in first-seen order for the request string.
			// kitFieldNamesByUOM joins the field items for each kit name, so two parsed symbols
			// that map to the same kit name share one field set.
			List<string> uomSymbols = new List<string>();
			Dictionary<string, HashSet<string>> kitFieldNamesByUOM = new Dictionary<string, HashSet<string>>();
			foreach (var symbolWithCMA in _kitSymbolnameFields)
			{
				// prePostFix gathers the distinct postfix units of this symbol's fields, and
				// preFix gathers the bare field items; duplicates in preFix vanish later in the
				// HashSet.
				List<string> fieldList_prePostFix = new List<string>();
				List<string> fieldList_postFix = new List<string>();
				List<string> fieldList_preFix = new List<string>();

				foreach (var field_withCUA in symbolWithCMA.Value)
				{
					if (!string.IsNullOrWhiteSpace(field_withCUA.postfixUnit) && !(fieldList_prePostFix.Contains(field_withCUA.postfixUnit)))
						fieldList_prePostFix.Add(field_withCUA.postfixUnit);
					
					fieldList_preFix.Add(field_withCUA.item);
				}

				// Distinct postfix currencies across this symbol's fields, passed with the units
				// to build the kit name.
				List<string> currencyList = new List<string>();
				foreach (var field_withCUA in symbolWithCMA.Value)
				{
					if (!string.IsNullOrWhiteSpace(field_withCUA.postfixCurrency) && !(currencyList.Contains(field_withCUA.postfixCurrency)))
						currencyList.Add(field_withCUA.postfixCurrency);
				}

				string kitStr = symbolWithCMA.Key.getKitUoMSymbolName(currencyList, fieldList_prePostFix);

				if (!uomSymbols.Contains(kitStr))
				{
					uomSymbols.Add(kitStr);
					kitFieldNamesByUOM[kitStr] = new HashSet<string>(fieldList_preFix);
				}
				else
					kitFieldNamesByUOM[kitStr].UnionWith(fieldList_preFix);
			}

			// Kit names are escaped and joined with ';' into one request string; the cast needs
			// the factory to return a HistoricTimeRTDRecord, or it throws.
			myRecord = (HistoricTimeRTDRecord)HistoricRTDRecordFactory.Instance.GetHistoricTimeRecordFor(String.Join(";", uomSymbols.Select(x => CommonUtility.StringUtility.EscapePunctuation(x))), myAggregation, myFill, myDowMask, myIntradayTimeRange, myMonthMask, myTimeRefType, myTimeline, myTimeRange, null, true, kitFieldNamesByUOM, false);
			
            myRecord.SetFidAll = true;
			myRecord.FieldsChangedEvent += myRecord_FieldsChangedEvent;
			myRecord.StatusChangedEvent += myRecord_StatusChangedEvent;
			// If the record is already past Downloading, the fields-changed handler is posted at
			// once so the snapshot can finish without waiting for a new event. Otherwise only the
			// initial progress status is posted.
			if (myRecord.StatusCode != StatusCode.Downloading)
			{
				Log.Debug("Snapshot record already data ready");
				MessageQueuePoster.Post(new FieldsChangedDelegate(myRecord_FieldsChangedEvent), new Object[] { myRecord, null });
			}
			else
			{
				MessageQueuePoster.Post(new Action(() => fireInitialStatus()));
			}
		}

		/// <summary>
		/// Status is otherwise ignored, because the rates are only read later during serialization.
		/// </summary>
		void uscf_StatusChangedEvent(StatusSource source)
		{
			if (source.StatusCode != StatusCode.Downloading)
			{
				(source as UnitScaleRates).StatusChangedEvent -= uscf_StatusChangedEvent;
			}
		}

		/// <summary>
		/// Only Error is forwarded. This record takes the same status and raises its output field,
		/// and ReadField then answers with createErrorResponse. Every other change is handled
		/// through FieldsChanged.
		/// </summary>
		void myRecord_StatusChangedEvent(StatusSource source)
		{
			if (source.StatusCode == StatusCode.Error)
			{
                SetStatus(source.StatusCode, source.StatusDescription);
				if (myUseDataTable)
					FieldsChangedEvent?.Invoke(this, new RecordField[] { FHDataTable });
				else
					FieldsChangedEvent?.Invoke(this, new RecordField[] { XmlSnapshot });
			}
		}

        public int ID { get; private set; }

		#region Public Interface

		/// <summary>
		/// Callback gets called whenever a field changes.
		/// </summary>
		/// <remarks>
		/// This is important: The callback may be called from some arbitrary thread.
		/// </remarks>
		public event FieldsChangedDelegate FieldsChangedEvent;

		/// <summary>
		/// Runs from the message queue and returns if the status changed in the meantime. In XML
		/// mode it builds a progress-only document, and null arguments are harmless because
		/// progressOnly skips every use of them. In data-table mode it raises an empty field array.
		/// </summary>
		private void fireInitialStatus()
		{
			if (StatusCode != StatusCode.Downloading)
				return;
			myProgressString = $"{ProgressPrefix}|{-1}|{-1}|{-1}|Request received on the publisher";


			if (myUseDataTable)
			{
				FieldsChangedEvent?.Invoke(this, new RecordField[] {});
			}
			else
			{
				myResponse = this.serializeTimeSeriesToXml(null, null, null, true);
				FieldsChangedEvent?.Invoke(this, new RecordField[] { XmlSnapshot });
			}
		}

		/// <summary>
		/// Rebuilds myResponse from the current state of the underlying record and updates the
		/// cached progress string in calendar merge mode.
		/// </summary>
		private void createResponse()
		{
			var record = myRecord;

			if (record == null)
			{
				return;
			}

			if (record.CurrentTimes == null || record.CurrentTimes.Count == 0)
			{
				// By precedence this reads (Times empty and status not Ok) or no series, inside
				// the null check; any of these clears the response.
				if (record.Times == null || (record.Times.Count == 0 && StatusCode != StatusCode.Ok || record.SecurityTimeSeriesList.Count == 0))
				{
					myResponse = string.Empty;
					return;
				}
			}

			var timeSeriesList = record.SecurityTimeSeriesList;

			DateTime firstBar = DateTime.MinValue;
			List<DateTime> times;
			// When Ok, every time is used and firstBar stays MinValue. Otherwise firstBar is the
			// point from which all loading series have data. For example, with two downloading
			// series whose last timeline entries are 10:05 and 10:20, firstBar is 10:20 and only
			// times at or after 10:20 are kept.
			if (StatusCode == StatusCode.Ok)
				times = (record.DateTimes ?? record.CurrentTimes).ToList();
			else
			{
				// A non-error series with no bar yet means nothing can be shown, so the times list
				// is left empty.
				if (timeSeriesList.Any(ts => ts.StatusCode != StatusCode.Error && ts.RangedTimeSeries.FirstBarArrived == DateTime.MinValue))
				{
					firstBar = DateTime.MinValue;
				}
				else if (timeSeriesList.Any((ts => ts.StatusCode == StatusCode.Downloading)))
				{
					// DefaultIfEmpty yields one null when every series is in Error, and the lambda
					// maps it to MinValue.
					firstBar = timeSeriesList.Where(ts => ts.StatusCode != StatusCode.Error).DefaultIfEmpty().Max(ts => ts == null ? DateTime.MinValue : ts.Timeline != null && ts.Timeline.Count > 0 ? ts.Timeline[ts.Timeline.Count - 1] : ts.RangedTimeSeries.FirstBarArrived);
				}
				else
				{
					firstBar = (record.DateTimes ?? record.CurrentTimes).DefaultIfEmpty(DateTime.MinValue).Min();
				}

				times =
					firstBar == DateTime.MinValue
						? new List<DateTime>()
						: (record.DateTimes ?? record.CurrentTimes).Where(dt => dt >= firstBar).ToList();
			}


			// With calendar merging and a cached progress string, total (index 1) and message
			// (index 4) are kept while current and rows are recomputed. For example,
			// "__PROGRESS__|100|-1|-1|ABC" with distance 40 and 250 current times becomes
			// "__PROGRESS__|100|40|250|ABC".
			if (record.Timeline.Merge == MergingStrategy.Calendar && !String.IsNullOrEmpty(myProgressString))
			{
				string[] progressInfo = myProgressString.Split(new char[] {'|'});

				var tot = int.Parse(progressInfo[1]);

				var currentDist =
					firstBar == DateTime.MinValue || times.Count == 0
						? 0
						: record.calculateDistance(firstBar, times[times.Count - 1]);
                
				var nxtSym = progressInfo[4];

				myProgressString = $"{ProgressPrefix}|{tot}|{currentDist}|{record.CurrentTimes.Count}|{String.Join(";", new String[] {nxtSym})}"; 
			}
            
			// Times are passed newest-first, and the serializer reverses them again for the
			// Timeline element. On the first partial build firstBar and lastFirstBar are both
			// MinValue, so only progress is emitted.
			myResponse = this.serializeTimeSeriesToXml(Enumerable.Reverse(times).ToList(), timeSeriesList, mySymbolsWithFields, firstBar == lastFirstBar && StatusCode != StatusCode.Ok, myClientID);
            lastFirstBar = firstBar; //for backwards compatibility

        }

		/// <summary>
		/// Copies progress into the Total, Current, MinRows and Message entries of myInfoBuilder,
		/// and any non-null argument replaces the parsed segment. Callers invoke it only when
		/// myProgressString is non-empty, since Split is called on it directly.
		/// </summary>
		private void writeProgressStringToProgressRecord(int? total, int? current, int? minRows, string msg = null)
		{
			string[] progressInfo = myProgressString.Split(new char[] { '|' });
			// A string without '|' sets every count to 0 and stores the one-element split array as
			// the message.
			if (progressInfo.Length == 1)
			{
				myInfoBuilder.Set(@"Total", new TScalar<int>(0));
				myInfoBuilder.Set(@"Current", new TScalar<int>(0));
				myInfoBuilder.Set(@"MinRows", new TScalar<int>(0));
				myInfoBuilder.Set(@"Message", progressInfo);
				return;
			}

			// Since the historic time record class and the snapshot class are separate classes, the info contained within myProgressString (currently), saved off
			// at the end of the last FieldsChanged event (which called createResponse), is what is read here.  This means that the progress string read here, is a
			// cached version of what the last FieldsChanged event seen (which was the last one with progress string data), had in it.

			var totalProgress = total ?? int.Parse(progressInfo[1]);
			// For example, "__PROGRESS__|100|-1|-1|ABC" with current 40 and minRows 250 gives
			// Total 100, Current 40, MinRows 250 and Message "ABC".
			var currentProgress = current ?? int.Parse(progressInfo[2]);
			var currentMinRows = minRows ?? int.Parse(progressInfo[3]);
			var nextSymbols = msg ?? progressInfo[4];

			myInfoBuilder.Set(@"Total", new TScalar<int>(totalProgress));
			myInfoBuilder.Set(@"Current", new TScalar<int>(currentProgress));
			myInfoBuilder.Set(@"MinRows", new TScalar<int>(currentMinRows));
			myInfoBuilder.Set(@"Message", nextSymbols);
		}

		//switches the new response format
		private void createDataTableResponses(bool statusOnly)
		{
			// Uses the same time selection as createResponse but clears nothing when data is
			// missing; the previous handles keep their contents.
			var record = myRecord;

			if (record == null)
			{
				return;
			}

			if (record.CurrentTimes == null || record.CurrentTimes.Count == 0)
			{
				if (record.Times == null || (record.Times.Count == 0 && StatusCode != StatusCode.Ok || record.SecurityTimeSeriesList.Count == 0))
				{
					return;
				}
			}

			var timeSeriesList = record.SecurityTimeSeriesList;

			DateTime firstBar = DateTime.MinValue;
			List<DateTime> times;
			if (StatusCode == StatusCode.Ok)
				times = (record.DateTimes ?? record.CurrentTimes).ToList();
			else
			{
				if (timeSeriesList.Any(ts => ts.StatusCode != StatusCode.Error && ts.RangedTimeSeries.FirstBarArrived == DateTime.MinValue))
				{
					firstBar = DateTime.MinValue;
				}
				else if (timeSeriesList.Any((ts => ts.StatusCode == StatusCode.Downloading)))
				{
					firstBar = timeSeriesList.Where(ts => ts.StatusCode != StatusCode.Error).DefaultIfEmpty().Max(ts => ts == null ? DateTime.MinValue : ts.Timeline != null && ts.Timeline.Count > 0 ? ts.Timeline[ts.Timeline.Count - 1] : ts.RangedTimeSeries.FirstBarArrived);
				}
				else
				{
					firstBar = (record.DateTimes ?? record.CurrentTimes).DefaultIfEmpty(DateTime.MinValue).Min();
				}

				times =
					firstBar == DateTime.MinValue
						? new List<DateTime>()
						: (record.DateTimes ?? record.CurrentTimes).Where(dt => dt >= firstBar).ToList();
			}
            
			// Unlike the XML path, total and message are left to the cached progress string, and
			// only current and rows are passed in.
			if (record.Timeline.Merge == MergingStrategy.Calendar && !String.IsNullOrEmpty(myProgressString))
			{
				var currentDist =
					firstBar == DateTime.MinValue || times.Count == 0
						? 0
						: record.calculateDistance(firstBar, times[times.Count - 1]);

				writeProgressStringToProgressRecord(null, currentDist, record.CurrentTimes.Count);
			}

			// statusOnly is true while loading is not done, so cells are written only on the final
			// call.
			if (!statusOnly)
				this.writeTimeSeriesToDataTable(Enumerable.Reverse(times).ToList(), timeSeriesList, mySymbolsWithFields, firstBar == lastFirstBar && StatusCode != StatusCode.Ok, myClientID);

			lastFirstBar = firstBar; //for backwards compatibility
		}

		/// <summary>
		/// Runs on each change of the underlying record, both from its events and from the
		/// constructor's posted call.
		/// </summary>
		void myRecord_FieldsChangedEvent(Record record, RecordField[] changedFields)
		{
			if (myRecord == null)
			{
				return;
			}

			Log.Debug(this, "record FieldsChanged");
			// The previous progress text is saved so that listeners are notified only when it
			// actually changes.
			string progressString = myProgressString;
			// Cleared first so that, once all series are ready, responses carry no progress
			// element.
			myProgressString = null;

			if (!myRecord.AllTimeSeriesReady)
			{
				// While loading, the record supplies its progress text as a string in its BAR_TIME
				// field; without one there is nothing new to report.
				myProgressString = myRecord.ReadField(StandardRecordFields.BAR_TIME) as String;

				if (String.IsNullOrEmpty(myProgressString))
					return;

				// Parses the progress string and breaks it up.
				writeProgressStringToProgressRecord(null, null, null);

			}

			// Done means Ok with every series ready and at least one series present, or Error.
			bool done = (myRecord.StatusCode == StatusCode.Ok && myRecord.AllTimeSeriesReady && myRecord.SecurityTimeSeriesList.Count > 0);
			done = done || myRecord.StatusCode == StatusCode.Error;
			if (done)
			{
				Log.Info(this, "Data is ready");
				// Set before the responses are built so they take the Ok branch and use all times.
				SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
			}

			if (myUseDataTable)
			{
				createDataTableResponses(!done);
				
				// Progress listeners hear only real changes, and the data table is announced only
				// once loading is done.
				if (myProgressString != progressString)
					FieldsChangedEvent?.Invoke(this, new[] { FHProgressRecord });

				if (done)
					FieldsChangedEvent?.Invoke(this, new[] { FHDataTable });
			}
			else
			{
				createResponse();
				// In XML mode one field carries both progress and data, so it is raised for either
				// reason.
				if (done || myProgressString != progressString)
					FieldsChangedEvent?.Invoke(this, new[] { XmlSnapshot });
			}

			if (done)
			{
				// Released only after the responses are built, because the builders read myRecord.
				releaseRecord();
			}
		}

		/// <summary>
		/// Override of the base dispose hook; gives up the historic record if it is still held, and
		/// the UnitScaleRates reference when one was created.
		/// </summary>
		override protected void dispose()
		{
			Log.Debug(this, "Dispose");
			releaseRecord();
			if (myUnitScaleRates != null)
			{
				myUnitScaleRates.DecrementRefCount();
			}
		}

		/// <summary>
		/// The null check and reset make repeated calls harmless, whether from completion or from
		/// dispose.
		/// </summary>
		private void releaseRecord()
		{
			if (myRecord != null)
			{
				myRecord.FieldsChangedEvent -= myRecord_FieldsChangedEvent;
				myRecord.DecrementRefCount();
				myRecord = null;
			}
		}

		/// <summary>
		/// Returns true when this record and all Records returned by ReadField,
		/// are fully initialized.
		/// (especially, their field list).
		/// </summary>
		/// <remarks>
		/// Is this not part of the Record specification?
		/// Reason: Most likely, each record is returned as a snapshot, so no variability
		/// of fields.
		/// (So, this is irrelevant in this case).
		/// </remarks>
		public bool Initialized
		{
			// Always true; the field list never changes.
			get { return true; }
		}

		/// <summary>
		/// This record live?
		/// Or is it a snapshot?
		/// </summary>
		/// <remarks>
		/// A snapshot cannot be revitalized.
		/// </remarks>
		public bool IsSnapshot
		{
			get
			{
				// Always false, and the setter ignores the value.
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Returns the list of data fields that are offered by this record.
		/// (see also ReadField).
		/// </summary>
		/// <remarks>
		/// The list is guaranteed to be stable. (= Record, otherwise invariants).
		/// </remarks>
		public RecordField[] GetFields()
		{
			// Lists only XmlSnapshot, in both output modes.
			return new RecordField[] { XmlSnapshot };
		}

		/// <summary>
		/// Returns the data that is currently associated with the given field out of 
		/// this record. 
		/// </summary>
		/// <paramref name="field">
		/// The field must be contained in GetFields' result.
		/// </paramref>
		/// <returns>
		/// Returns the data associated with the field.
		/// 'null' if the field is not contained in this record.
		/// The type is defined by the Record implementation,
		/// e.g., for live records:
		/// String if onChange == OnChange.ReceiveUpdates
		/// double if onChange == OnChange.ReceiveUpdates_and_ConvertToDouble
		/// </returns>
		/// <remarks>
		/// If possible, a reasonable super-type of the return types should be provided,
		/// stated by the Record implementation.
		/// </remarks>
		public Object ReadField(RecordField field)
		{
            // SYMBOL is answered before the error check, so it works in any status. In Error
            // status every other field gets the error response. In data-table mode only the two
            // handle fields have values, and any other field gives FlatHandle.Null.
            if (field == StandardRecordFields.SYMBOL)
            {
                return String.Join(";", mySymbolsWithFields);
            }

			if (StatusCode == StatusCode.Error)
			{
				return this.createErrorResponse();
			}

			if (myUseDataTable)
			{
				if (field == FHProgressRecord)
					return myInfoBuilder.GetHandle(true);
				if (field == FHDataTable)
					return myReplyBuilder.GetHandle(true);

				return FlatHandle.Null;
			}

			if (field != XmlSnapshot)
			{
				return null;
			}
			Log.Debug(@"Reading field XmlSnapshot");
			if (String.IsNullOrEmpty(myProgressString))
			{
				Log.Debug(@"Returning data");
			}
			else
			{
				Log.Debug(@"Returning progress: " + myResponse);
			}

			return myResponse;
		}

		/// <summary>
		/// In data-table mode it returns a TError handle. In XML mode it clears progress and
		/// serializes an empty timeline with symbol descriptions only, because an empty times list
		/// skips the field section. After release it returns an empty string.
		/// </summary>
		private object createErrorResponse()
		{
			if (myUseDataTable)
				return new TError("Error retrieving data").GetHandle(true);

			myProgressString = null;
			var record = myRecord;
			if (record == null)
			{
				return String.Empty;
			}

			var timeSeriesList = record.SecurityTimeSeriesList;

			return
				this.serializeTimeSeriesToXml(new List<DateTime>(), timeSeriesList,
					new List<string>(), false);
		}

		/// <summary>
		/// Intentionally empty; the snapshot is not refreshed on request.
		/// </summary>
		public void Refresh()
		{
		}

		/// <summary>
		/// Plan for one requested field, built once per symbol before iterating rows: source field,
		/// currency-wrapped field, units, optional constant, caller type name, and the element that
		/// collects values.
		/// </summary>
		struct FieldInfo
		{
			public string Name;
			public TimeSeriesField TSField;
			public TimeSeriesField ForexField;
			public ItemWithUnitOfMeasure FieldWithUOM;
			public string IntrinsicUnit;
			public string ValueOverride;
			public bool IsRelativeUnit;
			public string Type;
			/// <summary>
			/// Being a reference, this element is shared by every copy of the struct, so values
			/// added through foreach copies all land in the same element.
			/// </summary>
			public System.Xml.Linq.XElement Data;
		}
		/// <summary>
		/// Produces Root holding an optional Progress element, then Timeline, SymbolDescriptions,
		/// and one Field element per requested field with a Data child of Value elements, one per
		/// row.
		/// </summary>
		private string serializeTimeSeriesToXml(List<DateTime> times, List<FilledTimeSeriesAdapter> timeSeriesList, List<string> symbolsWithFields, bool progressOnly, String clientID = null)
		{
			XDocument xDocument = new XDocument();
			xDocument.Add(new XElement(@"Root"));

			bool isPython = (clientID == "python");

			// The progress segments map to the Total, Current, CalculatedRows and NextSymbols
			// attributes; index 4 needs at least five segments.
			if (!String.IsNullOrEmpty(myProgressString))
			{
				string[] progressInfo = myProgressString.Split(new char[] { '|' });

				var nextSym = progressInfo[4];

				var totalProgress = int.Parse(progressInfo[1]);
				var currentProgress = int.Parse(progressInfo[2]);
				var currentMinRows = int.Parse(progressInfo[3]);

				XElement xuxe = new XElement(@"Progress");
				xuxe.SetAttributeValue(@"Total", totalProgress);
				xuxe.SetAttributeValue(@"Current", currentProgress);
				xuxe.SetAttributeValue(@"CalculatedRows", currentMinRows);
				xuxe.SetAttributeValue(@"NextSymbols", nextSym);
				xDocument.Element(@"Root").Add(xuxe);
			}

			if (!progressOnly)
			{

				XElement theTimes = new XElement(@"Timeline");
				// times arrives newest-first; this Enumerable.Reverse restores the original order
				// for the Timeline element.
				foreach (DateTime t in times.Reverse<DateTime>())
					theTimes.Add(new XElement(@"Time", myRecord.dateTimeToString(t)));
				xDocument.Element(@"Root").Add(theTimes);

				XElement symbolDescriptions = new XElement(@"SymbolDescriptions");

				foreach (var tsAdapter in timeSeriesList)
				{
					// The name comes from the series' kit name converted back to an item with
					// unit, and the description is the long ergonomic name or empty.
					XElement symbolDescription = new XElement(@"Symbol");
					symbolDescription.SetAttributeValue(@"Name",
						ItemWithUnitOfMeasure.getItemWithUoM_From_KitUomSymbolName(tsAdapter.SymbolName).itemWithUoM);
					string addDescirption = string.Empty;
					if (tsAdapter.RangedTimeSeries != null)
					{
						if (tsAdapter.RangedTimeSeries.ErgonomicName != null)
						{
							if (!string.IsNullOrEmpty(tsAdapter.RangedTimeSeries.ErgonomicName.LongName))
							{
								addDescirption = tsAdapter.RangedTimeSeries.ErgonomicName.LongName;
							}
						}
					}

					symbolDescription.SetAttributeValue(@"Description", addDescirption);
				
					symbolDescriptions.Add(symbolDescription);
				}

				xDocument.Element(@"Root").Add(symbolDescriptions);

				if (times.Count > 0)
				{
					// The range spans the minimum to the maximum time whatever the list order.
					var timeOrderedByTimeLst =
						times.OrderBy(dt => dt);
					TimeRangeSpec timeRange =
						new TimeRangeSpec(timeOrderedByTimeLst.First(), timeOrderedByTimeLst.Last(), 0);

					List<string> symbols = new List<string>();
					Dictionary<string, List<string>> symbolFieldNames = new Dictionary<string, List<string>>();

					foreach (string symbolWFields in symbolsWithFields)
					{
						// Requests are unescaped and upper-cased before splitting, so symbol keys
						// are upper-case, and a field asked twice for one symbol appears twice.
						string[] splitted = CommonUtility.StringUtility.UnescapePunctuation(symbolWFields.ToUpperInvariant()).SplitAroundLastSeparator('.');
						string symbol = splitted[0].Trim();
						string field = splitted[1].Trim();

						if (!symbols.Contains(symbol))
						{
							symbols.Add(symbol);
						}

						if (!symbolFieldNames.ContainsKey(symbol))
						{
							symbolFieldNames[symbol] = new List<string>();
						}

						symbolFieldNames[symbol].Add(field);
					}

					List<string> disabledPythonSymbols = new List<string>();

					foreach (string symbol in symbols)
					{
						ItemWithUnitOfMeasure symbolUoM = new ItemWithUnitOfMeasure(symbol);

						// SingleOrDefault throws if two series resolve to the same item with unit;
						// a symbol with no series produces no Field elements.
						FilledTimeSeriesAdapter tsAdapter =
							timeSeriesList.SingleOrDefault(ftsa => ItemWithUnitOfMeasure.getItemWithUoM_From_KitUomSymbolName(ftsa.SymbolName).itemWithUoM == symbolUoM.itemWithUoM);

						if (tsAdapter != null)
						{
							if (isPython)
							{
								string exchange = "";
								// Here the exchange is read only when the ergonomic name is itself
								// a Record; proxies are not unwrapped as they are in the
								// data-table path.
								if (tsAdapter.RangedTimeSeries != null && tsAdapter.RangedTimeSeries.ErgonomicName != null && tsAdapter.RangedTimeSeries.ErgonomicName is Record)
								{
									exchange = ((Record)tsAdapter.RangedTimeSeries.ErgonomicName).ReadField(StandardRecordFields.EXCHANGE) as string;
								}


								// A symbol that fails the check gets Field elements named with a
								// "<NotEnt> " prefix and empty Data.
								if (!EnablementsHandler.Instance.CheckPythonSymbol(symbolUoM.item, exchange))
								{
									disabledPythonSymbols.Add(symbol);
								}
							}

							ESignalSymbolNameSegmenter symComponents = new ESignalSymbolNameSegmenter(symbol, false);
							string root = symComponents.Root;
							// A new adapter refilled over exactly the selected times; its
							// reference count is decremented after use on both the not-entitled
							// and the normal path.
							FilledTimeSeriesAdapter newTsAdapter = new FilledTimeSeriesAdapter(tsAdapter.RangedTimeSeries, timeRange, myRecord.Fill, tsAdapter.TimeOfDay, tsAdapter.DayOfWeekMask, tsAdapter.MonthMask, tsAdapter.TimeRefType, times);

							if (myRecord == null)
								break;
							List<FieldInfo> fieldInfos = new List<FieldInfo>();
							foreach (string field in symbolFieldNames[symbol])
							{
								ItemWithUnitOfMeasure fieldUoM = new ItemWithUnitOfMeasure(field);
                                // Fields whose parse status is false get no FieldInfo and no
                                // output.
                                if (fieldUoM.status)
                                {
	                                TimeSeriesField tsField = null;
	                                String valOverride = null;

	                                switch (fieldUoM.item)
	                                { 
			                                case @"SYMBOL":
				                                valOverride = symbolUoM.item;
				                                break;
			                                case @"LAST":
				                                tsField = StandardFields.Last;
				                                break;
			                                case @"CLOSE":
				                                tsField = StandardFields.Close;
				                                break;
			                                case @"SETTLE":
				                                tsField = StandardFields.Settlement;
				                                break;
			                                case @"DATE":
			                                case @"BAR_TIME":
			                                case @"BARTIME":
				                                tsField = null;
				                                break;
			                                case @"OPENINT":
			                                case @"OPEN INTEREST":
				                                tsField = StandardFields.OpenInterest;
				                                break;
			                                default:
				                                // Any other name is looked up among the series'
				                                // fields by name and unit, and a match with an empty
				                                // name counts as not found.
				                                tsField =
					                                tsAdapter.RangedTimeSeries.Fields.SingleOrDefault(
						                                f => TimeSeriesFieldWithForex.IsEqualTSFieldAndItemWithUnitOfMeasure(f,fieldUoM));
				                                if (tsField != null)
				                                {
					                                if (String.IsNullOrEmpty(tsField.Name))
						                                tsField = null;
				                                }
				                                break;
	                                }

	                                string fieldUnit = null;
	                                bool relativeUnit = false;

	                                // A cast unit on the symbol wins over the rate lookup, and a
	                                // UnitCode on the field overrides both and also sets the
	                                // relative-unit flag.
	                                if (symbolUoM.hasUnit || fieldUoM.hasUnit)
	                                {
		                                fieldUnit = symbolUoM.hasCastUnit ? symbolUoM.castUnit : myUnitScaleRates.GetSymbolUnit(symbolUoM.item);
	                                }

	                                if (tsField != null && !String.IsNullOrWhiteSpace(tsField.UnitCode))
	                                {
		                                fieldUnit = tsField.UnitCode;
		                                relativeUnit = tsField.IsRelativeUnit;
	                                }

	                                bool fieldHasPostfix = symbolUoM.hasPostfixCurrency || fieldUoM.hasPostfixCurrency;

	                                // A requested currency wraps the field in
	                                // TimeSeriesFieldWithForex; when both symbol and field carry
	                                // one, the field's currency is used.
	                                TimeSeriesField forxField = fieldHasPostfix && tsField != null
		                                ? new TimeSeriesFieldWithForex(tsField,
			                                fieldUoM.hasPostfixCurrency
				                                ? fieldUoM.postfixCurrency
				                                : symbolUoM.postfixCurrency)
		                                : tsField;

	                                FieldInfo fInfo = new FieldInfo()
	                                {
		                                Name = symbol + "." + field,
		                                TSField = tsField,
		                                ForexField = forxField,
		                                FieldWithUOM = fieldUoM,
		                                IntrinsicUnit = fieldUnit,
		                                IsRelativeUnit = relativeUnit,
		                                ValueOverride = valOverride,
		                                Data = new XElement(@"Data")
	                                };
	                                if (isPython)
	                                {
		                                string callerType = @"string";
		                                if (tsField != null)
		                                {
			                                // FormatType is preferred over FieldType, and any
			                                // unmatched type stays "string".
			                                System.Type ft = tsField.FormatType != null ? tsField.FormatType : tsField.FieldType;
			                                if (ft == typeof(double))
				                                callerType = @"double";
			                                else if (ft == typeof(int))
				                                callerType = @"int";
			                                else if (ft == typeof(long))
				                                callerType = @"long";
			                                else if (ft == typeof(DateTime))
				                                callerType = @"datetime";
			                                else if (ft == typeof(DalleZo.Utility.Date))
				                                callerType = @"date";
                                            else if (ft == typeof(bool))
                                                callerType = @"bool";
		                                }
		                                else if (fieldUoM.item == @"DATE")
			                                callerType = @"date";
		                                else if (fieldUoM.item == @"BAR_TIME" || fieldUoM.item == @"BARTIME")
			                                callerType = @"datetime";
		                                fInfo.Type = callerType;
	                                }

	                                fieldInfos.Add(fInfo);
								}
							}

							if (disabledPythonSymbols.Contains(symbol))
							{
								newTsAdapter.DecrementRefCount();
								foreach(FieldInfo fInfo in fieldInfos)
								{

									XElement fieldData = new XElement(@"Field");
									fieldData.SetAttributeValue(@"Name", @"<NotEnt> " + fInfo.Name);
									fieldData.Add(fInfo.Data);
									xDocument.Element(@"Root").Add(fieldData);
								}
								continue;
							}

							// Starts at position 0 and steps with Decrement until the head, a
							// MinValue time, or a failed Decrement; each row appends one Value to
							// every field's Data.
							var iter = newTsAdapter.GetIterAt(0);
							int count = 0;
							while (!iter.IsAtHead() && iter.Time != DateTime.MinValue)
							{
								foreach (FieldInfo fInfo in fieldInfos)
								{
									XElement fieldData = new XElement(@"Field");
									fieldData.SetAttributeValue(@"Name", fInfo.Name); 

									var fieldValue = null as object;

									if (fInfo.ValueOverride != null)
										fieldValue = fInfo.ValueOverride;

									// Dates are emitted as OLE Automation doubles, with undefined
									// dates becoming NaN.
									if (fInfo.ForexField != null)
									{
										bool fieldHasPostfix = symbolUoM.hasPostfixUnit || fInfo.FieldWithUOM.hasPostfixUnit;
										fieldValue = iter.ReadField(fInfo.ForexField);
										//Fix for broken dates stuff.  Supposedly by unboxing and putting into a DateTime then
										//pushing it out to a double, this will be more accurate that using a time from knowledge
										//directly, which seemingly causes roundoff/stair stepping issues.
										if (fieldValue is DateTime)
										{
											fieldValue = Value.IsUndefined((DateTime)fieldValue) ? double.NaN : ((DateTime)fieldValue).ToOADate();
										}

										else if (fieldValue is DalleZo.Utility.Date)
										{
											fieldValue = Value.IsUndefined((DalleZo.Utility.Date)fieldValue) ? double.NaN : (((DalleZo.Utility.Date)fieldValue).ToDateTime()).ToOADate();
										}

										if (fieldHasPostfix)
										{
											string asked = fInfo.FieldWithUOM.hasPostfixUnit ? fInfo.FieldWithUOM.postfixUnit : symbolUoM.postfixUnit;

											// Inverse-logic fields convert from the asked unit to
											// the intrinsic unit, with MinValue sentinels first
											// turned into NaN; other fields convert from the
											// intrinsic unit to the asked one.
											if (TimeSeriesField.IsFieldInverseUoMLogic(fInfo.ForexField))
											{
												if (fieldValue is long)
												{
													fieldValue = unitManager.ConvertUnit(asked, fInfo.IntrinsicUnit, fInfo.IsRelativeUnit, ((long)fieldValue == long.MinValue) ? double.NaN : (long)fieldValue, root);
												}
												else if (fieldValue is int)
												{
													fieldValue = unitManager.ConvertUnit(asked, fInfo.IntrinsicUnit, fInfo.IsRelativeUnit, ((int)fieldValue == int.MinValue) ? double.NaN : (int)fieldValue, root);
												}
											}
											else
											{
												fieldValue = unitManager.ConvertUnit(fInfo.IntrinsicUnit, asked, fInfo.IsRelativeUnit, (double)fieldValue, root);
											}
											// A NaN result is written as an empty Value.
											if (double.IsNaN((double)fieldValue))
											{
												fieldValue = String.Empty;
											}
										}
									}
									else if (fInfo.FieldWithUOM.item == @"BAR_TIME" || fInfo.FieldWithUOM.item == @"BARTIME")
									{
										// Tick, intraday and tick-bar aggregations keep the local
										// time of day; other aggregations keep only the date.
										if (newTsAdapter.Aggregation == Aggregation.Tick || newTsAdapter.Aggregation.AggregationType == AggregationType.Intraday || newTsAdapter.Aggregation.AggregationType == AggregationType.TickBar)
										{
											fieldValue = iter.Time.ToLocalTime().ToOADate();
										}
										else
										{
											fieldValue = iter.Time.Date.ToOADate();
										}
									}

									else if (fInfo.FieldWithUOM.item == @"DATE")
									{
										if (newTsAdapter.Aggregation == Aggregation.Tick || newTsAdapter.Aggregation.AggregationType == AggregationType.Intraday || newTsAdapter.Aggregation.AggregationType == AggregationType.TickBar)
										{
											fieldValue = iter.Time.ToLocalTime().Date.ToOADate();
										}
										else
										{
											fieldValue = iter.Time.Date.ToOADate();
										}
									}
									else
									{
										// Names with no source field get an empty value for
										// symbols starting with "ze@" and the FieldNotFound text
										// otherwise.
										fieldValue = ((symbol.ToLowerInvariant().StartsWith("ze@")) ? string.Empty : HistoricRTDRecord.FieldNotFound(fInfo.FieldWithUOM.item));
									}

									fInfo.Data.Add(new XElement(@"Value", fieldValue));
								}



								count++;
								if (!iter.Decrement())
									break;
							}


							newTsAdapter.DecrementRefCount();

							// Field elements are appended only after all rows, so each holds the
							// full column.
							foreach (FieldInfo fInfo in fieldInfos)
							{
								XElement fieldData = new XElement(@"Field");
								fieldData.SetAttributeValue(@"Name", fInfo.Name);
								if (isPython)
								{
									fieldData.SetAttributeValue(@"Type", fInfo.Type);
								}
								fieldData.Add(fInfo.Data);
								xDocument.Element(@"Root").Add(fieldData);
							}



						}
					}
				}
			}

			// The XmlTextWriter uses default settings, so the string is not indented.
			StringWriter stringWriter;
			XmlTextWriter xmlTextWriter;

			stringWriter = new StringWriter();
			xmlTextWriter = new XmlTextWriter(stringWriter);

			xDocument.WriteTo(xmlTextWriter);

			xmlTextWriter.Flush();
			return stringWriter.ToString();
		}
		/// <summary>
		/// Data-table counterpart of serializeTimeSeriesToXml: fills myReplyBuilder cells keyed by
		/// symbol, field name and time. Undefined values and NaN conversions produce no cell
		/// instead of a placeholder.
		/// </summary>
		private void writeTimeSeriesToDataTable(List<DateTime> times, List<FilledTimeSeriesAdapter> timeSeriesList, List<string>  symbolsWithFields, bool progressOnly, String clientID = null)
		{
			bool isPython = (clientID == "python");

			if (!String.IsNullOrEmpty(myProgressString))
			{
				// Passes the fixed message "Request received", which replaces segment 4 of the
				// cached progress.
				writeProgressStringToProgressRecord(null, null, null, @"Request received");
			}

			if (progressOnly)
			{
				return;
			}
			
			if (times.Count > 0)
			{
				var timeOrderedByTimeLst = times.OrderBy(dt => dt);
				TimeRangeSpec timeRange = new TimeRangeSpec(timeOrderedByTimeLst.First(), timeOrderedByTimeLst.Last(), 0);

				List<string> symbols = new List<string>();
				Dictionary<string, List<string>> symbolFieldNames = new Dictionary<string, List<string>>();

				foreach (string symbolWFields in symbolsWithFields)
				{
					string[] splitted = CommonUtility.StringUtility.UnescapePunctuation(symbolWFields.ToUpperInvariant()).SplitAroundLastSeparator('.');
					string symbol = splitted[0].Trim();
					// The field part is upper-cased again, which has no effect after the whole
					// request was upper-cased above.
					string field = splitted[1].ToUpper().Trim();

					if (!symbols.Contains(symbol))
					{
						symbols.Add(symbol);
					}

					if (!symbolFieldNames.ContainsKey(symbol))
					{
						symbolFieldNames[symbol] = new List<string>();
					}

					symbolFieldNames[symbol].Add(field);
				}

				List<string> disabledPythonSymbols = new List<string>();

				foreach (string symbol in symbols)
				{
					ItemWithUnitOfMeasure symbolUoM = new ItemWithUnitOfMeasure(symbol);

					FilledTimeSeriesAdapter tsAdapter = timeSeriesList.SingleOrDefault(ftsa => ItemWithUnitOfMeasure.getItemWithUoM_From_KitUomSymbolName(ftsa.SymbolName).itemWithUoM == symbolUoM.itemWithUoM);

					if (tsAdapter != null)
					{
						if (isPython)
						{
							string exchange = "";
							if (tsAdapter.RangedTimeSeries != null && tsAdapter.RangedTimeSeries.ErgonomicName != null)
							{
								ErgonomicName inErgName = tsAdapter.RangedTimeSeries.ErgonomicName;
								// Proxy names are unwrapped down to the base object. A non-public
								// "myInnerObject" field is then read by reflection if the type has
								// one; otherwise the name itself is tried as a Record.
								while (inErgName is ProxyErgonomicName)
								{
									inErgName = (inErgName as ProxyErgonomicName).BaseObject;
								}

								System.Reflection.FieldInfo fi1 = inErgName.GetType().GetField("myInnerObject", BindingFlags.Instance | BindingFlags.NonPublic);
								Record rec = null;
								if (fi1 == null)
								{
									rec = inErgName as Record;
								}
								else
								{
									rec = fi1.GetValue(inErgName) as Record;
								}

								if (rec != null)
								{
									exchange = rec.ReadField(StandardRecordFields.EXCHANGE) as string;
								}
							}


							if (!EnablementsHandler.Instance.CheckPythonSymbol(symbolUoM.item, exchange))
							{
								disabledPythonSymbols.Add(symbol);
								// Not-entitled symbols are skipped completely here and listed only
								// in the NotEntitledforPython property.
								continue;
							}
						}

						ESignalSymbolNameSegmenter symComponents = new ESignalSymbolNameSegmenter(symbol, false);
						string root = symComponents.Root;
						if (myRecord == null)
							break;
						FilledTimeSeriesAdapter newTsAdapter = new FilledTimeSeriesAdapter(tsAdapter.RangedTimeSeries, timeRange, myRecord.Fill, tsAdapter.TimeOfDay, tsAdapter.DayOfWeekMask, tsAdapter.MonthMask, tsAdapter.TimeRefType, times);
						// For data-integration series only BAR_TIME and BARTIME are special; DATE,
						// SYMBOL, LAST and the rest are looked up by name among the series' own
						// fields.
						bool isDataIntegration = tsAdapter.RangedTimeSeries.IsDataIntegration;
						List<FieldInfo> fieldInfos = new List<FieldInfo>();
						foreach (string field in symbolFieldNames[symbol])
						{
							ItemWithUnitOfMeasure fieldUoM = new ItemWithUnitOfMeasure(field);
							if (fieldUoM.status)
							{
								TimeSeriesField tsField = null;
								String valOverride = null;

								if (isDataIntegration)
								{
									switch (fieldUoM.item)
									{
  
										case @"BAR_TIME":
										case @"BARTIME":
											tsField = null;
											break;
										default:
											tsField =
												tsAdapter.RangedTimeSeries.Fields.SingleOrDefault(
													f => TimeSeriesFieldWithForex.IsEqualTSFieldAndItemWithUnitOfMeasure(f, fieldUoM));
											if (tsField != null)
											{
												if (String.IsNullOrEmpty(tsField.Name))
													tsField = null;
											}
											break;
									}
								}
								else
								{
									switch (fieldUoM.item)
									{ 
			                            case @"SYMBOL":
				                            valOverride = symbolUoM.item;
				                            break;
			                            case @"LAST":
				                            tsField = StandardFields.Last;
				                            break;
			                            case @"CLOSE":
				                            tsField = StandardFields.Close;
				                            break;
			                            case @"SETTLE":
				                            tsField = StandardFields.Settlement;
				                            break;
			                            case @"DATE":
			                            case @"BAR_TIME":
			                            case @"BARTIME":
				                            tsField = null;
				                            break;
			                            case @"OPENINT":
			                            case @"OPEN INTEREST":
				                            tsField = StandardFields.OpenInterest;
				                            break;
			                            default:
				                            tsField =
					                            tsAdapter.RangedTimeSeries.Fields.SingleOrDefault(
						                            f => TimeSeriesFieldWithForex.IsEqualTSFieldAndItemWithUnitOfMeasure(f, fieldUoM));
				                            if (tsField != null)
				                            {
					                            if (String.IsNullOrEmpty(tsField.Name))
						                            tsField = null;
				                            }
				                            break;
									}
								}
								string fieldUnit = null;
								bool relativeUnit = false;

								if (symbolUoM.hasUnit || fieldUoM.hasUnit)
								{
									fieldUnit = symbolUoM.hasCastUnit ? symbolUoM.castUnit : myUnitScaleRates.GetSymbolUnit(symbolUoM.item);
								}

								if (tsField != null && !String.IsNullOrWhiteSpace(tsField.UnitCode))
								{
									fieldUnit = tsField.UnitCode;
									relativeUnit = tsField.IsRelativeUnit;
								}

								bool fieldHasPostfix = symbolUoM.hasPostfixCurrency || fieldUoM.hasPostfixCurrency;
								TimeSeriesField forxField = fieldHasPostfix && tsField != null
									? new TimeSeriesFieldWithForex(tsField,
										fieldUoM.hasPostfixCurrency
											? fieldUoM.postfixCurrency
											: symbolUoM.postfixCurrency)
									: tsField;
								FieldInfo fInfo = new FieldInfo()
								{
									Name = field,
									TSField = tsField,
									ForexField = forxField,
									FieldWithUOM = fieldUoM,
									IntrinsicUnit = fieldUnit,
									IsRelativeUnit = relativeUnit,
									ValueOverride = valOverride,
									Data = new XElement(@"Data")
								};
								if (isPython)
								{
									string callerType = @"string";
									if (tsField != null)
									{
										System.Type ft = tsField.FormatType != null ? tsField.FormatType : tsField.FieldType;
										if (ft == typeof(double))
											callerType = @"double";
										else if (ft == typeof(int))
											callerType = @"int";
										else if (ft == typeof(long))
											callerType = @"long";
										else if (ft == typeof(DateTime))
											callerType = @"datetime";
										else if (ft == typeof(DalleZo.Utility.Date))
											callerType = @"date";
                                        else if (ft == typeof(bool))
                                            callerType = @"bool";
									}
									else if (fieldUoM.item == @"DATE")
										callerType = @"date";
									else if (fieldUoM.item == @"BAR_TIME" || fieldUoM.item == @"BARTIME")
										callerType = @"datetime";
									fInfo.Type = callerType;
								}

								fieldInfos.Add(fInfo);

							}
						}

						var iter = newTsAdapter.GetIterAt(0);
						int count = 0;
						while (!iter.IsAtHead() && iter.Time != DateTime.MinValue)
						{
							// Called once for every row while the loop runs.
							CU.ShMem.Node.KeepProviderAlive();
							foreach (FieldInfo fInfo in fieldInfos)
							{
								var fieldValue = null as object;

								if (fInfo.ValueOverride != null)
									fieldValue = fInfo.ValueOverride;

								if (fInfo.ForexField != null)
								{
									bool fieldHasPostfix = symbolUoM.hasPostfixUnit || fInfo.FieldWithUOM.hasPostfixUnit;
									fieldValue = iter.ReadField(fInfo.ForexField);
									// An undefined DateTime or Date skips this cell through
									// continue; a defined DateTime becomes a CU.Date only when the
									// field formats as a date.
									if (fieldValue is DateTime)
									{
										if (Value.IsUndefined((DateTime)fieldValue))
											continue;
										else
										{
											if (fInfo.TSField.FormatType == typeof(DalleZo.Utility.Date))
												fieldValue = new CU.Date((DateTime)fieldValue);
										}
									}
									else if (fieldValue is DalleZo.Utility.Date)
									{
										if (Value.IsUndefined((DalleZo.Utility.Date)fieldValue))
											continue;
										else
											fieldValue = new CU.Date((((DalleZo.Utility.Date)fieldValue).ToDateTime()));
									}

									if (fieldHasPostfix)
									{
										string asked = fInfo.FieldWithUOM.hasPostfixUnit ? fInfo.FieldWithUOM.postfixUnit : symbolUoM.postfixUnit;

										// Inverse-logic fields that are neither long nor int, and
										// non-inverse fields that are not double, become NaN, and
										// then null below.
										if (TimeSeriesField.IsFieldInverseUoMLogic(fInfo.ForexField))
										{
											if (fieldValue is long)
											{
												fieldValue = unitManager.ConvertUnit(asked, fInfo.IntrinsicUnit, fInfo.IsRelativeUnit, ((long)fieldValue == long.MinValue) ? double.NaN : (long)fieldValue, root);
											}
											else if (fieldValue is int)
											{
												fieldValue = unitManager.ConvertUnit(asked, fInfo.IntrinsicUnit, fInfo.IsRelativeUnit, ((int)fieldValue == int.MinValue) ? double.NaN : (int)fieldValue, root);
											}
											else
												fieldValue = double.NaN;
										}
										else
										{
											if (fieldValue is double)
												fieldValue = unitManager.ConvertUnit(fInfo.IntrinsicUnit, asked, fInfo.IsRelativeUnit, (double)fieldValue, root);
											else
												fieldValue = double.NaN;
										}
										// A NaN result becomes null, so no cell is written.
										if (double.IsNaN((double)fieldValue))
										{
											fieldValue = null;
										}
									}
								}
								else if (fInfo.FieldWithUOM.item == @"BAR_TIME" || fInfo.FieldWithUOM.item == @"BARTIME")
								{
									if (newTsAdapter.Aggregation == Aggregation.Tick || newTsAdapter.Aggregation.AggregationType == AggregationType.Intraday || newTsAdapter.Aggregation.AggregationType == AggregationType.TickBar)
									{
										fieldValue = iter.Time.ToLocalTime();
									}
									else
									{
										fieldValue = iter.Time.Date;
									}
								}

								else if (fInfo.FieldWithUOM.item == @"DATE")
								{
									if (newTsAdapter.Aggregation == Aggregation.Tick || newTsAdapter.Aggregation.AggregationType == AggregationType.Intraday || newTsAdapter.Aggregation.AggregationType == AggregationType.TickBar)
									{
										fieldValue = iter.Time.ToLocalTime().Date;
									}
									else
									{
										fieldValue = iter.Time.Date;
									}
								}
								else
								{
									fieldValue = null;
								}

								// Price is turned into a double before the validity check, so
								// cells hold plain numbers.
								if (fieldValue is Price)
								{
									fieldValue = (double)((Price)fieldValue);
								}
								fieldValue = NullIfInvalid(fieldValue);

								if (fieldValue != null)
								{
									// Only non-null values are merged; a missing cell stays empty
									// in the table.
									myReplyBuilder.MergeCell(symbol, fInfo.Name, iter.Time, fieldValue);
								}
							}

							count++;
							if (!iter.Decrement())
								break;
						}

						newTsAdapter.DecrementRefCount();
					}
				}

				// The full selected timeline is set after all symbols, including rows where no
				// symbol had a value.
				myReplyBuilder.SetExternalTimeline(times, -1);
				if (isPython)
				{
					// Comma-joined list of not-entitled symbols, or an empty string when every
					// symbol passed.
					myReplyBuilder.Properties.Set(@"NotEntitledforPython", string.Join(@",", disabledPythonSymbols));
				}
			}
		}
		#endregion

		/// <summary>
		/// Returns the given value or else null if it is NaN or undefined.
		/// </summary>
		private static object NullIfInvalid(object val)
		{
			// Tests each supported type with Value.IsUndefined; other types such as strings pass
			// through unchanged.
			if (val != null)
			{
				if (val is int && Value.IsUndefined((int)val))
					val = null;
				else if (val is long && Value.IsUndefined((long)val))
					val = null;
				else if (val is double && Value.IsUndefined((double)val))
					val = null;
				else if (val is Price && Value.IsUndefined((Price)val))
					val = null;
				else if (val is DateTime && Value.IsUndefined((DateTime)val))
					val = null;
				else if (val is DalleZo.Utility.Date && Value.IsUndefined((DalleZo.Utility.Date)val))
					val = null;
				else if (val is DateOrDateTime && Value.IsUndefined((DateOrDateTime)val))
					val = null;
			}
			return val;
		}
	}

}
