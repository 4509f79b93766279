/*
 * Keeps one record for a symbol, filled from an alias object (myPrileZa) that downloads its data,
 * and reports progress through the inherited status. Loading is a chain of asynchronous steps.
 * SendSubscribeMessage gets the alias's report date range, and OnReportInformationRead passes its
 * end to SendSubscribeMessage2, which requests the last daily bar. OnDataDownloaded then passes
 * that bar's date to RequestData, which fetches the record at the alias's interval. myRequestType
 * and the stored request IDs decide which callbacks are accepted, failures retry the current step
 * through TryAgain, and data-manager or alias changes restart the chain.
 */
using System;
using System.Text;
using System.Collections.Generic;
using RenviRio;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.RecordSuite;
using CommonUtility;
using DalleZo.Utility;

namespace ValraTix
{
    /// <summary>
    /// One object serves as record, name source, format, time-zone and field resolver; the listener
    /// interfaces let the data manager (myKit.RalraVel) and the current alias call back into it,
    /// and dispose removes those registrations.
    /// </summary>
    public class ZEAliasRecord : RefCountedStatusSource, Record, ErgonomicName, LiveFormatDef, TimeZoneOffset, PrileZaListener, RalraVelListener, ExternalTypeDataFieldResolver
    {
        /// <summary>
        /// Eleven price fields, returned by GetFields when the data manager lists no fields for the
        /// alias, and the fixed set HasValue checks against.
        /// </summary>
        private static readonly RecordField[] FIELD_STORAGE = new RecordField[]{StandardRecordFields.OPEN,StandardRecordFields.OPEN2,StandardRecordFields.HIGH
            ,StandardRecordFields.LOW,StandardRecordFields.CLOSE,StandardRecordFields.CLOSE2,StandardRecordFields.LAST
            ,StandardRecordFields.NET_CHANGE,StandardRecordFields.PERCENT_CHANGE,StandardRecordFields.BID,StandardRecordFields.ASK};

        protected internal static readonly Logger mylogger = LoggerFactory.GetLogger(typeof(ZEAliasRecord));

        /// <summary>
        /// Both names start as the symbol; only the long name is later replaced by the alias
        /// description.
        /// </summary>
        private string myShortName;
        private string myLongName;

        /// <summary>
        /// The alias is unknown here, so a subscribe posted from this constructor ends in "ZE
        /// Symbol is undefined" unless the alias constructor has set myPrileZa before the queue
        /// runs (else the alias constructor posts it again).
        /// </summary>
        public ZEAliasRecord(JalriVia kit, string symbolName, bool isSnapshot = false) : base(StatusCode.Downloading, new SimpleStatusDescription("Not initialized")) {
            myKit = kit;
            mySymbol = symbolName;

            myShortName = symbolName;
            myLongName = symbolName;
            
            // Both objects are reference counted; dispose decrements each once and clears the
            // field.
            myformatDef = new SimpleLiveFormatDef(DalleZo.Avalanche.FormatDefinition.Create(6, 1, 1), StatusCode.Ok);
            // The local offset is captured once here and not updated later in this class;
            // GetOffsetFromUTC does not read it.
            mytimeZoneOffset = new SimpleTimeZoneOffset(TimeZoneInfo.Local.GetUtcOffset(DateTime.Now));

            mydescription = new StringBuilder();
            // -1 marks that no request of that kind is pending.
            myRequestDataID = -1;
            myrequestReportInfoID = -1;
            myErrorCounter = 0;
            myRequestType = ZERecordRequest.NONE;
            // MaxValue is the "no known ending date" marker that RequestData replaces with the
            // current UTC time; ResetRecord restores it.
            myEndingDate = DateTime.MaxValue;

            // Registered before the status check so later status changes reach OnStatusChanged;
            // dispose removes the registration.
            myKit.RalraVel.AddRalraVelListener(this);

            if (myKit.RalraVel.StatusCode == StatusCode.Ok)
            {
                // Posted rather than called directly so a chained constructor can finish setting
                // myPrileZa first.
                MessageQueuePoster.Post(new Action(SendSubscribeMessage));
            } else if (myKit.RalraVel.StatusCode == StatusCode.Error)
            {
                // Posted with the data manager as argument so the record takes on its error status
                // and description when the queue runs.
                MessageQueuePoster.Post(new Action<StatusSource>(DataManagerStatusChanged), myKit.RalraVel);
            }
        }

