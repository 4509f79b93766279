/*
 * Presents one instrument's time series with its price fields converted into other currencies. The
 * instrument series and one forex series per requested currency are fetched through the parent
 * kit. The instrument's base currency is found before the base-currency forex series are added. In
 * IDFX mode, forex series wait for the symbol record's expiration date, and a dummy status source
 * holds the composite status pending until the lookups finish. A field list is built with one
 * currency variant per convertible field. A nested iterator walks the instrument bars and keeps
 * every forex iterator on its latest bar at or before the instrument time, converting doubles
 * through the forex manager. Reference counting releases everything at zero.
 */
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using DateTime = System.DateTime;
using System.Security.Policy;

namespace DalleZo.Avalanche
{
    public class UoMTimeSeries : CompositeStatus, TimeSeries, DynamicFieldsTimeSeries
    {
        /// <summary>
        /// Read from the symbol record only in IDFX mode; otherwise it stays Date.Undefined when
        /// passed to GetCurrencySymbol.
        /// </summary>
        private Date myExpDate = Date.Undefined;
        private const double NumberOfUpdatesPerSec = 2;
        /// <summary>
        /// Always the same object as myInputSeries, but held through its own extra reference;
        /// timeline queries are delegated to it.
        /// </summary>
        private TimeSeries mySchedule;
        [NonSerialized]
        private int myRefCount;
        /// <summary>
        /// True only through the protected constructor; it selects history requests and limits
        /// bar-change notifications to the requested range.
        /// </summary>
        private bool myIsHistory = false;
        
        private UoMProxyKit myParent;
        private TimeSeriesField[] myFields;

        protected TimeSeries myInputSeries;
        /// <summary>
        /// Keys are either the parser's codes as written (CreateForexSeries) or the plain base code
        /// with an "E:"/"M:" prefix for non-spot modes (BaseCurrencyReceived); USD parser codes map
        /// to null because no rate series is needed.
        /// </summary>
        private Dictionary<string, TimeSeries> myDictCurrTS;
        /// <summary>
        /// The instrument's base currency; each iterator copies it when created, so an iterator
        /// made before the lookup finishes holds null and returns unconverted doubles.
        /// </summary>
        private string myCastCurrencyCode = null;
        private string myPostFixCurrencyCode = null;
        private IForexManager myForexManager = null;
        /// <summary>
        /// Added as a status child while a record or currency lookup is still downloading, and set
        /// to Ok once the lookup completes.
        /// </summary>
        DummySource myDummySource = null;
        TimeSeriesProperties myTimeSeriesProperties;

        CurrencyCode myCurrencyCode;
        private Record mySymbolRecord = null;
        /// <summary>
        /// Makes CreateForexSeries run once; a second run would Add the same keys again and throw.
        /// </summary>
        private bool myForexSeriesCreated = false;
        DateTime myStartTime;
        DateTime myEndTime;
        int myNBars;
        private KitSymbolNameParser mySymParser;
        /// <summary>
        /// Milliseconds that must pass after the last forwarded bar change before another is
        /// forwarded.
        /// </summary>
        private int TimeIntervalForForexUpdate = 500;
        private DateTime LastForexUpdate = DateTime.MinValue;
        /// <summary>
        /// Conversion modes found among the parser's codes; BaseCurrencyReceived creates one
        /// base-currency series per mode.
        /// </summary>
        HashSet<ECurrencyConversionMode> myModes = new HashSet<ECurrencyConversionMode>();

        public UoMTimeSeries(KitSymbolNameParser symParser, TimeSeriesProperties timeSeriesProperties, UoMProxyKit parent)
        {
            myIsHistory = false;
            construct(symParser, timeSeriesProperties, parent);
        }

        /// <summary>
        /// The range fields are set before construct because CreateTS, called from construct, reads
        /// them for the history request.
        /// </summary>
        protected UoMTimeSeries(KitSymbolNameParser symParser, TimeSeriesProperties timeSeriesProperties, UoMProxyKit parent,
            DateTime startTime, DateTime endTime, int nBars)
        {
            myIsHistory = true;
            myStartTime = startTime;
            myEndTime = endTime;
            myNBars = nBars;
            construct(symParser, timeSeriesProperties, parent);
        }

        public string CurrencyCode { get { return myCastCurrencyCode; } }

