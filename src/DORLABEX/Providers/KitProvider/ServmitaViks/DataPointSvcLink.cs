/*
 * Resolves one symbol and field request into a reference-counted record and streams its value into
 * a reply. The constructor registers the link as a kit listener, and KitConnected does the main
 * work: it checks entitlements, parses the field and its unit postfix, and converts interval,
 * fill, time-of-day and day filters. It then builds a bid/ask or ordinary historic record by index
 * or by date/time, subscribes to it, and reads the field. For intraday bid/ask MIDPOINT requests
 * it first downloads a resolver record, decides whether the symbol is CEP, and re-enters
 * KitConnected with that decision cached. Release unhooks both records and the listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.PlugIn;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using DORLABEX.Base.DataPoint;
using CU.ShMem;
using DORLABEX.Base.Enums;
using DORLABEX.Common;
using CommonUtility;
using DalleZo.Avalanche.HistoricRecord;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
	/// <summary>
	/// Owns at most one data record and one resolver record at a time; each is unsubscribed and has
	/// its ref count decremented before being dropped.
	/// </summary>
	public class DataPointSvcLink : DataPointSvcLinkBase, KitListener
	{
		/// <summary>
		/// Set after the first flush; from then on SetValue replies only when ReplyBuilder.IsValue
		/// rejects the new value.
		/// </summary>
		private bool myFirstReplySent;
		private Record myRecord;
		private RecordField myRecordField;
		private FieldWithUoM myUoMRecordField;
        /// <summary>
        /// Once set, later KitConnected calls skip the resolver download and go straight to a
        /// record.
        /// </summary>
        private bool myIsCEPSymbolResolved;
        /// <summary>
        /// True routes bid/ask requests through the ordinary historic branch; it stays false only
        /// when the resolved key is reported as CEP.
        /// </summary>
        private bool myUseServerIntraday;
        private Record myResolverRecord;

		public DataPointSvcLink(NodeSvcLink link)
			: base(link)
		{
			// A blank symbol ends construction with an error, and the link is not added as a
			// listener.
			if (string.IsNullOrWhiteSpace(RqView.Symbol.Value))
			{
				SetError("Missing Symbol Name");
				return;
			}
	
        	KitProvider.Instance.AddListener(this);
		}

		public void KitConnected()
		{
			IConnectionStatus kit = KitProvider.Instance.Kit;
			// If the kit is not connected, this returns without disposing the current record.
			if (kit.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) 
			{
				return;
			}

			// Drops any previous record and its event hooks first, so that a repeated connect does
			// not leave two subscriptions feeding the reply.
			DisposeRecord();
			// A "Now" request needs quote entitlement, and every request also needs time-series
			// entitlement.
			if (RqView.TimeType.Value == EDPTimeType.Now &&
				!EnablementsHandler.Instance.AllowQuoteTable)
			{
				SetError("Not entitled for Quotes");
				return;
			}
			if (!EnablementsHandler.Instance.AllowTimeSeries) 
			{
				SetError("Not entitled for Time Series");
				return;
			}

			// Symbol Name
			string symbolName = RqView.Symbol.Value;
            // Symbols beginning with "=" keep their whitespace and are also exempt from the
            // field-not-found check below.
            bool isConstantSymbol = symbolName.StartsWith("=");

			if (!isConstantSymbol)
			{
				symbolName = symbolName.Trim();
			}
			
			SymbolName base_symbol = new SymbolName(symbolName);
		
			// Field Name
			string fieldName = RqView.Field.Value;

            if (string.IsNullOrWhiteSpace(fieldName))
            {
                fieldName = "LAST";
            }

			List<string> arguments = new List<string>();
			// Splits only when the pipe is after position 0. For "CLOSE|USD||X", arguments become
			// ["USD","X"] and the field is "CLOSE". For "|X", nothing is split and the whole text
			// stays the field name.
			if (fieldName.IndexOf('|') > 0)
			{
				arguments = fieldName.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).ToList();
				fieldName = fieldName.Substring(0, fieldName.IndexOf('|'));
			}

			HashSet<string> currencies = new HashSet<string>();
			HashSet<string> units = new HashSet<string>();
			
			// Unit of measure
			FieldWithUoM fwu = new FieldWithUoM(fieldName, RqView.TimeType.Value != EDPTimeType.Now);

			if (!fwu.status)
			{
				SetError("Error in unit of measure");
				return;
			}

            var isAnalyticsField = RecordAnalyticsManager.Instance.IsAnalyticsRecordField(fwu.recordField);

            // Currency and unit postfixes parsed from the field name feed the symbol request and
            // its unit conversion.
            if (fwu.hasPostfixCurrency)
                currencies.Add(fwu.postfixCurrency);

            if (fwu.hasPostfixUnit)
                units.Add(fwu.postfixUnit);

            // Get data
            var symbolValuePrefix = RqView.Symbol.Value;
            var isIntraday = false;
            // The request is always built as non-intraday. The "as Kit" cast yields null if the
            // connection is not a Kit.
            var symWithUoMRequest = new SymbolWithUoM(symbolName, kit as Kit, isIntraday, isAnalyticsField, currencies);

			if (fwu.item == "")
			{
				SetError("Missing Field Name");
				return;
			}
			
			// A missing record field is an error only for non-constant symbols.
			if (fwu.recordField == null && !isConstantSymbol)
			{
				SetError("Field " + fwu.item + " not found");
				return;
			}

			myRecordField = fwu.recordField;
			myUoMRecordField = fwu;

			Aggregation kitInterval;
			EFillOption kitFill;
			TimeOfDayRange tod = null;
			string fromToTimeOfDay;
			DayOfWeekMask dayFilter;
			MonthMask monthFilter;
			TimelineSpec timeline;
			TimeRangeSpec timeRange;
			int index;
			DateTime specifiedTime = Value.UndefinedDateTime;

			try
			{
				// Any conversion failure is reported as the error text, and no record is created.
				kitInterval = ParamsConversionUtility.AggregationFromEAggregation(RqView.Interval.Value, RqView.IntervalCount.Value);
			}
			catch (Exception e)
			{
				SetError(e.Message);
				return;
			}


			// Fill Method
			kitFill = ParamsConversionUtility.EFillOptionFromEFill(RqView.Fill.Value);

			// Time of day
			tod = null;
			fromToTimeOfDay = RqView.TimeOfDayRange.Value;

			// Forces the "L" suffix case-insensitively. For example, "0930-1600" becomes
			// "0930-1600L", while "0930-1600l" is left as is.
			if (!string.IsNullOrEmpty(fromToTimeOfDay) && !fromToTimeOfDay.EndsWith("L", StringComparison.InvariantCultureIgnoreCase))
			{
				fromToTimeOfDay += "L";
			}

			if (!string.IsNullOrEmpty(fromToTimeOfDay))
			{
				ParamsConversionUtility.ParseTimeOfDayRange(fromToTimeOfDay, out tod);
			}

			// Day of week
			dayFilter = ParamsConversionUtility.DayOfWeekMaskFromString(RqView.DayFilter.Value);

			// Month
			monthFilter = RqView.MonthFilter.IsNull ? null : new MonthMask(RqView.MonthFilter.Value);

			// Timeline
			timeline = new TimelineSpec(MergingStrategy.Calendar, "", null);

			// Time Range
			timeRange = null;

			// Index
			index = RqView.Index.Value;

			// Specified time
			specifiedTime = (Value.UndefinedDateTime);

			bool timeSeries;
			if (kitInterval.IsIntraday)
			{
				timeSeries = true;;
			}
			else	// daily
			{
				timeSeries = kitInterval.TickBarType == TickBarType.Volume;
			}

			// Bid/ask requests take this branch until the resolver sets myUseServerIntraday.
			if (RqView.IsIntradayBidAsk.Value && !myUseServerIntraday)
			{
				// If the resolver is already settled when first read, its handler runs now and
				// re-enters KitConnected. Otherwise a Downloading placeholder fills myRecord until
				// the handler fires.
				if (fwu.recordField == StandardRecordFields.MIDPOINT && !myIsCEPSymbolResolved)
				{
					myResolverRecord = (kit as RecordFacet).GetRecordFor(base_symbol);
					myResolverRecord.StatusChangedEvent += onResolverRecordStatusChanged;
					myResolverRecord.ReadField(DalleZo.Avalanche.RecordSuite.StandardRecordFields.RESERVED_ESIGNAL_KEY);
					if (myResolverRecord.StatusCode != StatusCode.Downloading)
					{
						onResolverRecordStatusChanged(myResolverRecord);
						return;
					}

					// Returning before the event hookup leaves the placeholder unsubscribed. The
					// next KitConnected call disposes it through DisposeRecord.
					myRecord = new PlaceholderRecord(StatusCode.Downloading);
					return;
				}
				else
				{
					// The index form passes DateTime.MinValue with the index, and the date/time
					// form passes the time with index -1. Forward filling is requested for Forward
					// or ForwardEnd.
					if (RqView.TimeType.Value == EDPTimeType.Index)
					{
						// quote
						myRecord = (kit as RecordFacet).GetHistoricBidAskRecordFor(base_symbol, kitInterval, DateTime.MinValue, RqView.Index.Value, kitFill == EFillOption.Forward || kitFill == EFillOption.ForwardEnd);
					}
					else if (RqView.TimeType.Value == EDPTimeType.DateTime)
					{
						// specified time
						specifiedTime = RqView.Time.Value;
						myRecord = (kit as RecordFacet).GetHistoricBidAskRecordFor(base_symbol, kitInterval, specifiedTime, -1, kitFill == EFillOption.Forward || kitFill == EFillOption.ForwardEnd);
					}
					else
					{
						// Any other time type, such as Now, gets a null reply and no record.
						ReplyBuilder.Set((object)null);
						FlushReply();
						return;
					}
				}
			}
			else 
			{
				// The index path passes specifiedTime while it is still undefined.
				if (RqView.TimeType.Value == EDPTimeType.Index)
				{
                    // quote
                    SHistoryOldParam sHistoryParams = new SHistoryOldParam(RqView.Index.Value, kitInterval, kitFill, dayFilter, tod, specifiedTime, ParamsConversionUtility.StringFromETimeRefType(RqView.TimeRefType.Value));
					symWithUoMRequest.CreateHistoricRecord(sHistoryParams, fwu, arguments);
					myRecord = symWithUoMRequest.Record;
				}
				else if (RqView.TimeType.Value == EDPTimeType.DateTime)
				{
					// specified time
					specifiedTime = RqView.Time.Value;

                    EFillOption kitFill2 = kitFill;

                    // An unset time (DateTime.MinValue) gets a null reply instead of a record.
                    if (specifiedTime == DateTime.MinValue)
					{
						ReplyBuilder.Set((object)null);
						FlushReply();
						return;
					}

					
					// Monthly data gets a date window sized by the fill direction. For 15 Mar:
					// Forward gives 8–16 Mar, Backwards 14–22 Mar, Interpolate 8–22 Mar, and None
					// 14–16 Mar. Other fills and non-monthly intervals leave timeRange null.
					if (kitInterval.AggregationType == AggregationType.Monthly)
					{
						if (kitFill == EFillOption.Forward)
						{
							timeRange = new TimeRangeSpec(specifiedTime.Date.AddDays(-7), specifiedTime.Date.AddDays(1), 0);
						}
						else if(kitFill == EFillOption.Backwards)
						{
							timeRange = new TimeRangeSpec(specifiedTime.Date.AddDays(-1), specifiedTime.Date.AddDays(7), 0);
						}
						else if(kitFill == EFillOption.Interpolate)
						{
							timeRange = new TimeRangeSpec(specifiedTime.Date.AddDays(-7), specifiedTime.Date.AddDays(7), 0);
						}
						else if(kitFill == EFillOption.None)
						{
							timeRange = new TimeRangeSpec(specifiedTime.Date.AddDays(-1), specifiedTime.Date.AddDays(1), 0);
						}
					}
					
					SHistoryCurrentParam sHistoryParams = new SHistoryCurrentParam(timeRange,
								monthFilter, ParamsConversionUtility.StringFromETimeRefType(RqView.TimeRefType.Value), 
								kitInterval, kitFill2, dayFilter, tod, specifiedTime);
					symWithUoMRequest.CreateHistoricRecord(sHistoryParams, fwu, arguments);
					myRecord = symWithUoMRequest.Record;
				}
				else
				{
					ReplyBuilder.Set((object)null);
					FlushReply();
					return;
				}
			}

			// Hooks events before reading, so a download started by ReadField reports back. A
			// record already past Downloading is answered at once.
			myRecord.FieldsChangedEvent += OnRecordFieldsChanged;
			myRecord.StatusChangedEvent += OnRecordStatusChanged;
			myRecord.ReadField(myRecordField);

            if (myRecord.StatusCode != StatusCode.Downloading)
            {
                SetValue();
            }
		}

        /// <summary>
        /// Runs at most once per link. It ignores other sources and in-progress downloads, and
        /// defaults to the server path. Only an Ok status with a non-blank key that ELJKit reports
        /// as CEP keeps the bid/ask path; a null ELJKit leaves isCep null. It then rebuilds through
        /// KitConnected.
        /// </summary>
        private void onResolverRecordStatusChanged(StatusSource source)
        {
            if (source != myResolverRecord)
            {
                return;
            }

            if (myResolverRecord.StatusCode == StatusCode.Downloading)
            {
                return;
            }

            if (myIsCEPSymbolResolved)
            {
                return;
            }

            myIsCEPSymbolResolved = true;
            myUseServerIntraday = true;

            if (myResolverRecord.StatusCode == StatusCode.Ok)
            {
                var key = myResolverRecord.ReadField(DalleZo.Avalanche.RecordSuite.StandardRecordFields.RESERVED_ESIGNAL_KEY)?.ToString();
                if (!string.IsNullOrWhiteSpace(key))
                {
                    var isCep = KitProvider.Instance.ELJKit?.IsCEPSymbol(key);
                    if (isCep == true)
                    {
                        myUseServerIntraday = false;
                    }
                }
            }

            KitConnected();
        }

        /// <summary>
        /// Only the Error status is forwarded here; other status changes are left to field events.
        /// </summary>
        private void OnRecordStatusChanged(StatusSource source)
		{
			if (source != myRecord)
			{
				return;
			}

			if (myRecord.StatusCode == StatusCode.Error)
			{
				SetError(source.StatusDescription.ToString());
			}
		}

		private void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
		{
			SetValue();
		}

		private void SetValue()
		{
			// Order matters: errors win, then unit-aware or indexed records still downloading are
			// held back, then a non-presentable field fails only "Now" requests.
			if (myRecord.StatusCode == StatusCode.Error)
			{
				SetError(myRecord.StatusDescription.ToString());
				return;
			}
			if (myRecord is RecordUoM || myRecord is HistoricIndexedRTDRecord)
			{
				if (myRecord.StatusCode == StatusCode.Downloading)
				{
					return;
				}
			}

			if (!myUoMRecordField.recordField.IsPresentable)
			{
				if (RqView.TimeType.Value == EDPTimeType.Now)
				{
					ReplyBuilder.SetError("Field " + myUoMRecordField.recordField.Name + " not found");
					FlushReply();
					return;
				}
			}

			object val;

            // Unit-aware and historic RTD record types are read through the FieldWithUoM so
            // conversion applies; other records read the raw field.
            if (myRecord is RecordUoM)
			{
				val = ((RecordUoM)myRecord).ReadField(myUoMRecordField);
			}
			else if (myRecord is HistoricIndexedRTDRecord)
			{
				val = ((HistoricIndexedRTDRecord)myRecord).ReadField(myUoMRecordField);
			}
            else if (myRecord is HistoricRTDRecord)
            {
                val = ((HistoricRTDRecord)myRecord).ReadField(myUoMRecordField);
            }
            else
            {
				val = myRecord.ReadField(myRecordField);
			}

			// Price, TGreek and TVolatility are unwrapped to double before invalid values become
			// null.
			if (val is Price)
            {
                val = (double)(Price)val;
            }
			else if (val is TGreek)
            {
                val = ((TGreek)val).DoubleValue;
            }
			else if (val is TVolatility)
            {
                val = ((TVolatility)val).DoubleValue;
            }

            val = ValueHelpers.NullIfInvalid(val);

            if (!ReplyBuilder.IsValue(val) || !myFirstReplySent)
            {
                ReplyBuilder.Set(val);
				isTimeoutError(val);
                FlushReply();
                myFirstReplySent = true;
            }
        }

		private static bool isTimeoutError(object val)
		{
			string err_val = val as string;
			if (err_val != null && string.Equals("TIMEOUT", err_val))
			{
				return true;
            }

			return false;
		}

        /// <summary>
        /// Unsubscribes before decrementing so no callback lands after release. Nulling the field
        /// makes repeated calls a no-op.
        /// </summary>
        private void DisposeRecord()
		{
			if (myRecord != null)
			{
				myRecord.FieldsChangedEvent -= OnRecordFieldsChanged;
				myRecord.StatusChangedEvent -= OnRecordStatusChanged;
				myRecord.DecrementRefCount();
				myRecord = null;
			}
		}

        /// <summary>
        /// Keeps the listener registration and the resolver state, so the next connect rebuilds the
        /// record.
        /// </summary>
        public void KitDisconnected()
        {
            DisposeRecord();
        }

		/// <summary>
		/// Releases the resolver record, then the data record, then the listener registration, and
		/// only then the base link.
		/// </summary>
		public override void Release()
		{
            if (myResolverRecord != null)
            {
                myResolverRecord.StatusChangedEvent -= onResolverRecordStatusChanged;
                myResolverRecord.DecrementRefCount();
                myResolverRecord = null;
            }

			DisposeRecord();
			KitProvider.Instance.RemoveListener(this);
			base.Release();
		}
	}

	/// <summary>
	/// A Record with a fixed status, a single MIDPOINT field, reads that return the undefined value
	/// for the field's type, and empty Refresh and dispose.
	/// </summary>
	class PlaceholderRecord : RefCountedStatusSource, Record
	{
		public PlaceholderRecord(StatusCode status)
		{
			SetStatus(status, new SimpleStatusDescription("placeholder"));
		}

		public bool Initialized
		{
			get
			{
				return true;
			}
		}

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

		public event FieldsChangedDelegate FieldsChangedEvent;


		public RecordField[] GetFields()
		{
			return new RecordField[1] { StandardRecordFields.MIDPOINT };
		}

		public object ReadField(RecordField field)
		{
			return Value.GetUndefinedFor(field.FieldType);
		}

		public void Refresh()
		{
			
		}

		protected override void dispose()
		{
			
		}
	}
}