        public ZEAliasRecord(JalriVia kit, string symbolName, PrileZa prileZa):this(kit, symbolName, false)
        {
            // Same lock that SendSubscribeMessage takes, so a posted subscribe running on the
            // queue sees either no alias or the fully attached one.
            lock (this)
            {
                // Made off the queue's thread, the subscribe posted above may already have run without the alias:
                // it is posted again once the alias is set.
                bool ranEarly = StatusCode == StatusCode.Error && StatusDescription.ToString() == "ZE Symbol is undefined";
                // Status is reset before attaching so the early error does not stay visible while
                // the reposted subscribe is pending.
                base.SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Disconnected"));
                myPrileZa = prileZa;
                myPrileZa.AddPrileZaListener(this);
                myKit.RalraVel.StatusChangedEvent += DataManagerStatusChanged;
                if (ranEarly)
                    MessageQueuePoster.Post(new Action(SendSubscribeMessage));
            }
        }

        public string Key { get; set; }

        /// <summary>
        /// Ok from the data manager restarts the load chain at the report-information step; Error
        /// copies the manager's description onto this record; other codes change nothing.
        /// </summary>
        protected void DataManagerStatusChanged(StatusSource source)
        {
            if (source.StatusCode == StatusCode.Ok)
            {
                SendSubscribeMessage();
            } else if (source.StatusCode == StatusCode.Error)
            {
                base.SetStatus(StatusCode.Error, source.StatusDescription);
            }
        }
        
        public event FieldsChangedDelegate FieldsChangedEvent;

        /// <summary>
        /// Prefers the fields the data manager lists for the current alias; a null or empty list
        /// falls back to FIELD_STORAGE, so the result is never empty.
        /// </summary>
        public RecordField[] GetFields()
        {
            List<RecordField> list = myKit.RalraVel.GetSupportedStandardFieldsFor(myPrileZa);

            if (list != null && list.Count>0 ) {
                return list.ToArray();
            } 
        
            return FIELD_STORAGE;
        }

        /// <summary>
        /// Returns Int32.MinValue when there is no data yet, the field is a string field, or the
        /// data holds no value. The value is unboxed as int, so it must be a boxed Int32; a boxed
        /// long or double would throw InvalidCastException.
        /// </summary>
        public virtual int ReadIntField(RecordField field)
        {
            if (myRecordData != null && field.FieldType != typeof(string))
            {
                // A null map keeps the field as passed; a non-null one replaces it before lookup.
                ZEStandardRecordField map = (ZEStandardRecordField)myKit.RalraVel.GetMapFor(myPrileZa, field);
                if ( map != null)
                {
                    field = map;
                }
                Object value = myRecordData.GetValueFor(field);
                if( value !=null) {
                    return (int)value;
                }
            }
            return Int32.MinValue;
        }

        /// <summary>
        /// Returns NaN when nothing can be read, except that int fields go through ReadIntField, so
        /// a missing int value comes back as -2147483648.0 rather than NaN.
        /// </summary>
        public virtual double ReadDoubleField(RecordField field)
        {
            if (myRecordData == null || field.FieldType == typeof(string))
            {
                return double.NaN;
            }
            // Checked on the field as passed, before mapping; ReadIntField does its own mapping.
            if (field.FieldType == typeof(Nullable<int>))
            {
                return ReadIntField(field);
            }
            ZEStandardRecordField map = (ZEStandardRecordField)myKit.RalraVel.GetMapFor(myPrileZa, field);
            if (map != null)
            {
                field = map;
            }
            // This type check is on the mapped field, since the map can change the field. A long
            // value is unboxed as long and widened to double; any other value must be a boxed
            // double.
            if (field.FieldType == typeof(Nullable<long>))
            {
                Object vll = myRecordData.GetValueFor(field);
                if (vll != null)
                {
                    return (long)vll;
                }
            }
            Object value = myRecordData.GetValueFor(field);
            if (value != null)
            {
                return (double)value;
            }
            return double.NaN;
        }