        /// <summary>
        /// The input series is created first because mySchedule, CreateFields and the forex setup
        /// all depend on it; without IDFX mode the forex series are created at once, otherwise only
        /// after the expiration date is known.
        /// </summary>
        private void construct(KitSymbolNameParser symParser, TimeSeriesProperties timeSeriesProperties, UoMProxyKit parent)
        {
            Param.NotNull(parent);
            mySymParser = symParser;
            myRefCount = 1;
            myDictCurrTS = new Dictionary<string, TimeSeries>();
            myParent = parent;
            myTimeSeriesProperties = timeSeriesProperties;
            myForexManager = ForexManager.Instance.GetForexManager();
            myInputSeries = CreateTS(new SymbolName(symParser.Symbol));

            // This extra reference balances Dispose, which decrements both myInputSeries and
            // mySchedule.
            mySchedule = myInputSeries;
            mySchedule.IncrementRefCount();

            if (!mySymParser.hasIDFXMode)
                CreateForexSeries(Date.Undefined);

            // With no currency codes nothing is converted and only the cast code from the parser
            // is kept.
            if (mySymParser.currencyCodes.Count > 0)
            {
                if ((string.IsNullOrWhiteSpace(symParser.castCurrencyCode)) || (mySymParser.hasIDFXMode))
                {
                    if (mySymParser.hasIDFXMode)
                    {
                        // The record reference obtained here is released with DecrementRefCount
                        // once the expiration date has been read.
                        mySymbolRecord = ((RecordFacet)myParent).GetRecordFor(new SymbolName(mySymParser.Symbol), true);
                        mySymbolRecord.ReadField(StandardRecordFields.LAST);
                        // If the record is already settled the expiration is used now; otherwise
                        // the dummy source keeps status pending and OnSymbolRecord_StatusChanged
                        // finishes the work.
                        if (mySymbolRecord.StatusCode != StatusCode.Downloading)
                        {
                            myExpDate = (Date)mySymbolRecord.ReadField(StandardRecordFields.EXPIRATION);
                            CreateForexSeries(myExpDate);
                            mySymbolRecord.DecrementRefCount();
                            mySymbolRecord = null;
                        }
                        else
                        {
                            myDummySource = new DummySource();
                            Add(myDummySource);
                            mySymbolRecord.StatusChangedEvent += OnSymbolRecord_StatusChanged;
                        }
                    }
                    if (string.IsNullOrWhiteSpace(symParser.castCurrencyCode))
                    {
                        // For a dated future the currency is looked up on its continuous root,
                        // e.g. root R with exchange code X gives "R 1!-X".
                        ESignalSymbolNameSegmenter esns = new ESignalSymbolNameSegmenter(mySymParser.Symbol, false);
                        string symbol = symParser.Symbol;
                        if (esns.ExpMonth != -1 && esns.ExpYear != -1)
                        {
                            symbol = esns.BareRoot + " " + "1!";
                            if (!string.IsNullOrWhiteSpace(esns.ExchangeCode))
                                symbol = symbol + "-" + esns.ExchangeCode;
                        }
                        myCurrencyCode = ((SymbolInfoFacet)parent).GetCurrency(new SymbolName(symbol));
                        // Only an empty currency that is still downloading is waited for; any
                        // other result, even an empty one, goes to BaseCurrencyReceived now.
                        if ((string.IsNullOrWhiteSpace(myCurrencyCode.Currency)) && (myCurrencyCode.StatusCode == StatusCode.Downloading))
                        {
                            if (myDummySource == null)
                            {
                                myDummySource = new DummySource();
                                Add(myDummySource);
                            }
                            myCurrencyCode.CurrencyCodeChanged += OnCurrencyCode_CurrencyCodeChanged;
                        }
                        else
                            BaseCurrencyReceived(myCurrencyCode.Currency);
                    }
                    else
                        myCastCurrencyCode = symParser.castCurrencyCode;
                }
                else
                    myCastCurrencyCode = symParser.castCurrencyCode;
            }
            else
                myCastCurrencyCode = symParser.castCurrencyCode;

            // The postfix code is passed to every iterator and used as the target currency for
            // fields that carry none.
            myPostFixCurrencyCode = symParser.postfixCurrencyCode;
            // Builds the first field list; it is rebuilt when the base currency arrives or the
            // input's fields change.
            CreateFields();
        }

