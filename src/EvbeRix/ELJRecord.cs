/*
 * Presents one market symbol as a Record by wrapping an active record from an McSession and adding
 * values from an optional recognition record, a WELSALIO record and single-day historic records.
 * Static tables translate between RecordFields and ActiveFields. The static constructor builds the
 * fixed part of these tables, and UpdateFieldsMapping later adds the LRT, CCS, FactSet,
 * CloudQuant, flex, IDAPI, recognition and WELSALIO fields plus a "source." twin for each field.
 * Connect sets Downloading, may first resolve an external id, and then opens the active record.
 * The status handlers move the record out of Downloading only when the CCS and FactSet reserved
 * fields no longer read "downloading", no historic record is downloading and the WELSALIO record
 * has finished loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmaf;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using DalleZo.Avalanche.SingleDayHistoricRecord;
using DalleZo.Avalanche.TimeSeriesSuite;
using StatusSource = DalleZo.Avalanche.StatusSource;
using StatusDescription = DalleZo.Avalanche.StatusDescription;
using Price = DalleZo.Avalanche.Price;
using SimpleStatusDescription = DalleZo.Avalanche.Utility.SimpleStatusDescription;
using FormatDefinition = com.dallezo.jmaf.util.FormatDefinition;

namespace EvbeRix
{
	public partial class ELJRecord 
		: RefCountedStatusSource
		, Record, DalleZo.Avalanche.ErgonomicName, ActiveRecordListener, StatusListener, ExtIdListener, CurrencyCode
    {
        /// <summary>
        /// Nothing connects here. Connect runs on the first read of ShortName, LongName or
        /// Currency, or from Reconnect. Both names start as the decoded symbol.
        /// </summary>
        public ELJRecord(ELJKit kit, McSession session, SymbolName symbolName, bool isSnapshot)
			: base(StatusCode.Ok, new SimpleStatusDescription(""))
		{
			myKit = kit;
			mySession = session;
			mySymbolName = symbolName;
            myAmISnapshot = isSnapshot;

            myShortName = mySymbolName.Decoded;
            myLongName = mySymbolName.Decoded;
            myCurrencyCode = null;
            myIsS2F = ELJS2F.IsS2FSymbol(mySymbolName);
			
			// Assigning the error record makes myRecord non-null, so the lazy getters below never
			// call Connect for a symbol that is not entitled.
			if (!EnablementsHandler.Instance.AllowS2F && myIsS2F)
			{
				myRecord = new ErrorEmptyRecord("Not Entitled for S2F");
			}

			// Symbols starting with CQ^ or CQ@ (any case) never read WELSALIO fields.
			mySkipReadingWELSALIOFields = mySymbolName.Decoded.StartsWith("CQ^", StringComparison.OrdinalIgnoreCase) ||
			                          mySymbolName.Decoded.StartsWith("CQ@", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// After external-id resolution, myExtId holds the name the caller supplied and
		/// mySymbolName holds the resolved symbol or an error text. This property keeps returning
		/// the supplied name, so callers see the symbol they asked for rather than its replacement.
		/// </summary>
		public SymbolName SymbolName
		{
			get
			{
				if (myExtId.Value != null)
				{
					return myExtId;
				}
				else
				{
					return mySymbolName;
				}
			}
		}

		/// <summary>
		/// Each shared record is unsubscribed before its reference count is released, so events it
		/// raises later do not reach this instance. Fields are nulled so a second call skips work
		/// that is already done.
		/// </summary>
		protected override void dispose()
		{
			if (myRecord != null)
			{
				myRecord.Dispose();
				myRecord = null;
			}

			if (myRecognitionRecord != null)
			{
				myRecognitionRecord.FieldsChangedEvent -= OnRecognitionFieldsChanged;
				myRecognitionRecord.StatusChangedEvent -= OnRecognitionStatusChanged;
				myRecognitionRecord.DecrementRefCount();
				myRecognitionRecord = null;
			}

			if (myWELSALIORecord != null)
			{
				myWELSALIORecord.FieldsChangedEvent -= OnWELSALIOFieldsChanged;
				myWELSALIORecord.StatusChangedEvent -= OnWELSALIOStatusChanged;
				myWELSALIORecord.DecrementRefCount();
				myWELSALIORecord = null;
			}

			// Every historic record was subscribed and counted when it was added to the
			// dictionary, so each one is released here before the dictionary is cleared.
			if (myHistoricRecords.Count > 0)
			{
				foreach (var historyRec in myHistoricRecords.Values)
				{
					historyRec.FieldsChangedEvent -= onHistoricRecordFieldsChanged;
					historyRec.StatusChangedEvent -= onHistoricRecordStatusChanged;
					historyRec.DecrementRefCount();
				}
				myHistoricRecords.Clear();
			}

			// The ExtIdHandler listener is removed only when resolution has stored an external id.
			if (myExtId.Value != null)
			{
				myKit.ExtIdHandler.RemoveListener(myExtId.Value, this);
			}
		}

		public event FieldsChangedDelegate FieldsChangedEvent;

		/// <summary>
		/// Returns the shared static array. Every instance gets the same array, so a caller that
		/// changes it changes it for all records.
		/// </summary>
		public RecordField[] GetFields()
		{
			return ourAllFields;
		}

		public bool Initialized => true;

		/// <summary>
		/// Snapshot mode is fixed at construction and passed to GetActiveRecordFor in Connect. The
		/// setter ignores its value.
		/// </summary>
		public bool IsSnapshot
		{
			get
			{
				return myAmISnapshot;
			}
			set
			{
			}
		}

		/// <summary>
		/// Connect obtains a new active record from the new session. It does nothing if the session
		/// is null or an external-id resolution is still pending.
		/// </summary>
		public void Reconnect(McSession session)
		{
			mySession = session;
			Connect();
		}

		public override void SetStatus(StatusCode newStatus, StatusDescription statusDescription)
		{
			base.SetStatus(newStatus, statusDescription);
		}

		public override void SetStatusAsync(StatusCode newStatus, StatusDescription statusDescription)
		{
			base.SetStatusAsync(newStatus, statusDescription);
		}

		/// <summary>
		/// Returns false when the segmenter finds no forward character. Otherwise it marks the
		/// symbol as a forward. If no active record exists yet it connects and returns true. If one
		/// exists, it returns true only while the short name still equals the symbol (case
		/// ignored), which means Connect found no forward return symbol to use as the short name.
		/// </summary>
		private bool ShouldResolveRecognitionForward()
		{
			ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(mySymbolName.Decoded, false);
			if (segmenter.ForwardChar == null)
			{
				return false;
			}

			mySymbolIsForward = true;

			if (myRecord == null)
			{
				Connect();
				return true;
			}

			if (String.Equals(mySymbolName.Decoded, myShortName, StringComparison.InvariantCultureIgnoreCase))
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Connects lazily and returns true when no active record exists. After that it returns
		/// true only while the active record reports a nonzero status.
		/// </summary>
		private bool ShouldResolveWELSALIOMarketId()
		{
			if (myRecord == null)
			{
				Connect();
				return true;
			}

			// Any active-record status other than 0 asks for WELSALIO market id resolution.
			if (myRecord.Status != 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Recognition field changes are raised again with this record as the sender, so listeners
		/// only ever subscribe to this instance.
		/// </summary>
		private void OnRecognitionFieldsChanged(Record record, RecordField[] changedFields)
		{
			FieldsChangedEvent?.Invoke(this, changedFields);
		}

		/// <summary>
		/// The recognition status is mirrored only while there is no active record. Once Connect
		/// has created one, that record drives the status.
		/// </summary>
		private void OnRecognitionStatusChanged(StatusSource source)
		{
			if (myRecord == null)
			{
				SetStatus(myRecognitionRecord.StatusCode, myRecognitionRecord.StatusDescription);
			}
		}

		private void OnWELSALIOFieldsChanged(Record record, RecordField[] changedFields)
		{
			// The list starts as a copy of the changed fields, so the originals keep their order
			// and the sourced twins are added after them.
			List<RecordField> rfList = new List<RecordField>(changedFields);

			foreach (RecordField rf in changedFields)
			{
				// Overlapped fields also raise their "welsalio."-prefixed sourced twin. The indexer
				// throws if the facet did not supply that twin.
				if (ourWELSALIOOverlappedFields.Contains(rf))
				{
					rfList.Add(ourWELSALIOSourcedFieldsByName["welsalio." + rf.Name]);
				}
			}

			FieldsChangedEvent?.Invoke(this, rfList.ToArray());
		}

		/// <summary>
		/// Runs on every WELSALIO status change. It mirrors the status when there is no active
		/// record, records Error and Ok outcomes in per-instance flags and sources, and completes
		/// the Downloading transition that the active record's handler deferred.
		/// </summary>
		private void OnWELSALIOStatusChanged(StatusSource source)
		{
			if (myRecord == null)
			{
				SetStatus(myWELSALIORecord.StatusCode, myWELSALIORecord.StatusDescription);
			}

			// The first non-Initialization report pushes the WELSALIO fields so listeners re-read
			// them.
			if (myWELSALIORecord.StatusCode != StatusCode.Downloading)
			{
				FieldsChangedEvent?.Invoke(this, myWELSALIORecord.GetFields());
			}

			if (myWELSALIORecord.StatusCode == StatusCode.Error) 
			{
				// Once WELSALIO reports NotFound, later reads skip WELSALIO fields for this record.
				mySkipReadingWELSALIOFields = true;
			}

			if (myWELSALIORecord.StatusCode == StatusCode.Ok)
			{
				// A loaded WELSALIO record becomes the source for every overlapped field on this
				// instance.
				foreach (RecordField recField in ourWELSALIOOverlappedFields)
				{
					myFieldSources[recField] = "WELSALIO";
				}
			}

			// This branch finishes what OnStatusChanged and SetOkStatusDelayed held back while
			// WELSALIO was loading. The converted active status is applied only if this record is
			// still Downloading and no other source is pending. AllFields is then raised so that
			// listeners also re-read fields derived from WELSALIO data.
			if (myWELSALIORecord.StatusCode != StatusCode.Downloading)
			{
				if (StatusCode == StatusCode.Downloading)
				{ 
					if (myRecord.ReadField(StandardActiveFields.RESERVED_CCS) as string != "downloading" &&
					    myRecord.ReadField(StandardActiveFields.RESERVED_FACTSET) as string != "downloading" &&
					    hasPendingHistoricRecords() == false)
					{
						// myRecord is dereferenced here. An WELSALIO status change is expected only
						// after Connect has created the active record.
						SetStatus(StatusCodeConverter.StatusCodeFromStatusListenerCode(myRecord.Status), new SimpleStatusDescription(myRecord.StatusDescription.ToString()));
					}
				}

				FieldsChangedEvent?.Invoke(this, AllFields);
			}
		}

		/// <summary>
		/// A change in the historic timeline's last time can change every period-change value, so
		/// the whole history-dependent set is raised.
		/// </summary>
		private void OnHistoricTSLastTimeChanged(Timeline source)
		{
			FieldsChangedEvent?.Invoke(this, ourHistoryDependentFields.ToArray());
		}

		/// <summary>
		/// Downloading reports are ignored, as are reports that arrive before Connect has created
		/// the active record. When the last pending source finishes, the active status is applied
		/// if this record is still Downloading. When a historic record turns Ok, the
		/// history-dependent fields are raised because their reference values are now available.
		/// </summary>
		private void onHistoricRecordStatusChanged(StatusSource src)
		{
			if (src.StatusCode == StatusCode.Downloading || myRecord == null)
			{
				return;
			}

			if (myRecord.Status != 1 &&
			    myRecord.ReadField(StandardActiveFields.RESERVED_CCS) as string != "downloading" && 
			    myRecord.ReadField(StandardActiveFields.RESERVED_FACTSET) as string != "downloading")
			{
				// Does not finish loading while an WELSALIO record is still initializing.
				if (myWELSALIORecord == null || myWELSALIORecord.StatusCode != StatusCode.Downloading)
				{
					if (StatusCode == StatusCode.Downloading)
					{
						SetStatus(StatusCodeConverter.StatusCodeFromStatusListenerCode(myRecord.Status), new SimpleStatusDescription(myRecord.StatusDescription.ToString()));
					}
				}
			}

			if (src.StatusCode == StatusCode.Ok)
			{
				FieldsChangedEvent?.Invoke(this, ourHistoryDependentFields.ToArray());
			}
		}

		/// <summary>
		/// Field changes on historic records are ignored. Only their status changes, handled above,
		/// refresh the history-dependent fields.
		/// </summary>
		private void onHistoricRecordFieldsChanged(Record record, RecordField[] changedFields)
		{
		}
		/// <summary>
		/// Computes a period change from the active RECENT value and the historic record's
		/// reference value. Absolute changes are RECENT minus reference. Percent changes divide
		/// that difference by the reference and multiply by 100. Example: RECENT 105 and reference
		/// 100 give a change of 5 and a percent change of 5. A reference of 0 makes the percent
		/// result infinite or NaN under double division. Any other field gets the undefined value
		/// for its type.
		/// </summary>
		private object GetHistoryBasedValue(RecordField field, SingleDayHistoricRecord rec)
		{
			if (field == StandardRecordFields.YTD_CHANGE 
				|| field == StandardRecordFields.MTD_CHANGE
				|| field == StandardRecordFields.QTD_CHANGE
				|| field == StandardRecordFields.FW_CHANGE
				|| field == StandardRecordFields.FM1_CHANGE
				|| field == StandardRecordFields.FM3_CHANGE
				|| field == StandardRecordFields.FM6_CHANGE
				|| field == StandardRecordFields.FY1_CHANGE
				|| field == StandardRecordFields.FY2_CHANGE
				|| field == StandardRecordFields.FY3_CHANGE
				|| field == StandardRecordFields.FY5_CHANGE
				|| field == StandardRecordFields.FY10_CHANGE)
			{
				return myRecord.ReadDoubleField(StandardActiveFields.RECENT) - rec.ReadReferenceField();
			}
			else if (field == StandardRecordFields.YTD_PERCENT_CHANGE 
				|| field == StandardRecordFields.MTD_PERCENT_CHANGE
				|| field == StandardRecordFields.QTD_PERCENT_CHANGE
				|| field == StandardRecordFields.FW_PERCENT_CHANGE
				|| field == StandardRecordFields.FM_PERCENT_CHANGE
				|| field == StandardRecordFields.FM1_PERCENT_CHANGE
				|| field == StandardRecordFields.FM3_PERCENT_CHANGE
				|| field == StandardRecordFields.FM6_PERCENT_CHANGE
				|| field == StandardRecordFields.FY1_PERCENT_CHANGE
				|| field == StandardRecordFields.FY2_PERCENT_CHANGE
				|| field == StandardRecordFields.FY3_PERCENT_CHANGE
				|| field == StandardRecordFields.FY5_PERCENT_CHANGE
				|| field == StandardRecordFields.FY10_PERCENT_CHANGE)
			{
				return ((myRecord.ReadDoubleField(StandardActiveFields.RECENT) - rec.ReadReferenceField()) / rec.ReadReferenceField() * 100);
			}
            else
            {
                return Value.GetUndefinedFor(field.FieldType);
            }
		}

		/// <summary>
		/// Reference dates are built from local time. YTD is the last day of the previous year. MTD
		/// is the day before the first of this month. QTD is the day before the first day of this
		/// quarter. FW is today at midnight minus seven days.
		/// </summary>
		private void CreateHistoricDates()
		{
			DateTime now = DateTime.Now;
			
			myYTDDate = new DateTime(now.Year - 1, 12, 31);
			myMTDDate = new DateTime(now.Year, now.Month, 1) - TimeSpan.FromDays(1);
			// month - 1 - (month - 1) % 3 + 1 gives the first month of the current quarter.
			// Example: month 5 gives 5 - 1 - 1 + 1 = 4, so the first of month 4 minus one day is
			// the last day of month 3.
			myQTDDate = new DateTime(now.Year, now.Month - 1 - (now.Month - 1) % 3 + 1, 1) - TimeSpan.FromDays(1);
			// Takes the first of the previous month and adds today's day minus one. Example: on
			// day 31 of month 3 in a non-leap year, the first of month 2 plus 30 days lands on day
			// 3 of month 3, because the added days roll past the shorter month.
			myFM1Date = new DateTime(now.Month == 1 ? now.Year - 1 : now.Year, now.Month == 1 ? 12 : now.Month - 1, 1);
			myFM1Date = myFM1Date.AddDays((now.Day - 1));
			// Goes three months back and wraps into the previous year for months 1 to 3. Example:
			// month 2, day 10 gives month 11 of the previous year, day 1 plus 9 days, which is day
			// 10.
			myFM3Date = new DateTime(now.Month < 4 ? now.Year - 1 : now.Year, now.Month < 4 ? now.Month + 9 : now.Month - 3, 1);
			myFM3Date = myFM3Date.AddDays((now.Day - 1));
			myFM6Date = new DateTime(now.Month < 7 ? now.Year - 1 : now.Year, now.Month < 7 ? now.Month + 6 : now.Month - 6, 1);
			myFM6Date = myFM6Date.AddDays((now.Day - 1));			
			myFWDate = new DateTime(now.Year, now.Month, now.Day) - TimeSpan.FromDays(7);

            //DatedFields
            myFY1Date = ClampToValidDate(now.Year - 1, now.Month, now.Day);
            myFY2Date = ClampToValidDate(now.Year - 2, now.Month, now.Day);
            myFY3Date = ClampToValidDate(now.Year - 3, now.Month, now.Day);
            myFY5Date = ClampToValidDate(now.Year - 5, now.Month, now.Day);
            myFY10Date = ClampToValidDate(now.Year - 10, now.Month, now.Day);
		}

        /// <summary>
        /// Lowers the day to the last day of the month when it is out of range. Example: day 29 of
        /// month 2 with a non-leap target year becomes day 28. This avoids the
        /// ArgumentOutOfRangeException that the DateTime constructor throws for invalid days.
        /// </summary>
        private static DateTime ClampToValidDate(int year, int month, int day)
        {
            int daysInMonth = DateTime.DaysInMonth(year, month);

            if (day > daysInMonth)
            {
                day = daysInMonth;
            }

            return new DateTime(year, month, day);
        }
		
		/// <summary>
		/// Scales the value, rounds to a whole number and scales back. Example: with a multiplier
		/// of 10000, 1.234567 becomes 12345.67, then 12346, then 1.2346. Math.Round without a mode
		/// rounds midpoints to the even neighbour.
		/// </summary>
		private double RoundDouble(double val)
		{
			return Math.Round(val * myRoundingMultiplier) / myRoundingMultiplier;
		}

		/// <summary>
		/// Uses the same scaling as RoundDouble on the price's double value and returns a new
		/// Price.
		/// </summary>
		private Price RoundPrice(Price val)
		{
			return new Price(Math.Round(val.AsDouble * myRoundingMultiplier) / myRoundingMultiplier);
		}

		/// <summary>
		/// Connect can be called repeatedly, by the lazy getters, Reconnect, the forward and
		/// market-id checks, and the external-id callback. The two guards make it a no-op without a
		/// session or while an external id is being resolved.
		/// </summary>
		private void Connect()
		{
			if (mySession == null)
			{
				return;
			}

			if (myExtResolutionInProgress)
			{
				return;
			}

			// Downloading is set before any branch below, so every path that follows starts from
			// that status.
			SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));

			// If the symbol can be an external id and has not been resolved, Connect only starts
			// resolution and returns without an active record. OnExtIdSymbolConverted later stores
			// myExtId and calls Connect again, and this check then fails because myExtId has a
			// value.
			if (myExtId.Value == null && myKit.ExtIdHandler.IsValidCandidate(mySymbolName.Decoded))
			{
				myExtResolutionInProgress = true;
				myKit.ExtIdHandler.ConvertExtId(mySymbolName.Decoded, this);
				return;
			}

			myRecord = mySession.GetActiveRecordFor(new RawSymbolName(mySymbolName.Decoded), myAmISnapshot);

			// A non-null LAST is taken to mean the active record already has data. The names,
			// currency, rounding and market id are then read at once instead of waiting for a
			// status change.
			if (myRecord.ReadField(StandardActiveFields.LAST) != null)
			{
				if (!myHaveFormatDef)
				{
					SetRoundingFormat();
				}
				
				// Spread records carry the forward return symbol in a different field from
				// ordinary active records.
				string forwardRetSym = (myRecord is McSpreadRecord) ?
					myRecord.ReadField(StandardActiveFields.SpreadForwardRetSym) as string
					: myRecord.ReadField(StandardActiveFields.ForwardRetSym) as string;
                int minutesDelayed = myRecord.ReadIntField(StandardActiveFields.MINUTES_DELAYED);

				// Delayed data is marked in the name. Example: forward symbol "XYZ" with 15
				// minutes delay becomes "XYZ [15]". A delay of 0 or less leaves the name
				// unchanged.
				if (!String.IsNullOrWhiteSpace(forwardRetSym) && minutesDelayed > 0)
					forwardRetSym += " [" + minutesDelayed + "]";

				string desc = myRecord.ReadField(StandardActiveFields.DESCRIPTION) as string;
				string currencyCode = myRecord.ReadField(StandardActiveFields.CURRENCY_CODE) as string;

				if (!String.IsNullOrWhiteSpace(forwardRetSym))
				{
					// The fields are assigned directly instead of through SetErgonomicNames or
					// SetCurrencyCode, so no ErgonomicNameChanged or CurrencyCodeChanged event is
					// raised here.
					myShortName = forwardRetSym;
				}

				if (!String.IsNullOrWhiteSpace(currencyCode))
				{
					myCurrencyCode = currencyCode;
				}

				// The market id comes from the active record and is needed before WELSALIO fields can
				// be read.
				myWELSALIOMarketId = myRecord.ReadIntField(McActiveRecord.MARKET_ID);

				// Int32.MinValue is the marker for no market id, and without one WELSALIO fields are
				// never read.
				if(myWELSALIOMarketId == Int32.MinValue)
				{
					mySkipReadingWELSALIOFields = true;
				}

                if (myRecord.ReadField(StandardActiveFields.RESERVED_CCS) as string != "downloading" && 
                    myRecord.ReadField(StandardActiveFields.RESERVED_FACTSET) as string != "downloading")
                {
                    // The switch to Ok is deferred through MessageQueuePoster instead of being
                    // made inside Connect. SetOkStatusDelayed checks the pending sources again
                    // when it runs.
                    MessageQueuePoster.Post(new VoidFunction(SetOkStatusDelayed));
                }
			}
			else if (myRecord.Status == 2)
			{
				
				SetStatus(StatusCode.Error, new SimpleStatusDescription( myRecord.StatusDescription.ToString() ));
				return;
			}

			// Every other path ends here. Later field updates and status changes of the active
			// record arrive through these listener interfaces.
			myRecord.AddActiveRecordListener(this);
			myRecord.AddStatusListener(this);
		}

		private void SetOkStatusDelayed()
		{
            // If WELSALIO fields were requested before the WELSALIO record existed, this read is repeated
            // so that record can be created.
            if (myWELSALIOFieldsRequested && myWELSALIORecord == null)
                this.ReadField(StandardRecordFields.LAST);
			// Ok is set only when the active record exists and neither reserved field reads
			// "downloading". Otherwise the status stays Downloading until one of the status
			// handlers completes it.
			if (myRecord != null && myRecord.ReadField(StandardActiveFields.RESERVED_CCS) as string != "downloading" && myRecord.ReadField(StandardActiveFields.RESERVED_FACTSET) as string != "downloading")
			{
				// Stays in Initialization while an WELSALIO record is still loading.
				if(myWELSALIORecord == null || myWELSALIORecord.StatusCode != StatusCode.Downloading)
				{
					SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
					FieldsChangedEvent?.Invoke(this, AllFields);
				}
			}
		}

		/// <summary>
		/// Does nothing until Connect has created an active record.
		/// </summary>
		public void Refresh()
		{
			if (myRecord != null)
			{
				myRecord.Refresh();
			}
		}

		/// <summary>
		/// The first read triggers Connect. If there is no session, or resolution is pending, the
		/// decoded symbol is returned unchanged.
		/// </summary>
		public string ShortName
		{
			get
			{
				if (myRecord == null)
				{
					Connect();
				}

				return myShortName;
			}
		}

		public string LongName
		{
			get
			{
				if (myRecord == null)
				{
					Connect();
				}

				return myLongName;
			}
		}

		public event ErgonomicNameChanged ErgonomicNameChanged;

		/// <summary>
		/// Used after external-id resolution. Unlike the direct assignments in Connect, it notifies
		/// ErgonomicNameChanged listeners.
		/// </summary>
		private void SetErgonomicNames(string shortName, string longName)
		{
			myShortName = shortName;
			myLongName = longName;
			if (ErgonomicNameChanged != null)
			{
				ErgonomicNameChanged.Invoke(this);
			}
		}

	    public event CurrencyCodeChanged CurrencyCodeChanged;

		/// <summary>
		/// Connects lazily like ShortName. The value stays null until Connect reads a non-blank
		/// CURRENCY_CODE.
		/// </summary>
		public string Currency
		{
			get
			{
				if (myRecord == null)
				{
					Connect();
				}

				return myCurrencyCode;
			}
		}

		/// <summary>
		/// Updates the code and notifies CurrencyCodeChanged listeners.
		/// </summary>
		private void SetCurrencyCode(string currencyCode)
		{
			myCurrencyCode = currencyCode;
			if (CurrencyCodeChanged != null)
			{
				CurrencyCodeChanged.Invoke(this);
			}
		}

		#region implement StatusListener
		void StatusListener.OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
		{
		}

		void StatusListener.OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
		{
		}

		/// <summary>
		/// Runs once, when the active status is 0 and CATEGORY has a value. Records that are
		/// neither McActiveRecord nor McSpreadRecord use 8 decimals. Otherwise a decimal format
		/// uses NumDecimals + 2 and a non-decimal one uses 8. The multiplier becomes 10^n only when
		/// n exceeds 6. Below that, S2F symbols use 100000 and all other symbols keep the default
		/// 1000000. Example: NumDecimals 5 gives 7 and a multiplier of 10000000. NumDecimals 2
		/// gives 4 and keeps 1000000.
		/// </summary>
		private void SetRoundingFormat()
		{
			if (!myHaveFormatDef && myRecord.Status == 0)
			{
				if (myRecord.ReadField(StandardActiveFields.CATEGORY) != null)
				{
					if (!(myRecord is McActiveRecord) && !(myRecord is McSpreadRecord))
					{
						myNumDecimals = 8;
					}
					else
					{
						FormatDefinition decDef =
							(myRecord is McActiveRecord) ? (myRecord as McActiveRecord).FormatDefinition :
							(myRecord as McSpreadRecord).FormatDefinition;

						myNumDecimals = decDef.Decimal ? decDef.NumDecimals + 2 : 8;
					}

					myHaveFormatDef = true;

					if (myNumDecimals > 6)
					{
						myRoundingMultiplier = (int)Math.Pow(10, myNumDecimals);
					}
					else
					{
						if (myIsS2F)
						{
							myRoundingMultiplier = 100000; //hard-coding 5 digits for S2F symbols
						}
					}
				}
			}
		}
		/// <summary>
		/// Handles status changes of the active record only. Status 0 triggers a read of every
		/// requested field. Completion is held back while WELSALIO is loading or still expected.
		/// Any other status is passed on at once.
		/// </summary>
		void StatusListener.OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
		{
			if (source != myRecord)
			{
				return;
			}

			if (!myHaveFormatDef)
			{
				SetRoundingFormat();
			}

			if (newStatus == 0)
			{
				// Fields not in the static map are looked up in the dynamic map, whose indexer
				// throws if the field is in neither.
				foreach (RecordField rf in myFieldsToRead)
				{
					if (ourToELJFieldMap.ContainsKey(rf))
					{
						myRecord.ReadField(ourToELJFieldMap[rf]);
					}
					else
					{
						myRecord.ReadField(ourToELJDynamicFieldMap[rf]);
					}
				}

				// Stays in Initialization while an WELSALIO record is still loading. Its own status
				// handler finishes the transition later.
				if (myWELSALIORecord != null && myWELSALIORecord.StatusCode == StatusCode.Downloading)
				{
					return;
				}

				// WELSALIO fields were asked for but no WELSALIO record exists yet, and a market id is
				// known. Status is held until the WELSALIO record is created and reports.
				if (myWELSALIOFieldsRequested && !mySkipReadingWELSALIOFields && myWELSALIOMarketId != Int32.MinValue)
				{
					return;
				}
			}

			// && binds tighter than ||, so the condition is (neither reserved field reads
			// "downloading" and no historic record is pending) or a nonzero status. A nonzero
			// status is therefore always converted and applied. Status 0 waits for all the pending
			// sources.
			if (myRecord.ReadField(StandardActiveFields.RESERVED_CCS) as string != "downloading" &&
			    myRecord.ReadField(StandardActiveFields.RESERVED_FACTSET) as string != "downloading" &&
			    hasPendingHistoricRecords() == false ||
			    newStatus != 0)
			{
				SetStatus(StatusCodeConverter.StatusCodeFromStatusListenerCode(newStatus), new SimpleStatusDescription(source.StatusDescription.ToString()));
			}
		}

		/// <summary>
		/// True while any single-day historic record is still Downloading. An empty dictionary
		/// gives false.
		/// </summary>
		private bool hasPendingHistoricRecords()
		{
			return myHistoricRecords.Values.Any(x => x.StatusCode == StatusCode.Downloading);
		}
		#endregion

		#region implement ExtIdListener
		/// <summary>
		/// Accepts only the answer for this record's own symbol, while it is still referenced and
		/// waiting for resolution. Stale or foreign callbacks are dropped. In every accepted case
		/// the supplied name moves to myExtId, so SymbolName keeps returning it and dispose removes
		/// the listener.
		/// </summary>
		public void OnExtIdSymbolConverted(string extId, string[][] convertedSymbols, string error)
		{
			if (extId != mySymbolName.Decoded)
			{
				return;
			}

			if (RefCount <= 0)
			{
				return;
			}

			if (!myExtResolutionInProgress)
			{
				return;
			}

			myExtResolutionInProgress = false;

			// No candidates give an error. The text depends on whether the handler reported an
			// error.
			if (convertedSymbols == null || convertedSymbols.Length == 0)
			{
				myExtId = mySymbolName;
				mySymbolName = new SymbolName(error == null ? "Symbol not found" : "Error resolving symbol");
				SetErgonomicNames(mySymbolName.Value, mySymbolName.Value);
				SetStatus(StatusCode.Error, new SimpleStatusDescription(mySymbolName.ToString()));
			}
			else if (convertedSymbols.Length == 1)
			{
				myExtId = mySymbolName;
				mySymbolName = new SymbolName(convertedSymbols[0][0]);
				Connect();
				SetErgonomicNames(mySymbolName.Value, mySymbolName.Value);
				FieldsChangedEvent?.Invoke(this, new RecordField[] { StandardRecordFields.DISPSYMBOL });
			}
			else if (convertedSymbols.Length > 1)
			{
				myExtId = mySymbolName;
				mySymbolName = new SymbolName(myKit.ExtIdHandler.CreateExtIdMessage(convertedSymbols));
				SetErgonomicNames(mySymbolName.Value, mySymbolName.Value);
				SetStatus(StatusCode.Error, new SimpleStatusDescription(mySymbolName.ToString()));
			}
		}
		#endregion

		/// <summary>
		/// Returns all RecordFields which can be read (including the history dependent fields).
		/// </summary>
		public static RecordField[] AllFields => ourAllFields;

		/// <summary>
		/// Returns the fact set fields tree. Inner values are Dictionary&lt;string, object&gt; instances; the leaf values are the field names as strings.
		/// </summary>
		public static Dictionary<string, object> FactSetFieldsTree => ourFactSetFieldsTree;

		/// <summary>
		/// First: origin field name, second: origin field description.
		/// </summary>
		public static Dictionary<string, string> FactSetOriginFieldNames => ourFactSetOriginFieldNames;

		/// <summary>
		/// Pairs one ActiveField with one RecordField so the mapping table below can be written as
		/// a single list.
		/// </summary>
		private struct FMEntry
		{
			public ActiveField saf;
			public RecordField rf;
			public static FMEntry Create(ActiveField asaf, RecordField arf)
			{
				return new FMEntry { saf = asaf, rf = arf };
			}
		}

		/// <summary>
		/// Builds both directions of the fixed field mapping. One ActiveField can feed several
		/// RecordFields, for example LAST_TIME feeds LAST_TIME and DATE, OPTION_FLAGS feeds four
		/// fields and UNDEFINED feeds the unadjusted fields, so the forward map holds lists. Each
		/// RecordField has exactly one ActiveField, and a repeated RecordField keeps its last
		/// entry.
		/// </summary>
		private static void CreateFieldsMapping()
		{
			ourFromELJFieldMap = new Dictionary<ActiveField, List<RecordField>>();
			ourToELJFieldMap = new Dictionary<RecordField, ActiveField>();

			foreach(FMEntry entry in new List<FMEntry>{
			FMEntry.Create(StandardActiveFields.SYMBOL, StandardRecordFields.SYMBOL),
			FMEntry.Create(StandardActiveFields.LAST, StandardRecordFields.LAST),
			FMEntry.Create(StandardActiveFields.RECENT, StandardRecordFields.RECENT),
			FMEntry.Create(StandardActiveFields.OPEN, StandardRecordFields.OPEN),
			FMEntry.Create(StandardActiveFields.HIGH, StandardRecordFields.HIGH),
			FMEntry.Create(StandardActiveFields.LOW, StandardRecordFields.LOW),
			FMEntry.Create(StandardActiveFields.CLOSE, StandardRecordFields.CLOSE),
			FMEntry.Create(StandardActiveFields.LAST_TIME, StandardRecordFields.LAST_TIME),
			FMEntry.Create(StandardActiveFields.LAST_TIME, StandardRecordFields.DATE),
			FMEntry.Create(StandardActiveFields.BID, StandardRecordFields.BID),
			FMEntry.Create(StandardActiveFields.ASK, StandardRecordFields.ASK),
			FMEntry.Create(StandardActiveFields.TRADE_SIZE, StandardRecordFields.TRADE_SIZE),
			FMEntry.Create(StandardActiveFields.TRADE_EXCHANGE, StandardRecordFields.TRADEEXCHANGE),
			FMEntry.Create(StandardActiveFields.DTE, StandardRecordFields.DTE),
			FMEntry.Create(StandardActiveFields.NET_CHANGE, StandardRecordFields.NET_CHANGE),
			FMEntry.Create(StandardActiveFields.PERCENT_CHANGE, StandardRecordFields.PERCENT_CHANGE),
			FMEntry.Create(StandardActiveFields.EXCHANGE, StandardRecordFields.EXCHANGE),
			FMEntry.Create(StandardActiveFields.BID_EXCHANGE, StandardRecordFields.BIDEXCHANGE),
			FMEntry.Create(StandardActiveFields.ASK_EXCHANGE, StandardRecordFields.ASKEXCHANGE),
			FMEntry.Create(StandardActiveFields.LAST_SEQUENCE_NUMBER, StandardRecordFields.LAST_SEQNUM),
			FMEntry.Create(StandardActiveFields.BID_SEQUENCE_NUMBER, StandardRecordFields.BID_SEQNUM),
			FMEntry.Create(StandardActiveFields.ASK_SEQUENCE_NUMBER, StandardRecordFields.ASK_SEQNUM),
			FMEntry.Create(StandardActiveFields.BAR_TIME, StandardRecordFields.BAR_TIME),
			FMEntry.Create(StandardActiveFields.DESCRIPTION, StandardRecordFields.DESCRIPTION),
			FMEntry.Create(StandardActiveFields.EXPIRATION, StandardRecordFields.EXPIRATION),
			FMEntry.Create(StandardActiveFields.CURRENT_TRADING_DATE, StandardRecordFields.CURRENT_TRADING_DAY),
			FMEntry.Create(StandardActiveFields.VOLUME, StandardRecordFields.VOLUME),
			FMEntry.Create(StandardActiveFields.OPEN_INT, StandardRecordFields.OPEN_INT),
			FMEntry.Create(StandardActiveFields.BID_VOLUME, StandardRecordFields.BID_SIZE),
			FMEntry.Create(StandardActiveFields.ASK_VOLUME, StandardRecordFields.ASK_SIZE),
			FMEntry.Create(StandardActiveFields.STRIKE, StandardRecordFields.STRIKE),
			FMEntry.Create(StandardActiveFields.MIDPOINT, StandardRecordFields.MIDPOINT),
			FMEntry.Create(StandardActiveFields.PREV_SETTLE, StandardRecordFields.PREV_SETTLE),
			FMEntry.Create(StandardActiveFields.NEW_SETTLE, StandardRecordFields.NEW_SETTLE),
			FMEntry.Create(StandardActiveFields.NEW_SETTLE, StandardRecordFields.SETTLEMENT),
			FMEntry.Create(StandardActiveFields.SCHG, StandardRecordFields.SETTLE_CHANGE),
			FMEntry.Create(StandardActiveFields.CURRENCY_CODE, StandardRecordFields.CURRENCY_CODE),
			FMEntry.Create(StandardActiveFields.UNDERLYING, StandardRecordFields.UND_INSTRUMENT),
			FMEntry.Create(StandardActiveFields.POINT_VALUE, StandardRecordFields.POINT_VALUE),
			FMEntry.Create(StandardActiveFields.FRACTION_ID, StandardRecordFields.FRACTION_ID),
			FMEntry.Create(StandardActiveFields.UNIT, StandardRecordFields.UNIT),
			FMEntry.Create(StandardActiveFields.CATEGORY, StandardRecordFields.TYPE),
			FMEntry.Create(StandardActiveFields.TDTE, StandardRecordFields.DTE_TD),
			FMEntry.Create(StandardActiveFields.OPTION_FLAGS, StandardRecordFields.OPT_FLAGS),
			FMEntry.Create(StandardActiveFields.OPTION_FLAGS, StandardRecordFields.IS_PUT),
			FMEntry.Create(StandardActiveFields.OPTION_FLAGS, StandardRecordFields.IS_DTE_USES_TRDAYS),
			FMEntry.Create(StandardActiveFields.OPTION_FLAGS, StandardRecordFields.IS_YIELD_BASED),
			FMEntry.Create(StandardActiveFields.DELIVERY, StandardRecordFields.DELIVERY),
			FMEntry.Create(StandardActiveFields.ACCRUED_INTEREST, StandardRecordFields.ACCRUED_INTEREST),
			FMEntry.Create(StandardActiveFields.BID_TIME, StandardRecordFields.BID_TIME),
			FMEntry.Create(StandardActiveFields.ASK_TIME, StandardRecordFields.ASK_TIME),
			FMEntry.Create(StandardActiveFields.ASK_SPREAD, StandardRecordFields.ASK_SPREAD),
			FMEntry.Create(StandardActiveFields.BID_SPREAD, StandardRecordFields.BID_SPREAD),
			FMEntry.Create(StandardActiveFields.BENCHMARK_YIELD, StandardRecordFields.BENCHMARK_YIELD),
			FMEntry.Create(StandardActiveFields.BULLET_PRICE, StandardRecordFields.BULLET_PRICE),
			FMEntry.Create(StandardActiveFields.BULLET_YIELD, StandardRecordFields.BULLET_YIELD),
			FMEntry.Create(StandardActiveFields.CONVEXITY, StandardRecordFields.CONVEXITY),
			FMEntry.Create(StandardActiveFields.EFFECTIVE_DURATION, StandardRecordFields.EFFECTIVE_DURATION),
			FMEntry.Create(StandardActiveFields.MID_SPREAD, StandardRecordFields.MID_SPREAD),
			FMEntry.Create(StandardActiveFields.MID_YIELD, StandardRecordFields.MID_YIELD),
			FMEntry.Create(StandardActiveFields.REDEMPTION_PRICE, StandardRecordFields.REDEMPTION_PRICE),
			FMEntry.Create(StandardActiveFields.REDEMPTION_DATE, StandardRecordFields.REDEMPTION_DATE),
			FMEntry.Create(StandardActiveFields.SETTLEMENT_DATE, StandardRecordFields.SETTLEMENT_DATE),

			FMEntry.Create(StandardActiveFields.YIELD_TYPE, StandardRecordFields.YIELD_TYPE),
			FMEntry.Create(StandardActiveFields.UNDERLYING_NAME, StandardRecordFields.UNDERLYING_NAME),
			FMEntry.Create(StandardActiveFields.SOURCE_TICKER, StandardRecordFields.SOURCE_TICKER),
			FMEntry.Create(StandardActiveFields.RTS_INSTRUMENT_TYPE, StandardRecordFields.RTS_INSTRUMENT_TYPE),
			FMEntry.Create(StandardActiveFields.CUSIP, StandardRecordFields.CUSIP),
            FMEntry.Create(StandardActiveFields.ISIN, StandardRecordFields.ISIN),
            FMEntry.Create(StandardActiveFields.SEDOL, StandardRecordFields.SEDOL),
			FMEntry.Create(StandardActiveFields.CumulativeVolume, StandardRecordFields.ACC_VOLUME),
			FMEntry.Create(StandardActiveFields.LastTradeTime, StandardRecordFields.LAST_TRADE_TIME),

            FMEntry.Create(StandardActiveFields.BID_YIELD, StandardRecordFields.BID_YIELD),
            FMEntry.Create(StandardActiveFields.ASK_YIELD, StandardRecordFields.ASK_YIELD),
            FMEntry.Create(StandardActiveFields.COUPON_DOUBLE, StandardRecordFields.COUPON),
			FMEntry.Create(StandardActiveFields.MATURITY_DATE, StandardRecordFields.MATURITY_DATE),

  			FMEntry.Create(StandardActiveFields.MARK_PRICE, StandardRecordFields.BA_MID_PRICE),
			FMEntry.Create(StandardActiveFields.MARK_PRICE_CHANGE, StandardRecordFields.BA_MID_PRICE_CHANGE),

            FMEntry.Create(StandardActiveFields.ForwardRetSym, StandardRecordFields.FORWARD_SYMBOL),

            FMEntry.Create(StandardActiveFields.MARKET, StandardRecordFields.MARKET),
            FMEntry.Create(StandardActiveFields.LAST_OR_SETTLE, StandardRecordFields.LAST_OR_SETTLE),
            FMEntry.Create(StandardActiveFields.FIFTYTWO_HIGH, StandardRecordFields.FIFTYTWO_HIGH),
            FMEntry.Create(StandardActiveFields.FIFTYTWO_LOW, StandardRecordFields.FIFTYTWO_LOW),
			FMEntry.Create(StandardActiveFields.FIFTYTWO_HIGH_DATE, StandardRecordFields.FIFTYTWO_H_DATE),
			FMEntry.Create(StandardActiveFields.FIFTYTWO_LOW_DATE, StandardRecordFields.FIFTYTWO_L_DATE),
            FMEntry.Create(StandardActiveFields.ANNUAL_DIVIDEND, StandardRecordFields.ANNUAL_DIVIDEND),
            FMEntry.Create(StandardActiveFields.ASK_QUALIFIER_1, StandardRecordFields.ASK_QUALIFIER_1),
			FMEntry.Create(StandardActiveFields.ASK_QUALIFIER_2, StandardRecordFields.ASK_QUALIFIER_2),
			FMEntry.Create(StandardActiveFields.ASK_QUALIFIER_3, StandardRecordFields.ASK_QUALIFIER_3),
			FMEntry.Create(StandardActiveFields.ASK_QUALIFIER_4, StandardRecordFields.ASK_QUALIFIER_4),
			FMEntry.Create(StandardActiveFields.BID_QUALIFIER_1, StandardRecordFields.BID_QUALIFIER_1),
			FMEntry.Create(StandardActiveFields.BID_QUALIFIER_2, StandardRecordFields.BID_QUALIFIER_2),
			FMEntry.Create(StandardActiveFields.BID_QUALIFIER_3, StandardRecordFields.BID_QUALIFIER_3),
			FMEntry.Create(StandardActiveFields.BID_QUALIFIER_4, StandardRecordFields.BID_QUALIFIER_4),
			FMEntry.Create(StandardActiveFields.LAST_QUALIFIER_1, StandardRecordFields.LAST_QUALIFIER_1),
			FMEntry.Create(StandardActiveFields.LAST_QUALIFIER_2, StandardRecordFields.LAST_QUALIFIER_2),
			FMEntry.Create(StandardActiveFields.LAST_QUALIFIER_3, StandardRecordFields.LAST_QUALIFIER_3),
			FMEntry.Create(StandardActiveFields.LAST_QUALIFIER_4, StandardRecordFields.LAST_QUALIFIER_4),
			FMEntry.Create(StandardActiveFields.FORMT_QUALIFIER_1, StandardRecordFields.FORMT_QUALIFIER_1),
			FMEntry.Create(StandardActiveFields.FORMT_QUALIFIER_2, StandardRecordFields.FORMT_QUALIFIER_2),
			FMEntry.Create(StandardActiveFields.FORMT_QUALIFIER_3, StandardRecordFields.FORMT_QUALIFIER_3),
			FMEntry.Create(StandardActiveFields.FORMT_QUALIFIER_4, StandardRecordFields.FORMT_QUALIFIER_4),
			FMEntry.Create(StandardActiveFields.MID_PRICE_QUALIFIER1, StandardRecordFields.MID_QUALIFIER_1),
			FMEntry.Create(StandardActiveFields.MID_PRICE_QUALIFIER2, StandardRecordFields.MID_QUALIFIER_2),
			FMEntry.Create(StandardActiveFields.MID_PRICE_QUALIFIER3, StandardRecordFields.MID_QUALIFIER_3),
			FMEntry.Create(StandardActiveFields.MID_PRICE_QUALIFIER4, StandardRecordFields.MID_QUALIFIER_4),
			FMEntry.Create(StandardActiveFields.AVERAGE_VOLUME, StandardRecordFields.AVERAGE_VOLUME),
			FMEntry.Create(StandardActiveFields.BLOCK_TRADE_COUNT1, StandardRecordFields.BLOCK_TRADE_COUNT1),
			FMEntry.Create(StandardActiveFields.BLOCK_TRADE_COUNT2, StandardRecordFields.BLOCK_TRADE_COUNT2),
			FMEntry.Create(StandardActiveFields.BLOCK_TRADE_COUNT3, StandardRecordFields.BLOCK_TRADE_COUNT3),
			FMEntry.Create(StandardActiveFields.BLOCK_TRADE_VOLUME1, StandardRecordFields.BLOCK_TRADE_VOLUME1),
			FMEntry.Create(StandardActiveFields.BLOCK_TRADE_VOLUME2, StandardRecordFields.BLOCK_TRADE_VOLUME2),
			FMEntry.Create(StandardActiveFields.BLOCK_TRADE_VOLUME3, StandardRecordFields.BLOCK_TRADE_VOLUME3),
			FMEntry.Create(StandardActiveFields.BUYER_ID, StandardRecordFields.BUYER_ID),
			FMEntry.Create(StandardActiveFields.SELLER_ID, StandardRecordFields.SELLER_ID),
			FMEntry.Create(StandardActiveFields.CLOSE2, StandardRecordFields.CLOSE2),
			FMEntry.Create(StandardActiveFields.CONTRACT_HIGH, StandardRecordFields.CONTRACTHIGH),
			FMEntry.Create(StandardActiveFields.CONTRACT_LOW, StandardRecordFields.CONTRACTLOW),
			FMEntry.Create(StandardActiveFields.CONTRACT_HIGH_DATE, StandardRecordFields.CONTRACTHIGHDATE),
			FMEntry.Create(StandardActiveFields.CONTRACT_LOW_DATE, StandardRecordFields.CONTRACTLOWDATE),
			FMEntry.Create(StandardActiveFields.CONTRACT_HIGH_VOLUME, StandardRecordFields.CONTRACTHIGHVOLUME),
			FMEntry.Create(StandardActiveFields.CONTRACT_LOW_VOLUME, StandardRecordFields.CONTRACTLOWVOLUME),
			FMEntry.Create(StandardActiveFields.DELIVERY_DATE, StandardRecordFields.DELIVERY_DATE),
			FMEntry.Create(StandardActiveFields.DESCRIPTION2, StandardRecordFields.DESCRIPTION2),
			FMEntry.Create(StandardActiveFields.DIVIDEND, StandardRecordFields.DIVIDEND),
			FMEntry.Create(StandardActiveFields.DIVIDEND_YIELD, StandardRecordFields.DIVIDEND_YIELD),
			FMEntry.Create(StandardActiveFields.EPS, StandardRecordFields.EPS),
			FMEntry.Create(StandardActiveFields.SHARES, StandardRecordFields.SHARES),
			FMEntry.Create(StandardActiveFields.YIELD, StandardRecordFields.YIELD),
			FMEntry.Create(StandardActiveFields.OPTION_TYPE, StandardRecordFields.OPTION_TYPE),
			FMEntry.Create(StandardActiveFields.NET_ASSET_VALUE, StandardRecordFields.NET_ASSET_VALUE),
			FMEntry.Create(StandardActiveFields.MINUTES_DELAYED, StandardRecordFields.MINUTES_DELAYED),
			FMEntry.Create(StandardActiveFields.ISSUE_DESCRIPTION, StandardRecordFields.ISSUE_DESCRIPTION),
			FMEntry.Create(StandardActiveFields.XDIV_DATE, StandardRecordFields.XDIV_DATE),
			FMEntry.Create(StandardActiveFields.PRICE_SPREAD_TYPE_DESCRIPTION, StandardRecordFields.PRICE_SPREAD_TYPE_DESCRIPTION),
			FMEntry.Create(StandardActiveFields.VWAP, StandardRecordFields.VWAP),
			FMEntry.Create(StandardActiveFields.DIV_INTERVAL, StandardRecordFields.DIVIDEND_INTERVAL),
			FMEntry.Create(StandardActiveFields.FORMT, StandardRecordFields.FORMT),
			FMEntry.Create(StandardActiveFields.BETA, StandardRecordFields.BETA),
            FMEntry.Create(StandardActiveFields.RESERVED_CCS, StandardRecordFields.RESERVED_CCS),
            FMEntry.Create(StandardActiveFields.RESERVED_FACTSET, StandardRecordFields.RESERVED_FACTSET),
			FMEntry.Create(StandardActiveFields.MARKET_CAP, StandardRecordFields.MARKET_CAP),
			FMEntry.Create(StandardActiveFields.PE, StandardRecordFields.PE),
			FMEntry.Create(StandardActiveFields.FORMT_NET_CHANGE, StandardRecordFields.FORMT_NET_CHANGE),
			FMEntry.Create(StandardActiveFields.FORMT_PERCENT_CHANGE, StandardRecordFields.FORMT_PERCENT_CHANGE),
			FMEntry.Create(StandardActiveFields.PRICE_TO_SALES, StandardRecordFields.PRICE_TO_SALES),
			FMEntry.Create(StandardActiveFields.MEAN_EPS_EST_FWD_CQTR, StandardRecordFields.MEAN_EPS_EST_FWD_CQTR),
			FMEntry.Create(StandardActiveFields.MEAN_EPS_EST_FWD_NQTR, StandardRecordFields.MEAN_EPS_EST_FWD_NQTR),
			FMEntry.Create(StandardActiveFields.MEAN_EPS_EST_FWD_N2QTR, StandardRecordFields.MEAN_EPS_EST_FWD_N2QTR),
			FMEntry.Create(StandardActiveFields.MEAN_EPS_EST_FWD_CFY, StandardRecordFields.MEAN_EPS_EST_FWD_CFY),
			FMEntry.Create(StandardActiveFields.MEAN_EPS_EST_FWD_NFY, StandardRecordFields.MEAN_EPS_EST_FWD_NFY),
			FMEntry.Create(StandardActiveFields.MEAN_EPS_EST_FWD_N2FY, StandardRecordFields.MEAN_EPS_EST_FWD_N2FY),
			FMEntry.Create(StandardActiveFields.MARKET_CAP_TOTALCOMMON, StandardRecordFields.MARKET_CAP_TOTALCOMMON),
			FMEntry.Create(StandardActiveFields.PEG_RATIO, StandardRecordFields.PEG_RATIO),
			FMEntry.Create(StandardActiveFields.BOOK_VALUE_PER_SHARE, StandardRecordFields.BOOK_VALUE_PER_SHARE),
		
			FMEntry.Create(StandardActiveFields.BLOCK_TRADE_TOTAL_COUNT, StandardRecordFields.BLOCK_TRADE_TOTAL_COUNT),
			FMEntry.Create(StandardActiveFields.BLOCK_TRADE_TOTAL_VOLUME, StandardRecordFields.BLOCK_TRADE_TOTAL_VOLUME),
			FMEntry.Create(StandardActiveFields.OPEN_INT_PERCENT_CHANGE, StandardRecordFields.OPEN_INT_PERCENT_CHANGE),
			FMEntry.Create(StandardActiveFields.FX_REFERENCE_BID, StandardRecordFields.FX_REFERENCE_BID),
			FMEntry.Create(StandardActiveFields.FX_REFERENCE_ASK, StandardRecordFields.FX_REFERENCE_ASK),
			FMEntry.Create(StandardActiveFields.ICE_THEO_CHANGE, StandardRecordFields.ICE_THEO_CHANGE),
			FMEntry.Create(StandardActiveFields.ICE_THEO_PERCENT_CHANGE, StandardRecordFields.ICE_THEO_PERCENT_CHANGE),
			FMEntry.Create(StandardActiveFields.RECENT_PLUS_BLOCK, StandardRecordFields.RECENT_PLUS_BLOCK),
			FMEntry.Create(StandardActiveFields.LAST_TRADE_TYPE, StandardRecordFields.LAST_TRADE_TYPE),

			FMEntry.Create(StandardActiveFields.LAST_TRADE_TYPE_DESCRIPTION, StandardRecordFields.LAST_TRADE_TYPE_DESCRIPTION),

			FMEntry.Create(StandardActiveFields.UNDEFINED, StandardRecordFields.UNADJUSTED_OPEN),
			FMEntry.Create(StandardActiveFields.UNDEFINED, StandardRecordFields.UNADJUSTED_HIGH),
			FMEntry.Create(StandardActiveFields.UNDEFINED, StandardRecordFields.UNADJUSTED_LOW),
			FMEntry.Create(StandardActiveFields.UNDEFINED, StandardRecordFields.UNADJUSTED_CLOSE),
			FMEntry.Create(StandardActiveFields.UNDEFINED, StandardRecordFields.UNADJUSTED_LAST),
			FMEntry.Create(StandardActiveFields.UNDEFINED, StandardRecordFields.UNADJUSTED_VOLUME),

			FMEntry.Create(McActiveRecord.RESERVED_ESIGNAL_KEY, StandardRecordFields.RESERVED_ESIGNAL_KEY),

			FMEntry.Create(StandardActiveFields.UNDEFINED, StandardRecordFields.LAST_TIME_TS)
			})
			{
				if (!ourFromELJFieldMap.ContainsKey(entry.saf))
				{
					ourFromELJFieldMap[entry.saf] = new List<RecordField>();
				}
				ourFromELJFieldMap[entry.saf].Add(entry.rf);
				ourToELJFieldMap[entry.rf] = entry.saf;

				// An ExtRefName that is already set is kept. Otherwise the field takes the
				// ActiveField's name.
				if (entry.rf.ExtRefName == null)
				{
					entry.rf.ExtRefName = entry.saf.Name;
				}
			}

			// Set after the loop so these names take precedence over anything assigned in it. DATE
			// shares LAST_TIME as its source and TYPE comes from CATEGORY.
			StandardRecordFields.DATE.ExtRefName = "Date";
			StandardRecordFields.TYPE.ExtRefName = "Type";

			// The initial field list is every fixed mapped field followed by the history-dependent
			// fields. UpdateFieldsMapping later rebuilds or extends it.
			List<RecordField> fieldIter = new List<RecordField>(ourToELJFieldMap.Keys);
			fieldIter.AddRange(ourHistoryDependentFields);
			ourAllFields = fieldIter.ToArray();
		}

		/// <summary>
		/// Extends the shared static tables with the field sets that are only known at run time.
		/// Each dynamic group needs a non-null manager, and each skips names it already holds, so
		/// fields added by an earlier call are not added again. The field list is then rebuilt or
		/// appended to, and every field gets a default source and a "source." twin.
		/// </summary>
		public static void UpdateFieldsMapping(MELVORIXUnitManager mgr, RecordFacet recognitionRecordFacet, RecordFacet welsalioRecordFacet, TimeSeriesFacet idapiTSFacet)
		{
			if (mgr != null && 
				StandardActiveFields.LRTFields != null &&
				StandardActiveFields.LRTFields.Length > 0)
			{
                ourLRTActiveFields = new List<ActiveField>(StandardActiveFields.LRTFields).ToArray();

				foreach (ActiveField fld in ourLRTActiveFields)
				{
					// An LRT field is added only if its name is neither an LRT field already nor a
					// fixed mapped field.
					if (!ourLRTRecordFields.ContainsKey(fld.Name) &&
					    (from x in ourToELJFieldMap.Keys
							where x.Name == fld.Name
							select x).Any() == false)
					{
						RecordField rf = new RecordField(fld.Name, fld.AbbreviatedName, fld.Type, true, fld.CurrencyConvertable, false, fld.FormatType);

                        // Fields named in ourOverrideTypesForFields are rebuilt with the override
                        // type and no format type.
                        if (ourOverrideTypesForFields.ContainsKey(fld.Name))
                        {
                            rf = new RecordField(fld.Name, fld.AbbreviatedName, ourOverrideTypesForFields[fld.Name], true, fld.CurrencyConvertable, false, null);
                        }

						// LRT codes 0 and Int32.MinValue carry no unit data. Other codes get the
						// unit and unit type from the manager, and a code without an offset is
						// marked as a relative unit.
						if (fld.LRTCode != 0 &&
							fld.LRTCode != Int32.MinValue)
						{
							if (!String.IsNullOrEmpty(mgr.GetUnitForLRT(fld.LRTCode)))
							{
								rf.UnitCode = mgr.GetUnitForLRT(fld.LRTCode);
							}

							if (!String.IsNullOrEmpty(mgr.GetUnitTypeForLRT(fld.LRTCode)))
							{
								rf.UnitType = mgr.GetUnitTypeForLRT(fld.LRTCode);
							}

							if (!mgr.LRTHasOffset(fld.LRTCode))
							{
								rf.IsRelativeUnit = true;
							}
						}
					
						rf.Caption = fld.DisplayName;
						ourLRTRecordFields.Add(fld.Name, rf);
						// Dictionary.Add throws on a duplicate key, so the name check above keeps
						// repeated calls from adding the same field twice.
						ourFromELJDynamicFieldMap.Add(fld, rf);
						ourToELJDynamicFieldMap.Add(rf, fld);
					}
				}
			}

			if ( mgr != null && 
				StandardActiveFields.CCSFields != null &&
				StandardActiveFields.CCSFields.Length != 0)
			{
				List<ActiveField> allVisibleCCSFields = new List<ActiveField>();

				foreach (ActiveField fld in StandardActiveFields.CCSFields)
				{
					// CCS fields whose names start with these prefixes are left out of the visible
					// set and get no RecordField.
					if (!fld.Name.StartsWith("AGF_") && 
					    !fld.Name.StartsWith("ARF_") && 
					    !fld.Name.StartsWith("CCS") &&
						!fld.Name.StartsWith("*RESERVED"))
					{
						allVisibleCCSFields.Add(fld);
					}
				}
                
				ourCCSActiveFields = allVisibleCCSFields.ToArray();

				foreach (ActiveField fld in ourCCSActiveFields)
				{
					// Unlike the LRT group, CCS names are checked only against earlier CCS fields,
					// not against the fixed map.
					if (!ourCCSRecordFields.ContainsKey(fld.Name))
					{
						var rf = new RecordField(fld.Name, fld.AbbreviatedName, fld.Type, true, fld.CurrencyConvertable, false, fld.FormatType);

						if (ourOverrideTypesForFields.ContainsKey(fld.Name))
						{
							rf = new RecordField(fld.Name, fld.AbbreviatedName, ourOverrideTypesForFields[fld.Name], true, fld.CurrencyConvertable, false, null);
						}

						rf.Caption = fld.DisplayName;
						ourCCSRecordFields.Add(fld.Name, rf);
						ourFromELJDynamicFieldMap.Add(fld, rf);
						ourToELJDynamicFieldMap.Add(rf, fld);
					}
				}
	        }

			if (mgr != null &&
			    StandardActiveFields.FactSetFields != null &&
			    StandardActiveFields.FactSetFields.Length > 0)
			{
				List<ActiveField> allFactSetFields = new List<ActiveField>();

				foreach (ActiveField fld in StandardActiveFields.FactSetFields)
				{
					allFactSetFields.Add(fld);
				}

				Dictionary<string, object> tree;
				List<ActiveField> visibleFields;
				ActiveField[] visibleFieldArray;

				{
					tree = new Dictionary<string, object>();
					visibleFields = new List<ActiveField>();

					foreach (ActiveField fld in allFactSetFields)
					{
						// Builds a three-level tree: origin name, then derivative description,
						// then display name mapped to the field name. Only the leaf FactSetFields
						// become visible fields, and the origin descriptions are kept by name. An
						// origin whose name is already in the tree is skipped with all of its
						// derivatives.
						if (fld is com.dallezo.marketcenter.factset.FactSetOriginField origin)
						{
							ourFactSetOriginFieldNames[origin.Name] = origin.Description;

							if (!tree.ContainsKey(fld.Name))
							{
								var level2Dic = new Dictionary<string, object>();
								tree[fld.Name] = level2Dic;

								foreach (com.dallezo.marketcenter.factset.FactSetDerivativeField der in origin.Derivatives)
								{
									var level3Dic = new Dictionary<string, object>();
									level2Dic[der.Description] = level3Dic;

									foreach (com.dallezo.marketcenter.factset.FactSetField fs in der.Derivatives)
									{
										level3Dic[fs.DisplayName] = fs.Name;
										visibleFields.Add(fs);
									}
								}
							}
						}
					}

					visibleFieldArray = visibleFields.ToArray();
				}

				// The tree and the visible array are replaced on every call, not merged with
				// earlier ones.
				ourFactSetActiveFields = visibleFieldArray;
				ourFactSetFieldsTree = tree;

				foreach (ActiveField fld in ourFactSetActiveFields)
				{
					// Origin and derivative nodes are never mapped to RecordFields. Only leaf
					// fields can be read.
					if (fld is com.dallezo.marketcenter.factset.FactSetOriginField || fld is com.dallezo.marketcenter.factset.FactSetDerivativeField)
					{
						continue;
					}

					if (!ourFactSetRecordFields.ContainsKey(fld.Name))
					{
						var rf = new RecordField(fld.Name, fld.AbbreviatedName, fld.Type, true, fld.CurrencyConvertable, false, fld.FormatType);
						rf.IsFactSet = true;

						if (ourOverrideTypesForFields.ContainsKey(fld.Name))
						{
							rf = new RecordField(fld.Name, fld.AbbreviatedName, ourOverrideTypesForFields[fld.Name], true, fld.CurrencyConvertable, false, null);
						}

						rf.Caption = fld.DisplayName;
						ourFactSetRecordFields.Add(fld.Name, rf);
						ourFromELJDynamicFieldMap.Add(fld, rf);
						ourToELJDynamicFieldMap.Add(rf, fld);
					}
					else
					{

						RecordField rf = ourFactSetRecordFields[fld.Name];
						ourFromELJDynamicFieldMap[fld] = rf;
						ourToELJDynamicFieldMap[rf] = fld;
					}
				}
			}

			if (mgr != null &&
			    StandardActiveFields.CloudQuantFields != null &&
			    StandardActiveFields.CloudQuantFields.Length > 0)
			{
				List<ActiveField> allCQFields = new List<ActiveField>();

				foreach (ActiveField fld in StandardActiveFields.CloudQuantFields)
				{
					allCQFields.Add(fld);
				}

				ourCQActiveFields = allCQFields.ToArray();

				foreach (ActiveField fld in ourCQActiveFields)
				{
					if (!ourCQRecordFields.ContainsKey(fld.Name))
					{
						// CloudQuant fields take their presentable flag from the ActiveField,
						// whereas the other groups pass true.
						var rf = new RecordField(fld.Name, fld.AbbreviatedName, fld.Type, fld.IsPresentable, fld.CurrencyConvertable, false, fld.FormatType);

						if (ourOverrideTypesForFields.ContainsKey(fld.Name))
						{
							rf = new RecordField(fld.Name, fld.AbbreviatedName, ourOverrideTypesForFields[fld.Name], fld.IsPresentable, fld.CurrencyConvertable, false, null);
						}

						rf.Caption = fld.DisplayName;
						ourCQRecordFields.Add(fld.Name, rf);
						ourFromELJDynamicFieldMap.Add(fld, rf);
						ourToELJDynamicFieldMap.Add(rf, fld);
					}
				}
			}

			// A flex field is added only when its name is unknown to the fixed map, to every other
			// dynamic group and to the analytics names. It maps to a null ActiveField and has no
			// reverse entry.
			if (mgr != null && ELJTimeSeriesIterator.FlexFields != null && ELJTimeSeriesIterator.FlexFields.Length > 0)
			{
				foreach (DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField fld in ELJTimeSeriesIterator.FlexFields)
				{
					if (!(from x in ourToELJFieldMap.Keys
						  where x.Name == fld.Name
						  select x).Any() && 
						!ourFlexRecordFields.ContainsKey(fld.Name) &&
                        !ourLRTRecordFields.ContainsKey(fld.Name) &&
						!ourCCSRecordFields.ContainsKey(fld.Name) &&
						!ourFactSetRecordFields.ContainsKey(fld.Name) &&
						!ourCQRecordFields.ContainsKey(fld.Name) &&
						!ourAnalyticsFieldsNames.Contains(fld.Name))
					{
						// Only double-typed flex fields are created as currency-convertible. Unit
						// data is copied from the time series field.
						var rf = new RecordField(fld.Name, fld.Name, fld.FieldType, false, fld.FieldType == typeof(double), false, fld.FormatType)
						{
							UnitCode = fld.UnitCode,
							UnitType = fld.UnitType,
							IsRelativeUnit = fld.IsRelativeUnit
						};
						ourFlexRecordFields.Add(fld.Name, rf);
						ourToELJDynamicFieldMap.Add(rf, null);
					}
				}
			}

			// IDAPI time series fields follow the same rule as flex fields and must also be absent
			// from earlier IDAPI fields. Each is mapped to a null ActiveField.
			if (mgr != null && idapiTSFacet != null && idapiTSFacet.GetFieldsFor(new SymbolName("$ALLIDAPIFIELDS$"), new SimpleTimeSeriesProperties(Aggregation.Daily)).Length > 0)
			{
				foreach (TimeSeriesField fld in idapiTSFacet.GetFieldsFor(new SymbolName("$ALLIDAPIFIELDS$"), new SimpleTimeSeriesProperties(Aggregation.Daily)))
				{
					if (!(from x in ourToELJFieldMap.Keys
					      where x.Name == fld.Name
					      select x).Any() &&
					    !ourFlexRecordFields.ContainsKey(fld.Name) &&
					    !ourLRTRecordFields.ContainsKey(fld.Name) &&
					    !ourCCSRecordFields.ContainsKey(fld.Name) &&
					    !ourFactSetRecordFields.ContainsKey(fld.Name) &&
					    !ourCQRecordFields.ContainsKey(fld.Name) &&
					    !ourAnalyticsFieldsNames.Contains(fld.Name) &&
					    !ourIDAPIRecordFields.ContainsKey(fld.Name)
					    
					    )
					{
						var rf = new RecordField(fld.Name, fld.Name, fld.FieldType, false, fld.FieldType == typeof(double), false, fld.FormatType)
						{
						};
						ourIDAPIRecordFields.Add(fld.Name, rf);
						ourToELJDynamicFieldMap.Add(rf, null);
					}
				}
			}

			// The list is rebuilt from scratch as fixed fields, then dynamic fields, then history
			// fields, but only once some dynamic field exists.
			if (ourToELJDynamicFieldMap.Count > 0)
			{
				List<RecordField> fieldIter = new List<RecordField>(ourToELJFieldMap.Keys);
				fieldIter.AddRange(ourToELJDynamicFieldMap.Keys);
				fieldIter.AddRange(ourHistoryDependentFields);
				
				ourAllFields = fieldIter.ToArray();
			}

			// Each field gets the default source "Connect" unless it already has one, and a
			// string-typed twin named "source." plus its name. Example: a field named Last gets
			// "source.Last". ourFieldBySourceField maps each twin back to its field.
			foreach (RecordField rf in ourAllFields)
			{
				if (!ourDefaultFieldSources.ContainsKey(rf))
				{
					ourDefaultFieldSources[rf] = "Connect";
				}

				if (!ourSourceFieldByName.ContainsKey("source." + rf.Name))
				{
					var rfSour = new RecordField("source." + rf.Name, "source." + rf.AbbreviatedName, "source." + rf.RtdName, typeof(string));
					rfSour.Caption = "source." + rf.Caption;
					rfSour.Description = "source." + rf.Description;
					if(rf.ExtRefName != null)
						rfSour.ExtRefName = "source." + rf.ExtRefName;

					ourSourceFieldByName[rfSour.Name] = rfSour;
					ourFieldBySourceField[rfSour] = rf;
				}
			}

			// Recognition fields replace the earlier name index, are appended to the list and take
			// the default source "Recognition" where no source is set yet.
			List<RecordField> recFields = recognitionRecordFacet == null ? null : new List<RecordField>(recognitionRecordFacet.GetFields());

			if (recFields != null)
			{
				ourRecognitionFieldsMap.Clear();

				foreach (RecordField rf in recFields)
				{
					ourRecognitionFieldsMap[rf.Name] = rf;
				}

				List<RecordField> cfields = new List<RecordField>(ourAllFields);
				cfields.AddRange(recFields);
				ourAllFields = cfields.ToArray();

				foreach (RecordField rf in recFields)
				{
					if (!ourDefaultFieldSources.ContainsKey(rf))
					{
						ourDefaultFieldSources[rf] = "Recognition";
					}

					if (!ourSourceFieldByName.ContainsKey("source." + rf.Name))
					{
						var rfSour = new RecordField("source." + rf.Name, "source." + rf.Name, "source." + rf.RtdName, typeof(string));

						ourSourceFieldByName[rfSour.Name] = rfSour;
						ourFieldBySourceField[rfSour] = rf;
					}
				}
			}

			// Only a recognition facet that is also a TimeSeriesFacet contributes time series
			// fields. Names already in the recognition index are skipped and the rest are
			// appended.
			var recTSFields = recognitionRecordFacet is TimeSeriesFacet ? (recognitionRecordFacet as TimeSeriesFacet).GetFieldsFor(new SymbolName("Init"), new SimpleTimeSeriesProperties(Aggregation.Daily)) : null;

			if (recTSFields != null)
			{
				List<RecordField> moreFields = new List<RecordField>();

				foreach (TimeSeriesField tsf in recTSFields)
				{
					if (!ourRecognitionFieldsMap.ContainsKey(tsf.Name))
					{
						RecordField rf = new RecordField(tsf.Name, tsf.Name, tsf.FieldType, false, (tsf.FieldType == typeof(double)), false);
						ourRecognitionFieldsMap[tsf.Name] = rf;
						moreFields.Add(rf);
					}
				}

				List<RecordField> cfields = new List<RecordField>(ourAllFields);
				cfields.AddRange(moreFields);
				ourAllFields = cfields.ToArray();
			}

			// IDAPI time series fields are indexed by name without case, and only new names are
			// appended.
			var idapiTSFields = idapiTSFacet?.GetFieldsFor(new SymbolName("$AllIDAPIFields$"), new SimpleTimeSeriesProperties(Aggregation.Daily));

			if (idapiTSFields != null)
			{
				List<RecordField> moreFields = new List<RecordField>();

				foreach (TimeSeriesField tsf in idapiTSFields)
				{
					if (!ourIDAPIFieldsMap.ContainsKey(tsf.Name))
					{
						RecordField rf = new RecordField(tsf.Name, tsf.Name, tsf.FieldType, false, (tsf.FieldType == typeof(double)), false);
						ourIDAPIFieldsMap[tsf.Name] = rf;
						moreFields.Add(rf);
					}
				}

				List<RecordField> cfields = new List<RecordField>(ourAllFields);
				cfields.AddRange(moreFields);
				ourAllFields = cfields.ToArray();
			}

			// WELSALIO fields rebuild the name index. Fields already in the list are not appended
			// again.
			List<RecordField> welsalioFields = welsalioRecordFacet == null ? null : new List<RecordField>(welsalioRecordFacet.GetFields());

			if (welsalioFields != null)
			{
				List<RecordField> moreFields = new List<RecordField>();
				ourWELSALIOFieldsByName.Clear();

				foreach (RecordField rf in welsalioFields)
				{
					ourWELSALIOFieldsByName[rf.Name] = rf;
					// WELSALIO fields already in the list are not appended again, but all of them are
					// indexed by name.
					if (Array.IndexOf(ourAllFields, rf) < 0)
					{
						moreFields.Add(rf);
					}
				}

				List<RecordField> cfields = new List<RecordField>(ourAllFields);

				cfields.AddRange(moreFields);

				// Both casts assume the WELSALIO facet is an AdditionalFieldsRecordFacet. Any other
				// non-null facet throws here.
				ourWELSALIOOverlappedFields = new HashSet<RecordField>(((AdditionalFieldsRecordFacet)welsalioRecordFacet).GetOverlappedFields());

				RecordField[] sourcedFields = ((AdditionalFieldsRecordFacet)welsalioRecordFacet).GetSourcedFields();
				ourWELSALIOSourcedFieldsByName = new Dictionary<string, RecordField>();
				ourELJSourcedFieldsByName = new Dictionary<string, RecordField>();

				foreach (RecordField sfld in sourcedFields)
				{
					// Sourced fields whose names start with "welsalio" are WELSALIO copies, and the rest
					// are ELJ copies.
					if (sfld.Name.StartsWith("welsalio"))
					{
						ourWELSALIOSourcedFieldsByName[sfld.Name] = sfld;
					}
					else
					{
						ourELJSourcedFieldsByName[sfld.Name] = sfld;
					}
				}


				// The sourced copies from the WELSALIO facet are appended without a presence
				// check.
				cfields.AddRange(sourcedFields);

				ourAllFields = cfields.ToArray();

				// The default source "WELSALIO" and the source twins are created only for WELSALIO
				// fields that were newly appended, not for fields already present.
				foreach (RecordField rf in moreFields)
				{
					if (!ourDefaultFieldSources.ContainsKey(rf))
					{
						ourDefaultFieldSources[rf] = "WELSALIO";
					}

					if (!ourSourceFieldByName.ContainsKey("source." + rf.Name))
					{
						RecordField rfSour = new RecordField("source." + rf.Name, "source." + rf.Name, "source." + rf.RtdName, typeof(string));

						ourSourceFieldByName[rfSour.Name] = rfSour;
						ourFieldBySourceField[rfSour] = rf;
					}
				}
			}

			// Appends every source twin at the end, so "source." fields appear in GetFields and
			// AllFields.
			var cfields0 = new List<RecordField>(ourAllFields);
			cfields0.AddRange(ourFieldBySourceField.Keys);
			ourAllFields = cfields0.ToArray();
		}

		/// <summary>
		/// Per-instance source names that override ourDefaultFieldSources. OnWELSALIOStatusChanged
		/// sets "WELSALIO" for every overlapped field once the WELSALIO record is Ok.
		/// </summary>
		private Dictionary<RecordField, string> myFieldSources = new Dictionary<RecordField, string>();

		#region fields
		/// <summary>
		/// Fields this record has been asked for. They are read again from the active record each
		/// time it reports status 0.
		/// </summary>
		private HashSet<RecordField> myFieldsToRead = new HashSet<RecordField>();
		/// <summary>
		/// The reference dates stay DateTime.MinValue until CreateHistoricDates fills them.
		/// </summary>
		private DateTime myYTDDate = DateTime.MinValue;
		private DateTime myMTDDate = DateTime.MinValue;
		private DateTime myQTDDate = DateTime.MinValue;
		private DateTime myFM1Date = DateTime.MinValue;
		private DateTime myFM3Date = DateTime.MinValue;
		private DateTime myFM6Date = DateTime.MinValue;
		private DateTime myFWDate = DateTime.MinValue;
		private DateTime myFY1Date = DateTime.MinValue;
		private DateTime myFY2Date = DateTime.MinValue;
		private DateTime myFY3Date = DateTime.MinValue;
		private DateTime myFY5Date = DateTime.MinValue;
		private DateTime myFY10Date = DateTime.MinValue;
		/// <summary>
		/// Int32.MinValue means no WELSALIO market id is known.
		/// </summary>
		private int myWELSALIOMarketId = Int32.MinValue;
		/// <summary>
		/// Replaced by SetRoundingFormat once the active record's format is known.
		/// </summary>
		private int myNumDecimals = 4;
		/// <summary>
		/// Keyed by reference date. Each record holds a reference count and two event subscriptions
		/// that dispose releases.
		/// </summary>
		private Dictionary<DateTime, SingleDayHistoricRecord> myHistoricRecords = new Dictionary<DateTime, SingleDayHistoricRecord>();
 		/// <summary>
 		/// The default scale rounds to 6 decimals. Example: RoundDouble(1.23456789) gives 1.234568.
 		/// </summary>
 		private int myRoundingMultiplier = 1000000;
		/// <summary>
		/// Set by ShouldResolveRecognitionForward once the segmenter finds a forward character.
		/// </summary>
		private bool mySymbolIsForward = false;
		private bool myRecognitionFieldRequested = false;
		private bool myWELSALIOFieldsRequested = false;
		/// <summary>
		/// Set by the constructor's prefix check, by a missing market id in Connect or by a
		/// WELSALIO Error. No method here sets it back to false.
		/// </summary>
		private bool mySkipReadingWELSALIOFields = false;

		//variables used in the functions needed for translation
		private static ActiveField[] ourLRTActiveFields = new ActiveField[0];
		private static Dictionary<string, RecordField> ourLRTRecordFields = new Dictionary<string,RecordField>();
       
		private static ActiveField[] ourCCSActiveFields = new ActiveField[0];
		private static Dictionary<string, RecordField> ourCCSRecordFields = new Dictionary<string, RecordField>();
		private static ActiveField[] ourFactSetActiveFields = new ActiveField[0];
		private static Dictionary<string, RecordField> ourFactSetRecordFields = new Dictionary<string, RecordField>();
		private static Dictionary<string, object> ourFactSetFieldsTree = new Dictionary<string, object>();
		private static Dictionary<string, string> ourFactSetOriginFieldNames = new Dictionary<string, string>();
		private static ActiveField[] ourFlexActiveFields = new ActiveField[0];
		private static Dictionary<string, RecordField> ourFlexRecordFields = new Dictionary<string, RecordField>();

		private static ActiveField[] ourCQActiveFields = new ActiveField[0];
		private static Dictionary<string, RecordField> ourCQRecordFields = new Dictionary<string, RecordField>();
		private static Dictionary<string, RecordField> ourIDAPIRecordFields = new Dictionary<string, RecordField>();
		/// <summary>
		/// These names never become flex or IDAPI fields. Matching ignores case.
		/// </summary>
		private static HashSet<string> ourAnalyticsFieldsNames = new HashSet<string>("ImpVol,Delta,Gamma,Rho,Theta,Vega,TheoreticalPrice,OldSetIV,ThDelta,ThGamma,ThRho,ThTheta,ThVega,BidIV,AskIV".Split(','), StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Rebuilt by CreateFieldsMapping and UpdateFieldsMapping as a new array each time, so a
		/// caller holding an earlier array keeps that older set.
		/// </summary>
		private static RecordField[] ourAllFields;
		/// <summary>
		/// Both fixed maps are built in the static constructor before any instance or
		/// UpdateFieldsMapping can use them.
		/// </summary>
		private static Dictionary<ActiveField, List<RecordField>> ourFromELJFieldMap;
		private static Dictionary<RecordField, ActiveField> ourToELJFieldMap;
		/// <summary>
		/// Dynamic maps filled by UpdateFieldsMapping. Flex and IDAPI fields appear only in the
		/// reverse map, with a null ActiveField.
		/// </summary>
		private static Dictionary<ActiveField, RecordField> ourFromELJDynamicFieldMap = new Dictionary<ActiveField, RecordField>();
		private static Dictionary<RecordField, ActiveField> ourToELJDynamicFieldMap = new Dictionary<RecordField, ActiveField>();
		/// <summary>
		/// Fields computed from historic reference values by GetHistoryBasedValue. They are
		/// appended to the field list and raised together when historic data changes.
		/// </summary>
		private static List<RecordField> ourHistoryDependentFields = new List<RecordField>{
			StandardRecordFields.YTD_CHANGE,
			StandardRecordFields.YTD_PERCENT_CHANGE,
			StandardRecordFields.MTD_CHANGE,
			StandardRecordFields.MTD_PERCENT_CHANGE,
			StandardRecordFields.QTD_CHANGE,
			StandardRecordFields.QTD_PERCENT_CHANGE,
			StandardRecordFields.FM1_CHANGE,
			StandardRecordFields.FM1_PERCENT_CHANGE,
			StandardRecordFields.FM3_CHANGE,
			StandardRecordFields.FM3_PERCENT_CHANGE,
			StandardRecordFields.FM6_CHANGE,
			StandardRecordFields.FM6_PERCENT_CHANGE,
			StandardRecordFields.FM_PERCENT_CHANGE,
			StandardRecordFields.FW_CHANGE,
			StandardRecordFields.FW_PERCENT_CHANGE,
			StandardRecordFields.FY1_CHANGE,
			StandardRecordFields.FY1_PERCENT_CHANGE,
			StandardRecordFields.FY2_CHANGE,
			StandardRecordFields.FY2_PERCENT_CHANGE,
			StandardRecordFields.FY3_CHANGE,
			StandardRecordFields.FY3_PERCENT_CHANGE,
			StandardRecordFields.FY5_CHANGE,
			StandardRecordFields.FY5_PERCENT_CHANGE,
			StandardRecordFields.FY10_CHANGE,
			StandardRecordFields.FY10_PERCENT_CHANGE
		};

		/// <summary>
		/// Name lookups for recognition, IDAPI, WELSALIO and source fields ignore case.
		/// </summary>
		private static Dictionary<string, RecordField> ourRecognitionFieldsMap = new Dictionary<string, RecordField>(StringComparer.OrdinalIgnoreCase);
		private static Dictionary<string, RecordField> ourIDAPIFieldsMap = new Dictionary<string, RecordField>(StringComparer.OrdinalIgnoreCase);
		private static Dictionary<string, RecordField> ourWELSALIOFieldsByName = new Dictionary<string, RecordField>(StringComparer.OrdinalIgnoreCase);
		private static Dictionary<string, RecordField> ourWELSALIOSourcedFieldsByName = new Dictionary<string, RecordField>(StringComparer.OrdinalIgnoreCase);
		private static Dictionary<string, RecordField> ourELJSourcedFieldsByName = new Dictionary<string, RecordField>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Fields that the WELSALIO record also supplies. A change to one of them also raises its
		/// "welsalio." sourced twin.
		/// </summary>
		private static HashSet<RecordField> ourWELSALIOOverlappedFields = new HashSet<RecordField>();
		/// <summary>
		/// Default source name per field: "Connect", "Recognition" or "WELSALIO". The first
		/// assignment wins.
		/// </summary>
		private static Dictionary<RecordField, string> ourDefaultFieldSources = new Dictionary<RecordField, string>();
		private static Dictionary<string, RecordField> ourSourceFieldByName = new Dictionary<string, RecordField>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// Maps each "source." twin back to the field it describes.
		/// </summary>
		private static Dictionary<RecordField, RecordField> ourFieldBySourceField = new Dictionary<RecordField, RecordField>();
        /// <summary>
        /// These names are created with the Date type whatever type their ActiveField reports.
        /// </summary>
        private static Dictionary<string, Type> ourOverrideTypesForFields = new Dictionary<string, Type>
        {
            {"LastTradingDay", typeof(Date)},
            {"IntervalStart", typeof(Date)},
            {"IntervalEnd", typeof(Date)}
        };

		/// <summary>
		/// Replaced after external-id resolution by the resolved symbol or by an error text.
		/// </summary>
		private SymbolName mySymbolName;
		/// <summary>
		/// Has a value only after resolution. Connect, SymbolName and dispose all branch on that
		/// value.
		/// </summary>
		private SymbolName myExtId;
		/// <summary>
		/// True from the moment Connect starts resolution until the matching callback is accepted.
		/// While it is true, Connect returns at once.
		/// </summary>
		private bool myExtResolutionInProgress;
		private bool myAmISnapshot;
		private ELJKit myKit;
		private McSession mySession;

		/// <summary>
		/// volatile makes each read see the latest reference assigned from any thread. It does not
		/// make the records' own members thread-safe.
		/// </summary>
		private volatile ActiveRecord myRecord;
		private volatile Record myRecognitionRecord;
		private volatile Record myWELSALIORecord;

		private string myShortName;
		private string myLongName;
		private string myCurrencyCode;
		/// <summary>
		/// Set once SetRoundingFormat has fixed the decimals, so the format is not read again.
		/// </summary>
		private bool myHaveFormatDef;
		private bool myIsS2F;
	    #endregion

		/// <summary>
		/// Runs once before the first use of the type, so the fixed maps and the initial field list
		/// exist before UpdateFieldsMapping extends them.
		/// </summary>
		static ELJRecord()
		{
			CreateFieldsMapping();
		}
    }
}