        /// <summary>
        /// The symbol is answered even before any data arrives; every other field returns null
        /// until myRecordData is set.
        /// </summary>
        public virtual Object ReadField(RecordField field)
        {
            if (StandardRecordFields.SYMBOL == field)
            {
                // A leading "ZE@" is removed, so "ZE@ABC" is reported as "ABC"; a symbol without
                // the prefix is returned unchanged.
                return new SymbolName(mySymbol.StartsWith("ZE@") ? mySymbol.Substring(3) : mySymbol);
            } else if (myRecordData != null)
            {
                if (StandardRecordFields.LAST_TIME == field)
                {
                    // LAST_TIME is the downloaded bar's date; DESCRIPTION is the alias description
                    // copied in OnDataDownloaded.
                    return myRecordData.Date;
                } else if (StandardRecordFields.DESCRIPTION == field)
                {
                    return mydescription.ToString();
                } else if (StandardRecordFields.ROOT == field)
                {
                    return CalculateRootValue();
                } else if (field.FieldType == typeof(Nullable<double>) || field.FieldType == typeof(double))
                {
                    return ReadDoubleField(field);
                } else if (field.FieldType == typeof(Nullable<int>) || field.FieldType == typeof(int))
                {
                    return ReadIntField(field);
                } else
                {                    
                    // Any other type is read raw through the field map and may be null.
                    ZEStandardRecordField map = (ZEStandardRecordField)myKit.RalraVel.GetMapFor(myPrileZa,field);
                    if ( map != null)
                    {
                        field = map;
                    }

                    return myRecordData.GetValueFor(field);
                }                
            }            
            return null;
        }

        public virtual long DateOfFiredHighLow {
            get {
                return -1;
            }                        
        }