        /// <summary>
        /// Intermediate downloading notifications are ignored; once settled, the expiration is
        /// read, the forex series are built and the record is detached and released.
        /// BaseCurrencyReceived does nothing while mySymbolRecord is set, so a base currency that
        /// arrived earlier is replayed here now that myExpDate is known.
        /// </summary>
        private void OnSymbolRecord_StatusChanged(StatusSource source)
        {
            if (mySymbolRecord.StatusCode == StatusCode.Downloading)
                return;
            myExpDate = (Date)mySymbolRecord.ReadField(StandardRecordFields.EXPIRATION);
            CreateForexSeries(myExpDate);
            mySymbolRecord.StatusChangedEvent -= OnSymbolRecord_StatusChanged;
            mySymbolRecord.DecrementRefCount();
            mySymbolRecord = null;
            if (!string.IsNullOrEmpty(myCastCurrencyCode))
            {
                if (myDummySource != null && mySymbolRecord == null)
                {
                    myDummySource.StatusCode = StatusCode.Ok;
                    OnStatusChanged(myDummySource);
                }
                BaseCurrencyReceived(myCastCurrencyCode);
            }
            
        }

        /// <summary>
        /// Non-spot forex series (isIDFX true) are always requested live, even for a history
        /// series. "Last" is requested because the iterator reads StandardFields.Last from forex
        /// series. The series becomes a status child, and its events are rerouted through this
        /// object. No reference is added here; the reference returned by the facet is released in
        /// Dispose.
        /// </summary>
        private TimeSeries CreateTS(SymbolName sn, bool isIDFX = false)
        {
            TimeSeries r;
            if (myIsHistory && !isIDFX) {
                r = ((TimeSeriesFacet)myParent).GetHistoryTimeSeriesFor(sn, myTimeSeriesProperties, myStartTime, myEndTime, myNBars);
            }
            else
                r = ((TimeSeriesFacet)myParent).GetTimeSeriesFor(sn, myTimeSeriesProperties);

            if (r is DynamicFieldsTimeSeries)
                ((DynamicFieldsTimeSeries)r).AddFieldToRequest("Last");
            Add(r);
            r.BarsInRangeChanged += OnBarsInRangeChanged;
            r.FieldsChanged += OnFieldsChanged;
            r.LastTimeChanged += OnLastTimeChanged;
            r.FirstTimeChanged += OnFirstTimeChanged;
            r.TimelineChanged += OnTimelineChanged;
            r.TimelineIdentityChanged += OnTimelineIdentityChanged;

            return r;
        }

        /// <summary>
        /// One-shot handler: it detaches after use. The dummy source is released here only when no
        /// symbol record is pending; otherwise OnSymbolRecord_StatusChanged releases it.
        /// </summary>
        void OnCurrencyCode_CurrencyCodeChanged(CurrencyCode cc)
        {
            BaseCurrencyReceived(cc.Currency);
            if (myDummySource != null && mySymbolRecord == null)
            {
                myDummySource.StatusCode = StatusCode.Ok;
                OnStatusChanged(myDummySource);
            }
            cc.CurrencyCodeChanged -= OnCurrencyCode_CurrencyCodeChanged;
        }

        /// <summary>
        /// A blank or USD base adds no series because ReadDoubleField uses a rate of 1 for USD.
        /// Keys are prefixed like ReadDoubleField's lookup: base EUR with modes {Spot, ExpDay}
        /// gives "EUR" and "E:EUR". ContainsKey skips keys that CreateForexSeries already added,
        /// which relies on CreateForexSeries running first in every path of construct.
        /// </summary>
        private void BaseCurrencyReceived(string currCode)
        {
            myCastCurrencyCode = currCode;
            if (mySymbolRecord == null)
            {
                if (!(string.IsNullOrWhiteSpace(myCastCurrencyCode)) && ("USD" != myCastCurrencyCode))
                {
                    string plaincode = IDFX.GetPlainCurrencyCode(myCastCurrencyCode);
                    foreach (ECurrencyConversionMode mode in myModes)
                    {
                        string prefix = "";
                        if (mode == ECurrencyConversionMode.ECMExpDay)
                            prefix = "E:";
                        else if (mode == ECurrencyConversionMode.ECMExpMonth)
                            prefix = "M:";

                        if (!myDictCurrTS.ContainsKey(prefix + plaincode))
                        {
                            TimeSeries sr = CreateTS(new SymbolName(myForexManager.GetCurrencySymbol(plaincode, mode, myExpDate)), mode != ECurrencyConversionMode.ECMSpot);
                            myDictCurrTS.Add(prefix + plaincode, sr);
                        }
                    }
                }
                CreateFields();
            }
        }

