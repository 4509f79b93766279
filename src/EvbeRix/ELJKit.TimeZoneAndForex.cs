/*
 * Wraps per-symbol time zone offset records from a market data session and keeps currency quotes
 * for conversions between currencies. ELJTimeZoneOffset can first resolve an external id through
 * the kit's ExtIdHandler, then subscribe to the session record, mapping its status and change
 * callbacks onto the wrapper. ELJForexManager fills a dictionary of quotes from a cached XML file
 * at construction and from an asynchronous POST started by RefreshForexData. Replies arrive on a
 * worker thread, are parsed under myCurrenciesLock, and are saved back to the cache file. UnitRate
 * applies a linear rate with offsets on each side.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Xml.Linq;
using System.Management;

using RenviRio;

using LanriLia;
using com.dallezo.jmafkit.marketcenter;

using DalleZo.Avalanche;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.Utility;
using CommonUtility;

using com.dallezo.jmaf;

using DalleZo.Utility;


namespace EvbeRix
{
    /// <summary>
    /// Holds at most one session record in myTZO and re-raises its notifications as this wrapper's
    /// own status and TimeZoneOffsetChanged event.
    /// </summary>
    public class ELJTimeZoneOffset : RefCountedStatusSource, DalleZo.Avalanche.TimeZoneOffset, com.dallezo.jmaf.StatusListener, com.dallezo.jmaf.TimeZoneOffsetListener, ExtIdListener
    {
        private McSession mySession;
        /// <summary>
        /// myExtId is assigned only once an external id resolves, and then keeps the id the caller
        /// passed in while mySymbolName takes the resolved symbol.
        /// </summary>
        private DalleZo.Avalanche.SymbolName mySymbolName, myExtId;
        /// <summary>
        /// Guards OnExtIdSymbolConverted so that only the first matching reply after a ConvertExtId
        /// request is acted on.
        /// </summary>
        private bool myExtResolutionInProgress;
        private bool myAmISnapshot;
        private ELJKit myKit;

        private com.dallezo.jmaf.TimeZoneOffset myTZO;

        public event DalleZo.Avalanche.TimeZoneOffsetChanged TimeZoneOffsetChanged;

        /// <summary>
        /// Starts with status Ok, then either asks for external id resolution and returns, or
        /// subscribes to the session record straight away.
        /// </summary>
        public ELJTimeZoneOffset(ELJKit kit, McSession session, DalleZo.Avalanche.SymbolName s, bool isSnapshot)
            : base(StatusCode.Ok, new SimpleStatusDescription("Ok"))
        {
            myKit = kit;
            mySession = session;
            mySymbolName = s;
            myAmISnapshot = isSnapshot;

            // With no session the wrapper stays at status Ok and never gets a record.
            if (session == null) return;

            if (myExtResolutionInProgress)
            {
                return; //already doing it - don't do it twice!
            }
            else if (myExtId.Value == null && myKit.ExtIdHandler.IsValidCandidate(mySymbolName.Decoded))
            {
                // The flag is set before ConvertExtId so that a reply delivered during that call
                // still passes the check in OnExtIdSymbolConverted.
                myExtResolutionInProgress = true;
                myKit.ExtIdHandler.ConvertExtId(mySymbolName.Decoded, this);
                return;
            }

            // A symbol of this kind without the enablement gets an error record, and no listeners
            // are added to it.
            if (!EnablementsHandler.Instance.AllowS2F && ELJS2F.IsS2FSymbol(mySymbolName))
            {
                myTZO = new ErrorEmptyRecord("Not Entitled for S2F");
            }
            else
            {
                // Listeners are added only after the record exists, so its callbacks reach this
                // wrapper from then on.
                myTZO = session.GetTimeZoneOffsetFor(new RawSymbolName(mySymbolName.Decoded), myAmISnapshot);
                myTZO.AddTimeZoneOffsetListener(this);
                myTZO.AddStatusListener(this);
            }

        }

        /// <summary>
        /// Listeners are removed before the record is disposed, so no callback reaches this object
        /// afterwards, and nulling myTZO makes a second call do nothing here.
        /// </summary>
        protected override void dispose()
        {
            if (myTZO != null)
            {
                myTZO.RemoveTimeZoneOffsetListener(this);
                myTZO.RemoveStatusListener(this);
                myTZO.Dispose();
                myTZO = null;
            }
            // myExtId is set only once resolution returned results, so that is the case in which
            // the listener is removed by the original id.
            if (myExtId.Value != null)
            {
                myKit.ExtIdHandler.RemoveListener(myExtId.Value, this);
            }
        }

        #region TimeZoneOffset Implementation
        public bool IsSnapshot
        {
            get { return myAmISnapshot; }
            set { }
        }

        public TimeSpan GetOffsetFromUTC(DateTime t)
        {
            return TimeSpan.FromMinutes(0);
        }
        #endregion


        #region Refreshable Implementation
        public void Refresh()
        {

        }
        #endregion


        #region StatusListener Implementation
        public void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
        { }
        public void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus)
        { }

        /// <summary>
        /// The integer status from the session record is converted into this wrapper's status code
        /// and description.
        /// </summary>
        public void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus)
        {
            SetStatus(StatusCodeConverter.StatusCodeFromStatusListenerCode(newStatus), StatusCodeConverter.StatusDescriptionFromStatusListenerCode(newStatus));
        }
        #endregion

        #region TimeZoneOffsetListener implementation
        /// <summary>
        /// The event passes this wrapper rather than the session record tz, so subscribers see the
        /// same object they subscribed to.
        /// </summary>
        public void OnTimeZoneOffsetChanged(com.dallezo.jmaf.TimeZoneOffset tz)
        {
            if (TimeZoneOffsetChanged != null) TimeZoneOffsetChanged(this);
        }
        #endregion

        /// <summary>
        /// Receives the ExtIdHandler reply and then either subscribes to the resolved symbol or
        /// sets an error status.
        /// </summary>
        public void OnExtIdSymbolConverted(string extId, string[][] convertedSymbols, string error)
        {
            // Replies for other ids are ignored, since the reply carries the id it answers.
            if (extId != mySymbolName.Decoded) return;
            // A zero or negative RefCount means the wrapper was already disposed, so the reply
            // must not create a new subscription.
            if (RefCount <= 0) return; //disposed
            if (!myExtResolutionInProgress) return;
            myExtResolutionInProgress = false;
            if (convertedSymbols == null || convertedSymbols.Length == 0)
            {
                // No rows and no error text is reported as an unknown symbol, while a non-null
                // error is reported as a failure to resolve.
                if (error == null)
                {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Symbol not found"));
                }
                else
                {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Error resolving symbol"));
                }
                return;
            }
            // With exactly one row, the first column of that row becomes the symbol and the
            // subscription is made the same way as in the constructor.
            if (convertedSymbols.Length == 1)
            {
                myExtId = mySymbolName;
                mySymbolName = new DalleZo.Avalanche.SymbolName(convertedSymbols[0][0]);
                myTZO = mySession.GetTimeZoneOffsetFor(new RawSymbolName(mySymbolName.Decoded), myAmISnapshot);
                myTZO.AddTimeZoneOffsetListener(this);
                myTZO.AddStatusListener(this);
            }
            else if (convertedSymbols.Length > 1)
            {
                // With several rows the symbol name becomes the handler's message listing the
                // candidates, and the status is Error carrying the same text.
                myExtId = mySymbolName;
                mySymbolName = new DalleZo.Avalanche.SymbolName(myKit.ExtIdHandler.CreateExtIdMessage(convertedSymbols));
                SetStatus(StatusCode.Error, new SimpleStatusDescription(myKit.ExtIdHandler.CreateExtIdMessage(convertedSymbols)));
            }
        }
    }

    public class ELJForexManager : IForexManager, IDisposable
    {
        /// <summary>
        /// Cache file written after each successful download and read back by the constructor.
        /// </summary>
        private static string ourFieldsFilePath = System.IO.Path.Combine(CU.Core.Branding.Folder.Data, "ForexPairs.xml");
        /// <summary>
        /// Keys are quote ids with the " A0-FX" suffix removed, so "EUR A0-FX" is stored under
        /// "EUR".
        /// </summary>
        private Dictionary<string, ForexItem> myCurrencies = new Dictionary<string, ForexItem>();
        private readonly object myCurrenciesLock = new object();
        public Boolean IsInitialized { get; private set; }
        private ELJKit myKit;
        /// <summary>
        /// Counts retries since the last RefreshForexData, and at most three are made.
        /// </summary>
        private int myRetries;
        private WebClient myWebClient;

        /// <summary>
        /// A missing or unreadable cache file leaves the dictionary empty and IsInitialized false
        /// until a download succeeds.
        /// </summary>
        public ELJForexManager(ELJKit kit)
        {
            IsInitialized = false;
            myKit = kit;
            if (File.Exists(ourFieldsFilePath))
            {
                try
                {
                    var xmlDoc = XDocument.Load(ourFieldsFilePath);
                    ParseForexXml(xmlDoc);
                }
                catch (Exception e)
                {
                    ELJKit.logger.info(string.Format("Exception in parsing forex file {0}", e.Message));
                }
            }
        }

        /// <summary>
        /// Conversions return NaN from here until the reply has been parsed, because IsInitialized
        /// is false.
        /// </summary>
        public void RefreshForexData()
        {
            IsInitialized = false;
            myRetries = 0;
            GetCurrencySnapshot();
        }

        public void Dispose()
        {
            if (myWebClient != null)
            {
                // The handler is detached before disposal so that a late completion from this
                // client cannot run OnUploadStringCompleted.
                myWebClient.UploadStringCompleted -= new UploadStringCompletedEventHandler(OnUploadStringCompleted);
                myWebClient.Dispose();
                myWebClient = null;
            }
        }

        /// <summary>
        /// Callers are expected to hold myCurrenciesLock, except the constructor, where no other
        /// thread has the object yet.
        /// </summary>
        private void ParseForexXml(XDocument doc)
        {
            myCurrencies.Clear();
            var quotesEle = doc.Element("quotes");
            if (quotesEle != null)
            {
                foreach (var quote in quotesEle.Elements("quote"))
                {
                    ForexItem item = new ForexItem();
                    // Quotes lacking either the status or the id attribute are skipped.
                    if (quote.Attribute("status") != null && quote.Attribute("id") != null)
                    {
                        item.quoteId = (quote.Attribute("id") != null ? quote.Attribute("id").Value : "");
                        item.request = (quote.Attribute("request") != null ? quote.Attribute("request").Value : "");
                        item.status = (quote.Attribute("status") != null ? quote.Attribute("status").Value : "");
                        // Must have A0-FX at the end to get Open price
                        if (quote.Element("open") != null)
                        {
                            double open;
                            if (double.TryParse(quote.Element("open").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out open))
                            {
                                item.open = open;
                            }
                            else
                            {
                                // An unparsable open price is stored as NaN, which both
                                // ConvertForex overloads treat as no rate.
                                item.open = double.NaN;
                            }
                        }
                        if (quote.Element("from_currency") != null)
                        {
                            item.from_currency = quote.Element("from_currency").Value;
                        }
                        if (quote.Element("mindelay") != null)
                        {
                            int mindelay;
                            if (int.TryParse(quote.Element("mindelay").Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out mindelay))
                            {
                                item.mindelay = mindelay;
                            }
                            else
                            {
                                // Unparsable delays are stored as int.MinValue.
                                item.mindelay = int.MinValue;
                            }
                        }
                        if (quote.Element("delay") != null)
                        {
                            int delay;
                            if (int.TryParse(quote.Element("delay").Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out delay))
                            {
                                item.delay = delay;
                            }
                            else
                            {
                                item.delay = int.MinValue;
                            }
                        }
                        if (item.quoteId == "USX A0-FX")
                        {
                            // This quote id gets "USX" as its from_currency, whatever value the
                            // XML carried.
                            item.from_currency = "USX";
                        }
                        // Add throws on a duplicate key, which leaves the earlier entries in place
                        // and IsInitialized unset; both callers catch and log the exception.
                        myCurrencies.Add(item.quoteId.Replace(" A0-FX", ""), item);
                    }
                }
                // Set as soon as a quotes element exists, even when it holds no usable quote.
                IsInitialized = true;
				ELJKit.logger.info(string.Format("Received {0} Currencies", myCurrencies.Count));
            }
        }

        /// <summary>
        /// Takes both rates from the stored open prices and delegates to the overload, which
        /// re-enters the same lock; C# lock allows the same thread to do that.
        /// </summary>
        public double ConvertForex(string currencyFrom, string currencyTo, double amount)
        {
            double convertedAmount = double.NaN;
            // An empty target currency means no conversion, so the amount comes back unchanged.
            if (string.IsNullOrEmpty(currencyTo))
            {
                // This does not need to do anything except return the amount
                return amount;
            }

            lock (myCurrenciesLock)
            if (!string.IsNullOrEmpty(currencyFrom) && IsInitialized)
            {
                if (myCurrencies.TryGetValue(currencyFrom, out ForexItem fromItem))
                {
                    if (myCurrencies.TryGetValue(currencyTo, out ForexItem toItem))
                    {
                        // Status is compared to "ok" case-sensitively here, while AllCurrencyCodes
                        // ignores case.
                        if (fromItem.status == "ok" && toItem.status == "ok")
                        {
                            if (!double.IsNaN(fromItem.open) && !double.IsNaN(toItem.open))
                            {
                                double fromRate = fromItem.open;
                                double toRate = toItem.open;
                                convertedAmount = ConvertForex(currencyFrom, fromRate, currencyTo, toRate, amount);
                            }
                        }
                    }
                }
            }
            return convertedAmount;
        }

        /// <summary>
        /// Converts through USD: the amount is first turned into USD using fromRate, then into the
        /// target currency using toRate.
        /// </summary>
        public double ConvertForex(string currencyFrom, double fromRate, string currencyTo, double toRate, double amount)
        {
            double convertedAmount = double.NaN;
            if (string.IsNullOrEmpty(currencyTo))
            {
                // This does not need to do anything except return the amount
                return amount;
            }

            if (string.IsNullOrEmpty(currencyFrom) || !IsInitialized || double.IsNaN(fromRate) || double.IsNaN(toRate))
            {
                return convertedAmount;
            }

            lock (myCurrenciesLock)
            if (myCurrencies.TryGetValue(currencyFrom, out ForexItem fromItem) && myCurrencies.TryGetValue(currencyTo, out ForexItem toItem) &&
                fromItem.status == "ok" && toItem.status == "ok")
            {
                // Example: a EUR item with from_currency "EUR" and rate 1.10 turns 100 into 110
                // USD, and a JPY item with from_currency "USD" and rate 150 then gives 110 × 150 =
                // 16500.
                if (fromItem.from_currency == "USD")
                {
                    convertedAmount = amount / fromRate;
                }
                else
                {
                    convertedAmount = amount * fromRate;
                }
                if (toItem.from_currency == "USD")
                {
                    convertedAmount *= toRate;
                }
                else
                {
                    convertedAmount /= toRate;
                }
            }

            return convertedAmount;
        }

        public List<string> AllCurrencyCodes()
        {
            // Returns a new list of the keys whose status is "ok", comparing without case.
            lock (myCurrenciesLock)
            return myCurrencies.Where(item => string.Equals(item.Value.status, "ok", StringComparison.InvariantCultureIgnoreCase)).Select(item => item.Key).ToList();
        }

        public List<string> IDFXCurrencyCodes()
        {
			// Without the enablement an empty list is returned, so GetCurrencySymbol falls back to
			// the spot symbol.
			if (!EnablementsHandler.Instance.AllowIDFX) return new List<string>();
            return IDFXParser.SupportedCurrencyCodes;
        }

        public string GetCurrencySymbol(string currencyCode)
        {
            // For example "EUR" gives "EUR A0-FX", the form under which ParseForexXml receives
            // quotes.
            return currencyCode + " A0-FX";
        }

        public string GetCurrencySymbol(string currencyCode, ECurrencyConversionMode cMode, DalleZo.Utility.Date expDate)
        {
            // The spot symbol is used when there is no expiry date, when spot mode is asked for,
            // or when the code has no dated symbol.
            if (Value.IsUndefined(expDate) || cMode == ECurrencyConversionMode.ECMSpot || !IDFXCurrencyCodes().Contains(currencyCode))
            {
                return GetCurrencySymbol(currencyCode);
            }

            DateTime date = expDate.ToDateTime();
            const string futMonthCodes = "FGHJKMNQUVXZ";
            // Month 1 maps to 'F' and month 12 to 'Z', following the index into the twelve
            // letters.
            char futMonthCode = futMonthCodes[date.Month - 1];
            if (cMode == ECurrencyConversionMode.ECMExpDay)
            {
                // The symbol is the code, a space, the two-digit year, the month letter, the
                // two-digit day and "-IDFX"; ECMExpDay uses the expiry day itself.
                return string.Format("{0} {1:yy}{2}{3:dd}-IDFX", currencyCode, date, futMonthCode, date);
            }
            // Other non-spot modes use the last day of the expiry month, with DaysInMonth covering
            // month length and leap years.
            var lastDayOfMonth = new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
            return string.Format("{0} {1:yy}{2}{3:dd}-IDFX", currencyCode, lastDayOfMonth, futMonthCode, lastDayOfMonth);
        }

        private void GetCurrencySnapshot()
        {
            // Requests every known currency at once as a comma-joined list of " A0-FX" symbols.
            string allCurrencies = string.Join(",", UnitsfMeasureCollection.Instance.myAllCurrencies.Select(item => GetCurrencySymbol(item.code)).ToList());
            Uri URI = new Uri(new Uri(myKit.WebServer), "snapshot");
            string postData = "username=" + myKit.AuthUsername + "&key=" + Uri.EscapeDataString(myKit.AuthKey) + "&cbid=" + myKit.CobrandId + "&symbols=" + allCurrencies + "&fields=Open,from_currency" + "&resultType=xml" + "&superuser=true";
            // Any previous client is detached and disposed, so only the newest request can deliver
            // a result.
            if (myWebClient != null)
            {
                myWebClient.UploadStringCompleted -= new UploadStringCompletedEventHandler(OnUploadStringCompleted);
                myWebClient.Dispose();
            }
            ELJKit.logger.info("Requesting Currency info");
            myWebClient = new AutomaticDecompressionWebClient();
            myWebClient.UploadStringCompleted += new UploadStringCompletedEventHandler(OnUploadStringCompleted);
            myWebClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
            // With no synchronization context the completion event runs on a worker thread, which
            // is why the dictionary is read and written under myCurrenciesLock.
            AsyncOperationManager.SynchronizationContext = null;
            myWebClient.UploadStringAsync(URI, "POST", postData);
        }

        /// <summary>
        /// Clears the quotes first, so conversions return NaN until this reply or a retry has been
        /// parsed.
        /// </summary>
        private void OnUploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            lock (myCurrenciesLock) myCurrencies.Clear();
            // e.Result is read only after e.Error is known to be null, because reading it when the
            // request failed throws.
            if (e.Error != null || e.Result.Length == 0)
            {
                // myRetries is tested before it is incremented, so the values 0, 1 and 2 each
                // allow one more request; after the third retry an error leaves the dictionary
                // empty.
                if (myRetries++ < 3)
                {
                    if (e.Error != null)
                    {
                        ELJKit.logger.warn("Got error while getting Currency info: " + e.Error.ToString());
                    }
                    else if (e.Result.Length == 0)
                    {
                        ELJKit.logger.warn("Got empty Currency info");
                    }
                    GetCurrencySnapshot();
                    return;
                }
            }
            if (e.Error == null && e.Result.Length > 0)
            {
                try
                {
                    XDocument xmlDoc = XDocument.Parse(e.Result);
                    // Parsing happens under the lock so that readers never see a half-filled
                    // dictionary; the file is saved afterwards so the next constructor starts with
                    // these quotes.
                    lock (myCurrenciesLock) ParseForexXml(xmlDoc);
                    xmlDoc.Save(ourFieldsFilePath);
                }
                catch (Exception ex)
                {
                    // A parse or save failure is only logged, and the dictionary keeps whatever
                    // parsing had added before the failure.
                    ELJKit.logger.error("Error unpacking Currency info: " + ex.ToString(), null);
                }
            }
        }
    }

    // This extra class is here ONLY because jmaf's UnitRate 
    // does not match up with Avalanche's conversion api. It should!
    public class UnitRate : IUnitRate
    {
        /// <summary>
        /// The three values are fixed at construction, and no member changes them.
        /// </summary>
        private double myRate;
        private double myOffsetFrom;
        private double myOffsetTo;

        public UnitRate(double rate, double offsetFrom, double offsetTo)
        {
            myRate = rate;
            myOffsetFrom = offsetFrom;
            myOffsetTo = offsetTo;
        }

        public double Rate { get { return myRate; } }
        public double OffsetFrom { get { return myOffsetFrom; } }
        public double OffsetTo { get { return myOffsetTo; } }
        /// <summary>
        /// Example with rate 2, offsetFrom 1 and offsetTo 3: Convert(4) = (4 + 1) × 2 − 3 = 7.
        /// </summary>
        public double Convert(double value)
        {
            return (value + myOffsetFrom) * myRate - myOffsetTo;
        }
        /// <summary>
        /// Undoes Convert step by step, so ConvertInverse(7) = (7 + 3) / 2 − 1 = 4; a rate of zero
        /// gives an infinite or NaN result.
        /// </summary>
        public double ConvertInverse(double value)
        {
            return (value + myOffsetTo) / myRate - myOffsetFrom;
        }
    }
}