        /// <summary>
        /// Answers only from FIELD_STORAGE, not from the alias-specific list GetFields may return,
        /// and without looking at downloaded data.
        /// </summary>
        public virtual bool HasValue(RecordField field)
        {            
            foreach (RecordField storage in FIELD_STORAGE)
            {
                if (storage ==  field)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual bool AmISnapshotRecord()
        {
            return myAmISnapshot;
        }

        public virtual void Refresh()
        {
            // No action for ZE Symbols
        }

        public event ErgonomicNameChanged ErgonomicNameChanged;

        public virtual string ShortName
        {
            get {
                return myShortName;
            }
        }

        public virtual string LongName
        {
            get {
                return myLongName;
            }
        }

        /// <summary>
        /// Raises ErgonomicNameChanged only when either name actually changes, so repeated
        /// downloads with the same description do not fire it again.
        /// </summary>
        private void SetErgonomicNames(string shortName, string longName)
        {            
            if (shortName != myShortName || longName != myLongName)
            {
                myShortName = shortName;
                myLongName = longName;
                if (ErgonomicNameChanged != null)
                {
                    ErgonomicNameChanged(this);
                }
            }
        }
                
        /// <summary>
        /// Pending requests on the alias are cancelled first, then data-manager registrations
        /// removed, the ref-counted objects released, the alias listener removed, and the kit told
        /// last. Each step is null-guarded and clears its field, so a second call does nothing.
        /// </summary>
        protected override void dispose()
        {
            if (myPrileZa != null)
            {
                myPrileZa.CancelRequest(myRequestDataID);
                myPrileZa.CancelReportInformationRequests();                
            }

            if (myKit != null && myKit.RalraVel != null)
            {
                myKit.RalraVel.RemoveRalraVelListener(this);
                myKit.RalraVel.StatusChangedEvent -= DataManagerStatusChanged;
            }
            if (myformatDef != null)
            {
                myformatDef.DecrementRefCount();
                myformatDef = null;
            }
            if (mytimeZoneOffset != null)
            {
                mytimeZoneOffset.DecrementRefCount();
                mytimeZoneOffset = null;
            }
            if (myPrileZa != null)
            {
                myPrileZa.RemovePrileZaListener(this);
                myPrileZa = null;
            }

            if (myKit != null)
            {
                myKit.OnRecordDisposed(this);
                myKit = null;
            }
        }

        /// <summary>
        /// First step of the chain. It needs an alias (otherwise Error "ZE Symbol is undefined",
        /// the text the alias constructor looks for) and a standard field list. If the alias
        /// already knows its date range, the step completes at once by calling
        /// OnReportInformationRead with -2; otherwise a request is sent and its ID kept for
        /// matching.
        /// </summary>
        protected virtual void SendSubscribeMessage()
        {

            lock (this)
            {
                if (myPrileZa != null)
                {

                    var fields = myKit.RalraVel.GetStandardFieldsFor(myPrileZa);
                    if (fields == null) {
                        SetStatus(StatusCode.Error, new SimpleStatusDescription("No fields information"));
                        return;
                    }
                    // Set before the branch so the direct call below passes
                    // OnReportInformationRead's request-type check.
                    myRequestType = ZERecordRequest.READ_REPORT_INFO;

                    DateTime?[] dinfo = myPrileZa.MinMaxDates;

                    if (dinfo != null)
                    {
                        // A missing date becomes DateTime.MinValue; only the second one (the to
                        // argument) is used later, and MinValue there makes SendSubscribeMessage2
                        // use today.
                        OnReportInformationRead(myPrileZa, dinfo[0] != null ? (DateTime)dinfo[0] : DateTime.MinValue, dinfo[1] != null ? (DateTime)dinfo[1] : DateTime.MinValue, -2);
                    } else
                    {
                        mylogger.debug("sendSubscribeMessage1() ---> requestReportInformation() - " + mySymbol);
                        myrequestReportInfoID = myPrileZa.RequestReportInformation();
                        SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                    }
                    return;
                }
                SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE Symbol is undefined"));
            }
        }

        /// <summary>
        /// Second step: asks for a single daily bar in a window that ends now and starts one
        /// interval before the known ending date, to find the most recent bar date. If the ending
        /// date is later than now, the two are swapped so the later one stays the upper bound.
        /// </summary>
        private void SendSubscribeMessage2() {
            lock (this)
            {
                if (myPrileZa != null)
                {
                    myRequestType = ZERecordRequest.READ_LAST_DAILY;
                    // MinValue means no end date was known, so today (UTC) is used. Subtracting
                    // days from MinValue would overflow.
                    if (myEndingDate == DateTime.MinValue)
                    {
                        myEndingDate = DateTime.UtcNow;
                    }
                    DateTime to = myEndingDate;
                    DateTime from = DateTime.UtcNow;

                    if (to > from)
                    {
                        DateTime swap = from;
                        from = to;
                        to = swap;
                    }

                    DorriRo.interval interval = myPrileZa.Interval;

                    // Example: interval offset 7 and an ending date ten days ago give to = 17 days
                    // ago and from = now. A zero-day offset widens by one day instead.
                    if (interval.GetOffsetInDays() == 0)
                    {
                        to = to.AddDays(-1);
                    } else
                    {
                        to = to.AddDays(-1 * interval.GetOffsetInDays());
                    }

                    mylogger.debug("sendSubscribeMessage2() ---> requestData() - " + mySymbol + ", from: " + ZEExtensions.ToInvariantShortDateString(to) + ", to: " + ZEExtensions.ToInvariantShortDateString(from) + ", interval: " + DorriRo.interval.Daily + ", maxData: " + 1);
                    // Arguments go earlier date first: here to holds the start and from the end,
                    // as the log line above prints them.
                    myRequestDataID = myPrileZa.RequestData(to, from, DorriRo.interval.Daily, 1);
                    SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                    return;
                }
                SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE symbol is undefined"));
            }
        }
        
        /// <summary>
        /// Third step: fetches one record at the alias's own interval in a window centred on
        /// myEndingDate, one interval wide on each side. Example: offset 7 and ending date D give
        /// D-7 to D+7; offset 0 gives D-1 to D+1.
        /// </summary>
        private void RequestData()
        {
            lock (this)
            {
                if (myPrileZa != null)
                {
                    myRequestType = ZERecordRequest.READ_RECORD_DATA;
                    // AddDays on DateTime.MaxValue would throw ArgumentOutOfRangeException, so the
                    // reset marker is replaced by the current UTC time first.
                    if (myEndingDate == DateTime.MaxValue)
                    {
                        myEndingDate = DateTime.UtcNow;
                    }
                    DorriRo.interval interval = myPrileZa.Interval;

                    DateTime from = myEndingDate;
                    DateTime to = myEndingDate;

                    if (interval.GetOffsetInDays() == 0)
                    {
                        from = from.AddDays(-1);
                        to = to.AddDays(1);
                    } else
                    {
                        from = from.AddDays(-1 * interval.GetOffsetInDays());
                        to = to.AddDays(interval.GetOffsetInDays());
                    }

                    mylogger.debug("requestData() - " + mySymbol + ", from: " + ZEExtensions.ToInvariantShortDateString(from) + ", to: " + ZEExtensions.ToInvariantShortDateString(to) + ", interval: " + interval + ", maxData: " + 1 );
                        
                    SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
                    myRequestDataID = myPrileZa.RequestData(from, to, interval, 1);
                    return;
                }
                SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE symbol is undefined"));
            }
        }
        
        /// <summary>
        /// Each failure increments myErrorCounter. The third clears all request state and returns
        /// true so the caller reports an error; earlier ones resend the step named by myRequestType
        /// and return false, and with NONE nothing is resent. The counter is not cleared when an
        /// intermediate step succeeds, so failures across one load add up.
        /// </summary>
        private bool TryAgain()
        {
            myRequestDataID = -1;
            myErrorCounter++;
            if (myErrorCounter == 3) {
                ResetRecord();
                return true;
            } 
            if (myRequestType == ZERecordRequest.READ_REPORT_INFO)
            {
                SendSubscribeMessage();
            } else if (myRequestType == ZERecordRequest.READ_LAST_DAILY)
            {
                SendSubscribeMessage2();
            } else if (myRequestType == ZERecordRequest.READ_RECORD_DATA)
            {
                RequestData();
            }
            return false;
        }
        
        /// <summary>
        /// Returns request state to its constructor values so the next SendSubscribeMessage starts
        /// a fresh chain; myRecordData and the status are left as they are.
        /// </summary>
        private void ResetRecord()
        {
            myRequestDataID = -1;
            myrequestReportInfoID = -1;
            myEndingDate = DateTime.MaxValue;
            myErrorCounter = 0;
            myRequestType = ZERecordRequest.NONE;
        }

        protected internal JalriVia myKit;

        protected internal string mySymbol;

        protected internal bool myAmISnapshot;

        /// <summary>
        /// Step of the load chain awaiting a reply; NONE means no step is in flight.
        /// </summary>
        private enum ZERecordRequest
        {
            NONE,
            READ_REPORT_INFO,
            READ_LAST_DAILY,
            READ_RECORD_DATA
        }

        /// <summary>
        /// Acts only when both the alias and the pending data request ID match. Error is reported
        /// only after the third failure; earlier ones are retried through TryAgain without a status
        /// change.
        /// </summary>
        public virtual void OnErrorDownloading(PrileZa prileZa, int requestID)
        {
            if (myPrileZa ==  prileZa && myRequestDataID == requestID) {
                myRequestDataID = -1;
                if (TryAgain())
                {
                    myErrorCounter = 0;
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Error"));
                    mylogger.debug("onErrorDownloading() - " + mySymbol);
                }
            }
        }

        /// <summary>
        /// Serves both the last-daily reply and the record reply, told apart by myRequestType. The
        /// first only updates myEndingDate (unchanged if data is null) and moves on to RequestData.
        /// The second stores the bar, which may be null, copies the alias description, clears the
        /// request type, raises FieldsChangedEvent, updates the long name and sets Ok.
        /// </summary>
        public virtual void OnDataDownloaded(PrileZa prileZa, SelraRa data, int requestID)
        {
            if (myPrileZa == prileZa && myRequestDataID == requestID)
            {
                myRequestDataID = -1;
                if (myRequestType == ZERecordRequest.READ_LAST_DAILY)
                {
                    if (data != null)
                    {
                        myEndingDate = data.Date;
                    }
                    mylogger.debug("sendSubscribeMessage2Response() ---> onDataDownloaded() - " + mySymbol + ", endingDate: " + ZEExtensions.ToInvariantShortDateString(myEndingDate));
                    RequestData();
                } else
                {
                    myErrorCounter = 0;
                    myRecordData = data;
                    mylogger.debug("requestDataResponse() ---> onDataDownloaded() - " + mySymbol + ", dataTime: " + (data != null ? ZEExtensions.ToInvariantShortDateString(data.Date) : "no data"));

                    mydescription = new StringBuilder(myPrileZa.Description);

                    myRequestType = ZERecordRequest.NONE;


                    NotifyActiveRecordListeners();

                    // The short name stays the symbol given at construction; only the long name
                    // follows the alias description.
                    SetErgonomicNames(myShortName, myPrileZa.Description);
                    SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
                }
            }
        }
        
        /// <summary>
        /// When this record's alias is replaced, the listener moves to the new alias and the chain
        /// restarts from scratch; a null replacement leaves the record without alias or data and in
        /// Error. Changes to other aliases are ignored.
        /// </summary>
        public virtual void OnPrileZaChanged(PrileZa oldZenviNex, PrileZa newZenviNex)
        {
            
            if (myPrileZa == oldZenviNex)
            {
                PrileZa toRemove = myPrileZa;
                if (toRemove != null)
                {
                    toRemove.RemovePrileZaListener(this);
                }
            
                if (newZenviNex != null)
                {
                    myPrileZa = newZenviNex;
                    myPrileZa.AddPrileZaListener(this);
                
                    ResetRecord();
                
                    SendSubscribeMessage();
                } else
                {
                    myPrileZa = null;
                    myRecordData = null;
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE symbol is undefined"));
                }                
            }            
        }
        
        /// <summary>
        /// TryAgain is last in the condition, so it runs, and counts a failure, only for a matching
        /// alias, step and request ID. The final error is set through SetStatusAsync.
        /// </summary>
        public virtual void OnErrorReportInformationRead(PrileZa prileZa, long reportInfoRequestID, bool isNetworkProblem)
        {
            if (myPrileZa == prileZa && myRequestType == ZERecordRequest.READ_REPORT_INFO 
                                             && myrequestReportInfoID == reportInfoRequestID && TryAgain())
            {
                myErrorCounter = 0;
                SetStatusAsync(StatusCode.Error, new SimpleStatusDescription("Error reading report information" + (isNetworkProblem ? " (network)" : "")));
                mylogger.debug("onErrorReportInformationRead() - " + mySymbol);
            }
        }
        
        /// <summary>
        /// Accepts the pending report-information ID or -2, the value SendSubscribeMessage passes
        /// when the dates were already known. Only the upper date is kept, as the ending date for
        /// SendSubscribeMessage2.
        /// </summary>
        public virtual void OnReportInformationRead(PrileZa prileZa, DateTime from, DateTime to, long reportInfoRequestID)
        {
            if (myPrileZa == prileZa && myRequestType == ZERecordRequest.READ_REPORT_INFO)
            {
                if (myrequestReportInfoID == reportInfoRequestID || reportInfoRequestID == -2)
                {
                    myrequestReportInfoID = -1;
                    mylogger.debug("sendSubscribeMessage1Response() ---> onReportInformationRead() - " + mySymbol + ", endingDate: " + ZEExtensions.ToInvariantShortDateString(to));
                    myEndingDate = to;
                    SendSubscribeMessage2();
                }                
            }
        }

        /// <summary>
        /// Adopts a new alias whose symbol matches this record's symbol ignoring case under the
        /// current culture, then restarts the chain.
        /// </summary>
        public virtual void OnNewPrileZaCreated(PrileZa newZenviNex)
        {
            if (mySymbol.Equals(newZenviNex.SymbolName, StringComparison.CurrentCultureIgnoreCase))
            {
                myPrileZa = newZenviNex;
                myPrileZa.AddPrileZaListener(this);
                
                ResetRecord();
                
                SendSubscribeMessage();
            }
        }

        public virtual void OnFieldsMappingChanged(PrileZa alisWithChangedFields)
        {
        }

        public virtual void OnAutomaticAliasCreationError(string zeSymbolName, string errorMessage)
        {
            // Exact, case-sensitive match here, unlike OnNewPrileZaCreated.
            if (mySymbol.Equals(zeSymbolName))
            {                
                SetStatus(StatusCode.Error, new SimpleStatusDescription(errorMessage));
            }
        }

        private void NotifyActiveRecordListeners()
        {
            // Called after each completed record download, so listeners get the field list for the
            // alias now in use.
            RecordField[] fields = GetFields();

            if (FieldsChangedEvent != null)
            {
                FieldsChangedEvent(this, fields);
            }
        }
        public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
        {
            if (sourceStatus == BrileMexCodes.OK)
            {
                SendSubscribeMessage();
            }
        }

        public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
        {
        }

        /// <summary>
        /// OK while this record is in Error resends the subscribe; ERROR and DISCONNECTED both
        /// clear request state, show "Disconnected" and have the alias reset its downloader. OK
        /// while the record is not in Error changes nothing.
        /// </summary>
        public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
        {
            bool shouldResetAliasDownloader = false;
            if (StatusCode == StatusCode.Error && newStatus == BrileMexCodes.OK)
            {
                SendSubscribeMessage();
            } else if (newStatus == BrileMexCodes.ERROR)
            {
                ResetRecord();
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                shouldResetAliasDownloader = true;
            } else if (newStatus == BrileMexCodes.DISCONNECTED)
            {
                ResetRecord();
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                shouldResetAliasDownloader = true;
            }

            if (myPrileZa != null && shouldResetAliasDownloader)
            {
                myPrileZa.ResetAliasDownloader();
            }

        }

        public virtual object ResolveField(String field)
        {
            // Without an alias the field resolves to NOT_YET_DEFINED; otherwise the data manager
            // resolves it for the current alias.
            if (myPrileZa == null)
            {
                return StandardRecordFields.NOT_YET_DEFINED;
            }
            return myKit.RalraVel.ResolveRecordField(myPrileZa, field);
        }

        public virtual bool IsResolving(String field)
        {
            return true;
        }

        /// <summary>
        /// Runs only while status is Ok, so a refresh during a download or after an error is
        /// ignored. It skips the report-information step and restarts at SendSubscribeMessage2,
        /// using the held bar's date as ending date; with no bar the previous myEndingDate is kept.
        /// </summary>
        public virtual void ExternalRefresh(ExternalDataType externalDataType)
        {
            if (ExternalDataType.ZE_DATA == externalDataType && StatusCode == StatusCode.Ok)
            {
                

                if (myPrileZa != null)
                {
                    var fields = myKit.RalraVel.GetTimeSeriesFieldsFor(myPrileZa);
                    if (fields == null) {
                        SetStatus(StatusCode.Error, new SimpleStatusDescription("No fields information"));
                        return;
                    }
                    if (myRecordData != null)
                    {
                        myEndingDate = myRecordData.Date;
                    }
                    SendSubscribeMessage2();
                } else
                {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("ZE symbol is undefined"));
                }
            }            
        }

        /// <summary>
        /// Returns a zero offset for any t; mytimeZoneOffset is not consulted.
        /// </summary>
        public TimeSpan GetOffsetFromUTC(DateTime t)
        {
            return TimeSpan.FromMinutes(0);
        }

        public event TimeZoneOffsetChanged TimeZoneOffsetChanged;

        public bool Initialized
        {
            get { return true; }
        }

        public bool IsSnapshot
        {
            get
            {
                return myAmISnapshot;
            }
            // The setter has no effect; the getter always returns myAmISnapshot.
            set
            {
            }
        }

        protected internal SimpleLiveFormatDef myformatDef;
        protected internal SimpleTimeZoneOffset mytimeZoneOffset;
        /// <summary>
        /// Pending data request ID for both the last-daily and the record step, -1 when none.
        /// </summary>
        private int myRequestDataID;
        private long myrequestReportInfoID;
        protected internal PrileZa myPrileZa;
        /// <summary>
        /// Latest downloaded bar; null until the first record reply and again after the alias is
        /// removed.
        /// </summary>
        private SelraRa myRecordData;
        private StringBuilder mydescription;
        /// <summary>
        /// Failures since the last reset or completed record download; TryAgain gives up at 3.
        /// </summary>
        private int myErrorCounter;
        private ZERecordRequest myRequestType;
        /// <summary>
        /// Date the next step builds its window from: MaxValue when unknown, MinValue when the
        /// alias reported no end date.
        /// </summary>
        private DateTime myEndingDate;

        /// <summary>
        /// Reads through myformatDef, which dispose sets to null.
        /// </summary>
        public FormatDefinition FormatDef { get { return myformatDef.FormatDef; } }
        public event FormatDefChanged FormatDefChanged;

        public virtual void ExternalRefresh()
        {
            ExternalRefresh(ExternalDataType.ZE_DATA);
        }

        public virtual bool IsExternalRefreshable(ExternalDataType externalDataType)
        {
            // Only ZE_DATA is refreshable, the one type ExternalRefresh acts on.
            return (ExternalDataType.ZE_DATA == externalDataType);
        }

        /// <summary>
        /// Returns null here; ReadField returns this for ROOT, and derived classes can override it.
        /// </summary>
        protected internal virtual String CalculateRootValue()
        {
            return null;
        }
    }
}