        /// <summary>
        /// Each parser code gets its mode from IDFX, or spot for ordinary codes, and one series
        /// keyed by the code as written. A code listed twice would make Add throw.
        /// </summary>
        private void CreateForexSeries(Date expDate)
        {
            if (myForexSeriesCreated)
                return;

            foreach (string code in mySymParser.currencyCodes)
            {
                string plaincode = code;
                ECurrencyConversionMode convMode = ECurrencyConversionMode.ECMSpot;
                if (IDFX.IsIDFXCurrency(code))
                {
                    convMode = IDFX.GetCurrencyMode(code);
                }
                plaincode = IDFX.GetPlainCurrencyCode(code);
                myModes.Add(convMode);
                if (plaincode.Equals("USD", StringComparison.InvariantCultureIgnoreCase))
                {
                    myDictCurrTS.Add(code, null);
                }
                else
                {
                    TimeSeries r = CreateTS(new SymbolName(myForexManager.GetCurrencySymbol(plaincode, convMode, expDate)), convMode != ECurrencyConversionMode.ECMSpot);
                    myDictCurrTS.Add(code, r);
                }
            }
            myForexSeriesCreated = true;
        }

        /// <summary>
        /// A forex first date is recorded only when that series is exhausted, i.e. all its history
        /// is loaded; otherwise MinValue means unknown. If d is earlier than a known first bar, the
        /// smaller-or-equal iterator sits before the data and is stepped onto the first bar. For
        /// example, forex bars from day 5 and d on day 3 put that iterator on day 5.
        /// </summary>
        public TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d)
        {
            Dictionary<string, TimeSeriesIterator> dictIterators = new Dictionary<string, TimeSeriesIterator>();
            Dictionary<string, DateTime> dicFirstDates = new Dictionary<string, DateTime>();
            foreach (KeyValuePair<string, TimeSeries> kvp in myDictCurrTS)
            {
                if (kvp.Value != null)
                {
                    dicFirstDates[kvp.Key] = kvp.Value.GetDataInfo().IsExhausted ? kvp.Value.FirstTime : DateTime.MinValue;
                    TimeSeriesIterator itr = kvp.Value.GetSmallerOrEqualIterator(d);
                    if (dicFirstDates[kvp.Key] != DateTime.MinValue && d < dicFirstDates[kvp.Key])
                        itr.Increment();

                    dictIterators.Add(kvp.Key, itr);
                }
            }
            // The current cast code is copied into the iterator, so later base-currency changes do
            // not reach it.
            return new UoMIterator(myInputSeries.GetSmallerOrEqualIterator(d), dictIterators, dicFirstDates, myCastCurrencyCode, myPostFixCurrencyCode, myForexManager);
        }

        /// <summary>
        /// Each forex-convertible field gets one TimeSeriesFieldWithForex per code whose plain
        /// currency differs from the base, plus the original field once. For example, codes {USD,
        /// EUR} with base EUR turn Close into [Close@USD, Close]. Non-convertible fields pass
        /// through unchanged.
        /// </summary>
        private void CreateFields()
        {
            if (mySymParser.currencyCodes.Count == 0)
            {
                myFields = myInputSeries.Fields;
                return;
            }
                
            List<TimeSeriesField> fields = new List<TimeSeriesField>();
            foreach (TimeSeriesField tsf in myInputSeries.Fields)
            {
                if (tsf.IsForexConvertible)
                {
                    foreach (string code in mySymParser.currencyCodes)
                    {
                        string plaincode = IDFX.GetPlainCurrencyCode(code);
                        //set the original field for the case when both castCurr is specified and plain currency
                        // code is defined (USD/CAD/GBP)
                        if (!plaincode.Equals(myCastCurrencyCode, StringComparison.InvariantCultureIgnoreCase))
                            fields.Add(new TimeSeriesFieldWithForex(tsf, code));
                        if (!fields.Contains(tsf))
                            fields.Add(tsf);
                    }
                }
                else
                {
                    fields.Add(tsf);
                }
            }
            myFields = fields.ToArray();
        }

        #region TimeSeries Members

        public TimeSeriesField[] Fields
        {
            get { return myFields; }
        }

        /// <summary>
        /// Always the standard default double field, whatever the input series reports.
        /// </summary>
        public TimeSeriesField DefaultField
        {
            get { return StandardFields.DefaultDoubleField; }
        }

        #endregion

        /// <summary>
        /// Called only from DecrementRefCount at zero. Handlers are removed from the input and
        /// every non-null forex series, then each reference is released; the input is released
        /// twice, matching the extra reference taken in construct.
        /// </summary>
        private void Dispose()
        {
            foreach (TimeSeries ts in GetAllTimeseries())
            {
                if (ts == null)
                    continue;
                ts.BarsInRangeChanged -= OnBarsInRangeChanged;
                ts.FieldsChanged -= OnFieldsChanged;
                ts.LastTimeChanged -= OnLastTimeChanged;
                ts.FirstTimeChanged -= OnFirstTimeChanged;
                ts.TimelineChanged -= OnTimelineChanged;
                ts.TimelineIdentityChanged -= OnTimelineIdentityChanged;
            }
            myInputSeries.DecrementRefCount();
            foreach (TimeSeries s in myDictCurrTS.Values)
            {
                if (s != null)
                    s.DecrementRefCount();
            }
            mySchedule.DecrementRefCount();
            if (myCurrencyCode != null)
                myCurrencyCode.DecrementRefCount();
        }

        /// <summary>
        /// Turns any record field change into a full-range, all-fields bar change notification.
        /// </summary>
        private void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            OnBarsInRangeChanged(this, DateTime.MinValue, DateTime.MaxValue, StandardFields.All);
        }

        /// <summary>
        /// The input series comes first, followed by the forex values, including USD entries that
        /// are null.
        /// </summary>
        private TimeSeries[] GetAllTimeseries()
        {
            return new TimeSeries[] { myInputSeries }.Concat(myDictCurrTS.Values.ToArray()).ToArray();
        }
        #region Timeline Members
        public TimeIterator GetSmallerOrEqualTimeIterator(DateTime d)
        {
            return mySchedule.GetSmallerOrEqualTimeIterator(d);
        }

        public Aggregation GetAggregation()
        {
            return mySchedule.GetAggregation();
        }

        public CanonicalSession[] GetSessions()
        {
            return mySchedule.GetSessions();
        }

        public Object GetIdentity()
        {
            return mySchedule.GetIdentity();
        }

        /// <summary>
        /// Each event is re-raised with this object as the source by the handlers below.
        /// </summary>
        public event TimelineIdentityChanged TimelineIdentityChanged;
        public event TimelineChanged TimelineChanged;
        public event LastTimeChanged LastTimeChanged;
        public event FirstTimeChanged FirstTimeChanged;
        public event BarsInRangeChanged BarsInRangeChanged;
        public event FieldsChanged FieldsChanged;

        #endregion

        #region RefCounted Members

        public void IncrementRefCount()
        {
            myRefCount++;
        }

        public void DecrementRefCount()
        {
            myRefCount--;
            if (myRefCount == 0)
                Dispose();
        }
        #endregion

        #region Record Members

        /// <summary>
        /// Reports the input's info, but marks it exhausted if the input or any non-null forex
        /// series is exhausted.
        /// </summary>
        public TimeSeriesDataInfo GetDataInfo()
        {
            TimeSeriesDataInfo val = new TimeSeriesDataInfo();
            val = myInputSeries.GetDataInfo();
            bool isEx = val.IsExhausted;
            if (isEx == false)
            {
                foreach (KeyValuePair<string, TimeSeries> kvp in myDictCurrTS)
                {
                    if (kvp.Value != null && kvp.Value.GetDataInfo().IsExhausted)
                    {
                        isEx = true;
                        break;
                    }
                }
            }
            val.IsExhausted = isEx;
            return val;
        }
        public int RefCount
        {
            get { return myRefCount; }
        }

        public int GetRefCount()
        {
            return myRefCount;
        }

        public DateTime LastTime
        {
            get { return myInputSeries.LastTime; }
        }

        public DateTime FirstTime
        {
            get { return myInputSeries.FirstTime; }
        }

        public bool HasFirstTime
        {
            get { return myInputSeries.HasFirstTime; }
        }

        public bool Expired
        {
            get { return myInputSeries.Expired; }
        }

        public bool IsDynamic
        {
            get { return myInputSeries is DynamicFieldsTimeSeries && ((DynamicFieldsTimeSeries) myInputSeries).IsDynamic; }
        }

        #endregion

        #region TimeSeries Events
        /// <summary>
        /// The field list is rebuilt before listeners are notified so that they read the new list.
        /// </summary>
        public  void OnFieldsChanged(TimeSeries source)
        {
            CreateFields();
            if (FieldsChanged != null)
                FieldsChanged(this);
        }

        public void OnLastTimeChanged(Timeline source)
        {
            if (LastTimeChanged != null)
                LastTimeChanged(this);
        }

        public void OnFirstTimeChanged(Timeline source)
        {
            if (FirstTimeChanged != null)
                FirstTimeChanged(this);

        }

        /// <summary>
        /// A history series forwards a change only when from or to lies within its start and end.
        /// Forwarding is throttled: after one is forwarded at 0 ms, a change at 300 ms is dropped
        /// and one at 600 ms is forwarded. The range is widened to the end with all fields, since
        /// converted values may change anywhere after the first change.
        /// </summary>
        public virtual void OnBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            if (BarsInRangeChanged != null){
                if (!myIsHistory || (from >= myStartTime && from <= myEndTime) || (to >= myStartTime && to <= myEndTime)){
                    if ((DateTime.Now - LastForexUpdate).TotalMilliseconds > TimeIntervalForForexUpdate){
                        LastForexUpdate = DateTime.Now;
                        BarsInRangeChanged(this, from, DateTime.MaxValue, StandardFields.All);
                    }
                }
            }
        }

        /// <summary>
        /// The end of the changed range is widened to DateTime.MaxValue.
        /// </summary>
        public void OnTimelineChanged(Timeline source, DateTime from, DateTime to)
        {
            if (TimelineChanged != null)
                TimelineChanged(this, from, DateTime.MaxValue);
        }

        /// <summary>
        /// A full-range bar change is raised before the identity change.
        /// </summary>
        public void OnTimelineIdentityChanged(Timeline source)
        {
            if (BarsInRangeChanged != null)
                BarsInRangeChanged(this, DateTime.MinValue, DateTime.MaxValue, StandardFields.All);
            
            if (TimelineIdentityChanged != null)
                TimelineIdentityChanged(this);
        }
#endregion
        #region DynamicTimeSeries Members

        /// <summary>
        /// A blank code returns every field; otherwise the result is the forex variants whose code
        /// matches exactly (case-sensitive) plus all plain fields. For example, "GBP" keeps
        /// Close@GBP and Close but drops Close@EUR.
        /// </summary>
        public TimeSeriesField[] GetFieldsInCurrency(string currencyCode)
        {
            TimeSeriesField[] retFields;
            if (string.IsNullOrWhiteSpace(currencyCode))
                retFields = myFields;
            else
                retFields = myFields.Where(item => (item is TimeSeriesFieldWithForex && (item as TimeSeriesFieldWithForex).ForexCode == currencyCode) || !(item is TimeSeriesFieldWithForex)).ToArray();
            return retFields;
        }

        public void AddFieldToRequest(string fieldName)
        {
            if (myInputSeries is DynamicFieldsTimeSeries)
                ((DynamicFieldsTimeSeries)(myInputSeries)).AddFieldToRequest(fieldName);
        }

        /// <summary>
        /// Reports true when the input does not take dynamic field requests.
        /// </summary>
        public bool IsFieldRequested(string fieldName)
        {
            return !(myInputSeries is DynamicFieldsTimeSeries) || 
                    ((DynamicFieldsTimeSeries)(myInputSeries)).IsFieldRequested(fieldName);
        }

        #endregion

        /// <summary>
        /// The symbol iterator alone sets time and position; forex iterators are kept on their
        /// latest bar at or before that time, so rates read alongside an instrument bar are never
        /// from a later bar.
        /// </summary>
        private class UoMIterator : MarshalByRefObject, TimeSeriesIterator
        {
            TimeSeriesIterator mySymbolIterator;
            Dictionary<string, TimeSeriesIterator> myDictForexIterators;
            /// <summary>
            /// A forex series' first bar time, or MinValue when not yet known.
            /// </summary>
            Dictionary<string, DateTime> myDictFirstDates;
            IForexManager myForexManager;
            string myCastCurrencyCode;
            string myPostfixcurrencyCode;

            public UoMIterator(TimeSeriesIterator input, Dictionary<string, TimeSeriesIterator> dictCurr, 
                Dictionary<string, DateTime> dictFirstDates, 
                string castCurrencyCode, string postfixCurrencyCode, IForexManager fm)
            {
                mySymbolIterator = input;
                myDictForexIterators = dictCurr;
                myDictFirstDates = dictFirstDates;
                myForexManager = fm;
                myCastCurrencyCode = castCurrencyCode;
                myPostfixcurrencyCode = postfixCurrencyCode;
                     
            }

            public TimeSeriesIterator MakeCopy()
            {
                // The copy gets its own symbol iterator and its own copies of the forex
                // iterators, so moving one copy does not move the forex positions seen by the
                // other.
                Dictionary<string, TimeSeriesIterator> forexCopies = new Dictionary<string, TimeSeriesIterator>();
                foreach (KeyValuePair<string, TimeSeriesIterator> kvp in myDictForexIterators)
                    forexCopies.Add(kvp.Key, kvp.Value.MakeCopy());
                return new UoMIterator(mySymbolIterator.MakeCopy(), forexCopies, myDictFirstDates, myCastCurrencyCode, myPostfixcurrencyCode, myForexManager);
            }

            /// <summary>
            /// A null lease keeps the remoted iterator alive with no lifetime limit.
            /// </summary>
            public override Object InitializeLifetimeService()
            {
                return null;
            }

            /// <summary>
            /// The symbol iterator moves first and each forex iterator catches up. With forex bars
            /// at 1, 3 and 5 and the symbol moving to 4, the forex iterator goes from 3 to 5, stops
            /// because 5 is not before 4, then steps back to 3.
            /// </summary>
            public bool Increment()
            {
                if (!mySymbolIterator.Increment())
                    return false;
                
                foreach (TimeSeriesIterator itr in myDictForexIterators.Values)
                {
                    while (itr.Time < mySymbolIterator.Time && itr.Increment())
                        ;
                    if (itr.Time > mySymbolIterator.Time)
                        itr.Decrement();
                }
                return true;
            }

            /// <summary>
            /// At the head, the symbol iterator is stepped off the data and false is returned.
            /// Before it moves, forex iterators at the head or at MinValue are moved forward when
            /// their first date is known; otherwise the call fails. The symbol iterator then steps
            /// back, and each forex iterator steps back while it is later than the symbol time.
            /// </summary>
            public bool Decrement()
            {
                if (mySymbolIterator.IsAtHead())
                {
                    mySymbolIterator.Decrement();
                    return false;
                }
                foreach (KeyValuePair<string, TimeSeriesIterator> kvp in myDictForexIterators)
                {
                    TimeSeriesIterator pseIterator = kvp.Value;
                    if (pseIterator.IsAtHead() || pseIterator.Time == DateTime.MinValue)
                    {
                        if (myDictFirstDates[kvp.Key] != DateTime.MinValue)
                            pseIterator.Increment();
                        else
                        {
                            pseIterator.Decrement();
                            return false;
                        }
                           
                    }
                }
                if (!mySymbolIterator.Decrement() || mySymbolIterator.Time == DateTime.MinValue)
                    return false;
                
                foreach (KeyValuePair<string, TimeSeriesIterator> kvp in myDictForexIterators)
                {
                    TimeSeriesIterator pseIterator = kvp.Value;
                    while (pseIterator.Time > mySymbolIterator.Time)
                        if (mySymbolIterator.Time < myDictFirstDates[kvp.Key])
                        {
                            if (pseIterator.IsAtHead() || pseIterator.Time == DateTime.MinValue)
                                pseIterator.Increment();
                            while (pseIterator.Time > myDictFirstDates[kvp.Key])
                                pseIterator.Decrement();
                            break;
                        }
                        else
                            if (pseIterator.IsAtHead() || pseIterator.Time == DateTime.MinValue)
                            {
                                pseIterator.Decrement();
                                return false;
                            }
                            else if (!pseIterator.Decrement())
                                return false;
                            else if (pseIterator.Time == DateTime.MinValue) {
                                pseIterator.Decrement();
                                return false;
                            }
                }
                return true;
            }

            public bool IsAtHead()
            {
                return mySymbolIterator.IsAtHead();
            }

            public DateTime Time
            {
                get { return mySymbolIterator.Time; }
            }

            /// <summary>
            /// Int, long and double fields go through the typed readers, and an undefined result is
            /// returned as a boxed double NaN. Other types are read directly, and any exception
            /// yields the type's undefined value.
            /// </summary>
            public object ReadField(TimeSeriesField field)
            {
                if (field.FieldType == typeof(int))
                {
                    int d = ReadIntField(field);
                    if (Value.IsDefined(d))
                        return d;
                    return double.NaN;
                }
                else if (field.FieldType == typeof(long))
                {
                    long d = ReadLongField(field);
                    if (Value.IsDefined(d))
                        return d;
                    return double.NaN;

                }
                else if (field.FieldType == typeof(double))
                {
                    double d = ReadDoubleField(field);
                    if (Value.IsDefined(d))
                        return d;
                    return double.NaN;
                }
                else
                    try
                    {
                        return mySymbolIterator.ReadField(field);
                    }
                    catch
                    {
                        return Value.GetUndefinedFor(field.FieldType);
                    }
            }

            /// <summary>
            /// Reads the field's underlying field without conversion; any exception yields
            /// int.MinValue.
            /// </summary>
            public int ReadIntField(TimeSeriesField field)
            {
                int val = int.MinValue;
                try
                {
                    val = mySymbolIterator.ReadIntField(field.Underlying);
                }
                catch
                {
                    val = int.MinValue;
                }
                return val;
            }

            public long ReadLongField(TimeSeriesField field)
            {
                long val = long.MinValue;
                try
                {
                    val = mySymbolIterator.ReadLongField(field.Underlying);
                }
                catch
                {
                    val = long.MinValue;
                }
                return val;
            }

            /// <summary>
            /// A field without a forex code is treated as one with no code when it is the default
            /// double field or a postfix code exists. The base rate comes from the base key's
            /// iterator, or 1 for USD, and a missing key returns NaN. The target rate comes from
            /// the field code, or the postfix code, and is 1 for USD. Base EUR and field GBP call
            /// ConvertForex("EUR", EUR Last, "GBP", GBP Last, orig). Any exception yields NaN.
            /// </summary>
            public double ReadDoubleField(TimeSeriesField field)
            {
                double retVal = double.NaN;
                try
                {
                    double val = double.NaN;
                    double orig = double.NaN;
                    orig = (double)mySymbolIterator.ReadDoubleField(field.Underlying);
                    TimeSeriesFieldWithForex tsf = field as TimeSeriesFieldWithForex;
                    if (tsf == null)
                    {
                        if (field == StandardFields.DefaultDoubleField || myPostfixcurrencyCode != null)
                            tsf = new TimeSeriesFieldWithForex(StandardFields.DefaultDoubleField, null);
                    }

                    if (tsf != null && myCastCurrencyCode != null)
                    {
                        string plaincode = IDFX.GetPlainCurrencyCode(myCastCurrencyCode);
                        string fieldCurr = !string.IsNullOrWhiteSpace(tsf.ForexCode) ? tsf.ForexCode : myPostfixcurrencyCode;
                        ECurrencyConversionMode convMode = IDFX.GetCurrencyMode(plaincode);
                        ECurrencyConversionMode fieldConvMode =  fieldCurr == null ? ECurrencyConversionMode.ECMSpot : IDFX.GetCurrencyMode(fieldCurr);
                        // A spot base with a non-spot target switches to the target's mode, and
                        // the key gets the matching prefix, e.g. "EUR" becomes "E:EUR".
                        if(convMode == ECurrencyConversionMode.ECMSpot && fieldConvMode != ECurrencyConversionMode.ECMSpot)
                        {
                            convMode = fieldConvMode;
                            plaincode = (convMode == ECurrencyConversionMode.ECMExpDay ? "E:" : "M:") + plaincode;
                        }
                        if (IDFX.GetPlainCurrencyCode(plaincode) == "USD")
                        {
                            val = 1;
                        }
                        else
                        {
                            TimeSeriesIterator itr;
                            if (myDictForexIterators.TryGetValue(plaincode, out itr))
                            {
                                val = (double)itr.ReadDoubleField(StandardFields.Last);
                            }
                            else
                                return double.NaN;
                        }
                        double esr = double.NaN;
                        // With no target currency the unconverted value is returned, even though
                        // the base rate was read.
                        if (String.IsNullOrWhiteSpace(fieldCurr))
                            return orig;
                        if (IDFX.GetPlainCurrencyCode(fieldCurr) == "USD")
                        {
                            esr = 1;
                        }
                        else
                        {
                            TimeSeriesIterator itr;
                            if (myDictForexIterators.TryGetValue(fieldCurr, out itr))
                            {
                                esr = (double)itr.ReadDoubleField(StandardFields.Last);
                            }
                        }
                        // When base key and target match ignoring case, no conversion is done and
                        // the original value is returned.
                        if (!string.Equals(plaincode, fieldCurr, StringComparison.InvariantCultureIgnoreCase))
                            retVal = myForexManager.ConvertForex(IDFX.GetPlainCurrencyCode(plaincode), val, IDFX.GetPlainCurrencyCode(fieldCurr), esr, orig);
                        else
                            retVal = orig;
                    }
                    else
                    {
                        retVal = orig;
                    }
                }
                catch
                {
                    retVal = double.NaN;
                }
                return retVal;
            }
        }

    }
}
