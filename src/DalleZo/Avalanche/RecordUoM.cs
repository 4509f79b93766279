using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.ProxyKitSupport;


namespace DalleZo.Avalanche
{
    public delegate void DisposedUoMDelegate(RecordUoM source);
 
    /// <summary>
    /// Wraps one security record and the forex records it needs, so that fields can be read
    /// converted to another currency or unit. It starts with a reference count of 1 and disposes
    /// itself when the count drops back to 0.
    /// </summary>
    public class RecordUoM : CompositeStatus, Record, RefCounted
    {
        private const int NumberOfUpdatesPerSec = 2;

        private KitSymbolNameParser mySymbolParser;
        private string myRoot;
        private int myRefCount;
        private bool? myIsSnapshot;
        private RecordFacet myParent;

        private Record mySecurityRecord;
        private string mySecurityPostfixCurrencyCode;
        private string mySecurityCurrencyCode;
        
        private int TimeIntervalForForexUpdate = 500;//0.5 sec
        private DateTime LastForexUpdate = DateTime.Now;

        private RecordField[] uomConvertibleFields;

        private List<string> myCurrencyCodes;
        private bool myCurrenciesFetched = false;

        private string mySecurityUnit;
        private string mySecurityPostfixUnit;

        
        private Dictionary<string, Record> myForexRecords;

        private IForexManager myForexManager;
        private IUnitManager myUnitManager;

        public event FieldsChangedDelegate FieldsChangedEvent;
        public event DisposedUoMDelegate Disposed;

        private HashSet<ECurrencyConversionMode> myModes = new HashSet<ECurrencyConversionMode>();

        private DummySource securityForexPlaceholder = new DummySource();


        public RecordUoM(KitSymbolNameParser symParser, bool? isSnapshot, RecordFacet parent)
        {
            myRefCount = 1;
            myParent = parent;
            myIsSnapshot = isSnapshot;

            myForexManager = ProxyKitSupport.ForexManager.Instance.GetForexManager();
            mySecurityCurrencyCode = symParser.castCurrencyCode;
            mySecurityPostfixCurrencyCode = symParser.postfixCurrencyCode;
            myUnitManager = UnitManager.Instance.GetUnitManager();
            mySecurityUnit = symParser.castUnit;
            mySecurityPostfixUnit = symParser.postfixUnit;
            mySymbolParser = symParser;


            // A null isSnapshot uses the parent's default snapshot mode; otherwise the given mode
            // is passed on. Forex records fetched later follow the same rule.
            mySecurityRecord = isSnapshot == null ? myParent.GetRecordFor(new SymbolName(symParser.Symbol)) : myParent.GetRecordFor(new SymbolName(symParser.Symbol), myIsSnapshot.Value);
            // Adding the security record as a child ties its status into this composite status, so
            // the wrapper reports Downloading or Error while it does.
            this.Add(mySecurityRecord);
            mySecurityRecord.FieldsChangedEvent += mySecurityRecord_FieldsChangedEvent;

            myForexRecords = new Dictionary<string, Record>(StringComparer.OrdinalIgnoreCase);
            myCurrencyCodes = new List<string>();
            // Codes named in the symbol come first, and the postfix code is appended after them,
            // so the same code can be listed twice. FetchCurrencies skips repeats through its
            // ContainsKey check.
            myCurrencyCodes = myCurrencyCodes.Concat(symParser.currencyCodes).ToList();

            if (symParser.hasPostfixCurrencyCode)
            {
                myCurrencyCodes.Add(mySecurityPostfixCurrencyCode);
            }

            // IDFX modes may need the security's expiration date to choose the forex symbol. In
            // that case fetching waits until the security has arrived and is called again with the
            // real date.
            if (!symParser.hasIDFXMode)
            {
                FetchCurrencies(Value.UndefinedDate);
            }

            // The security's own currency or unit is needed when no cast value was given, or when
            // IDFX mode applies. If the record is still downloading, a placeholder child keeps
            // this wrapper in Downloading until securityReceived succeeds.
            if ((symParser.hasCurrencyCodes && (!symParser.hasCastCurrencyCode || symParser.hasIDFXMode)) || //nebol urceny castCurrency alebo both & nebol urceny castCurrency
                (symParser.hasUnits && !symParser.hasCastUnit)) // ak som mal len UoMs a nebol zadany cast unit
            {

                var securityCode = mySecurityRecord.ReadField(StandardRecordFields.CURRENCY_CODE);
                var securityUnit = mySecurityRecord.ReadField(StandardRecordFields.UNIT);
                if (mySecurityRecord.StatusCode == StatusCode.Downloading)
                {
                    mySecurityRecord.StatusChangedEvent += mySecurityRecord_StatusChangedEvent;
                    securityForexPlaceholder.StatusCode = StatusCode.Downloading;
                    Add(securityForexPlaceholder);
                }
                else if (mySecurityRecord.StatusCode == StatusCode.Ok)
                {
                    securityReceived();
                }
            }

            // Captured once at construction. Forex updates re-raise FieldsChanged for exactly this
            // set.
            uomConvertibleFields = GetFields().Where(item => item.IsForexConvertible()).ToArray();
            myID = symParser.CreateKitSymbolUoMName();
        }

        /// <summary>
        /// Runs at most once. A later call with an expiration date does nothing if an earlier call
        /// already ran with an undefined date.
        /// </summary>
        private void FetchCurrencies(Date expDate)
        {
            if (myCurrenciesFetched)
                return;


            foreach (string currencyCode in myCurrencyCodes)
            {
                string plainCode;
                ECurrencyConversionMode mode = ECurrencyConversionMode.ECMSpot;

                if (IDFX.IsIDFXCurrency(currencyCode))
                {
                    mode = IDFX.GetCurrencyMode(currencyCode);
                }

                plainCode = IDFX.GetPlainCurrencyCode(currencyCode);

                // Every mode seen is recorded, USD included, because securityReceived uses myModes
                // to register the security's own currency under each prefix.
                myModes.Add(mode);

                // USD is the base of all conversions (its rate is taken as 1), so it never gets a
                // forex record. Keys are the full codes, prefix included, and are compared
                // ignoring case.
                if (!myForexRecords.ContainsKey(currencyCode) && plainCode != "USD")
                {

                    var symbolName = new SymbolName(myForexManager.GetCurrencySymbol(plainCode, mode, expDate));
                    var record = !myIsSnapshot.HasValue ? myParent.GetRecordFor(symbolName) : myParent.GetRecordFor(symbolName, myIsSnapshot.Value);
                    myForexRecords.Add(currencyCode, record);
                    this.Add(record);
                    // Reading LAST here triggers the quote download, so a rate is usually on hand
                    // by the first conversion.
                    record.ReadField(StandardRecordFields.LAST);
                    record.FieldsChangedEvent += this.OnForexFieldsChangedEvent;

                }

            }


            myCurrenciesFetched = true;
        }

        /// <summary>
        /// Returns false only while the security is still downloading. An Error status counts as
        /// done, so the placeholder is removed and the wrapper can settle.
        /// </summary>
        private bool securityReceived()
        {
            if (mySecurityRecord.StatusCode == StatusCode.Downloading)
            {
                return false;
            }
            if (mySecurityRecord.StatusCode == StatusCode.Error)
            {
                return true;
            }

            var securityCode = mySecurityRecord.ReadField(StandardRecordFields.CURRENCY_CODE);
            Date expiration  = (Date)mySecurityRecord.ReadField(StandardRecordFields.EXPIRATION);

            FetchCurrencies(expiration);
            
            if (securityCode != null ||  !string.IsNullOrWhiteSpace(mySecurityCurrencyCode))
            {
                if (string.IsNullOrWhiteSpace(mySecurityCurrencyCode))
                {
                    mySecurityCurrencyCode = securityCode.ToString();
                }
                string plainCurrencyCode = IDFX.GetPlainCurrencyCode(mySecurityCurrencyCode);
                if(plainCurrencyCode != "USD" && !string.IsNullOrWhiteSpace(mySecurityCurrencyCode))
                { 
                    // With an expiration date and an IDFX-capable currency, one record is fetched
                    // per mode, keyed "E:", "M:" or with no prefix. The expiration date is passed
                    // to the forex manager to pick the symbol.
                    if (Value.IsDefined((Date)mySecurityRecord.ReadField(StandardRecordFields.EXPIRATION)) 
                        && myForexManager.IDFXCurrencyCodes().Contains(plainCurrencyCode))
                    {
                        foreach (ECurrencyConversionMode ccm in myModes)
                        {
                            string prefix = "";
                            if (ccm == ECurrencyConversionMode.ECMExpDay)
                            {
                                prefix = "E:";
                            }
                            else if (ccm == ECurrencyConversionMode.ECMExpMonth)
                            {
                                prefix = "M:";
                            }

                            if (!myForexRecords.ContainsKey(prefix + plainCurrencyCode))
                            {
                                SymbolName expSN = new SymbolName(myForexManager.GetCurrencySymbol(plainCurrencyCode, ccm,(Date) mySecurityRecord.ReadField(StandardRecordFields.EXPIRATION)));
                                var record = !myIsSnapshot.HasValue ? myParent.GetRecordFor(expSN) : myParent.GetRecordFor(expSN, myIsSnapshot.Value);
                                myForexRecords.Add(prefix + plainCurrencyCode, record);
                                this.Add(record);
                                record.ReadField(StandardRecordFields.LAST);
                                //not listening to forex changes, because this currency conversion offset doesnt change over time
                            }
                        }
                    }
                    else
                    {
                        // Without an expiration, one spot record is shared under every prefix key.
                        // This way lookups by "E:XXX" or "M:XXX" still find a rate.
                        SymbolName standardizedSymbol=  new SymbolName(myForexManager.GetCurrencySymbol(plainCurrencyCode));
                        var record = !myIsSnapshot.HasValue ? myParent.GetRecordFor(standardizedSymbol) : myParent.GetRecordFor(standardizedSymbol, myIsSnapshot.Value);
                        // This record is added as a child but is not subscribed for FieldsChanged.
                        // Unlike the records from FetchCurrencies, a change in its rate does not
                        // re-raise events.
                        this.Add(record);
                        record.ReadField(StandardRecordFields.LAST);
                        bool recordStored = false;

                        foreach (ECurrencyConversionMode ccm in myModes)
                        {
                            string prefix = "";
                            if (ccm == ECurrencyConversionMode.ECMExpDay)
                            {
                                prefix = "E:";
                            }
                            else if (ccm == ECurrencyConversionMode.ECMExpMonth)
                            {
                                prefix = "M:";
                            }

                            if (!myForexRecords.ContainsKey(prefix + plainCurrencyCode))
                            {
                                if (recordStored)
                                    record.IncrementRefCount();
                                myForexRecords.Add(prefix + plainCurrencyCode, record);
                                recordStored = true;
                            }
                        }
                        if (!recordStored)
                        {
                            this.Remove(record);
                            record.DecrementRefCount();
                        }

                    }                  

                }
            }

            
            var securityUnit = mySecurityRecord.ReadField(StandardRecordFields.UNIT);
            // A unit written in the symbol takes precedence. The root is captured only when the
            // unit comes from the record, and ConvertUnit receives it.
            if (securityUnit != null && string.IsNullOrWhiteSpace(mySecurityUnit))
            {
                mySecurityUnit = securityUnit.ToString();
                ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(mySymbolParser.Symbol, false);
                myRoot = segmenter.Root;
            }
            return true;
        }

        void mySecurityRecord_StatusChangedEvent(StatusSource source)
        {
            // The handler unsubscribes only once securityReceived reports completion. Until then,
            // further status changes are still handled here.
            if (source != null && source.StatusCode != StatusCode.Downloading)
            {
                if (securityReceived())
                {
                    Remove(securityForexPlaceholder);
                    mySecurityRecord.StatusChangedEvent -= mySecurityRecord_StatusChangedEvent;
                    OnStatusChanged(this);
                }
            }
        }

        /// <summary>
        /// <see cref="DalleZo.Avalanche.RecordSuite.Record" /> interface method.
        /// Reads specified <see cref="DalleZo.Avalanche.RecordSuite.RecordField" /> for direct security 
        /// (false <see cref="DalleZo.Avalanche.RecordSuite.Record.IsSnapshot" /> response is returned when implied security symbol is a snapshot).
        /// For compliance with <see cref="DalleZo.Avalanche.RecordSuite.Record" /> interface, this method returns values directly,
        /// not wrapped in the <see cref="Value" />/<see cref="ErgonomicValue" /> wrappers.
        /// Any condition preventing successful filling of the 'field' parameter is paired with an <see cref="StatusChanged">OnStatusChanged</see> event.
        /// While method reacts to full <see cref="Avalanche.RecordSuite.Record" /> statusCode (i.e. it returns the yet undefined value when underlying record is downloading),
        /// <see cref="FieldsChangedEvent">FieldsChanged</see> event cannot be fully relied upon and can occur when 'field' is still undefined
        /// or it will not occur when just the 'field' changed from undefined to defined value.
        /// Client is also not guaranteed that the value which has been just changed will remain valid on next read, as the value can be changed by following bars.
        /// </summary>
        /// <param name="field">A <see cref="DalleZo.Avalanche.RecordSuite.RecordField" /> which should be read from the underlying security.</param>
        /// <returns>
        /// The returned type conforms to the value suggested by the <paramref name="field" />.<see cref="RecordField.FieldType" />.
        /// </returns>
        public object ReadField(RecordField field)
        {
            return mySecurityRecord.ReadField(field);
        }

        /// <summary>
        /// Converts currency first and unit second. It returns null when the value is numeric but a
        /// required source currency, unit or rate is missing. The field's own postfix overrides the
        /// one set on the symbol.
        /// </summary>
        public object ReadField(FieldWithUoM fieldWithUoM)
        {
            object value = mySecurityRecord.ReadField(fieldWithUoM.recordField);
            string postfixCurrencyCode = fieldWithUoM.hasPostfixCurrency ? fieldWithUoM.postfixCurrency : mySecurityPostfixCurrencyCode;
            string postfixUnit = fieldWithUoM.hasPostfixUnit ? fieldWithUoM.postfixUnit : mySecurityPostfixUnit;

            // With no target currency or unit, the raw record value is returned unchanged,
            // whatever its type.
            if (string.IsNullOrWhiteSpace(postfixCurrencyCode) && string.IsNullOrWhiteSpace(postfixUnit))
            {
                return value;
            }

            double val = double.NaN;
            if (value is Price)
                val = (double)(Price)value;
            else if (value is double)
                val = (double)value;
            else if (StandardRecordFields.IsFieldInverseUoMLogic(fieldWithUoM.recordField) && value is int)                                                // assuming value be integer - e.g. FS.lastSize
                val = (int)value;

            if (Value.IsDefined(val))
            {
                
                if (fieldWithUoM.recordField.IsForexConvertible() && !string.IsNullOrWhiteSpace(postfixCurrencyCode))  
                {
                    if (string.IsNullOrWhiteSpace(mySecurityCurrencyCode))
                        return null;

                    val = ConvertForex(mySecurityCurrencyCode, postfixCurrencyCode, val);
                }

                //Avalanche-UOM manager can handle unit conversions on its own between FS-defined units
                string unitIn = fieldWithUoM.recordField.UnitCode;
                bool isRelative = fieldWithUoM.recordField.IsRelativeUnit;
                if (string.IsNullOrWhiteSpace(unitIn))                                                                      
                {
                    unitIn = mySecurityUnit;
                }

                if (fieldWithUoM.recordField.IsUnitConvertible() && !string.IsNullOrWhiteSpace(postfixUnit))
                {
                    if (string.IsNullOrWhiteSpace(unitIn))
                        return null;
                    // For inverse fields, such as sizes, the conversion runs from the target unit
                    // to the source unit.
                    if (StandardRecordFields.IsFieldInverseUoMLogic(fieldWithUoM.recordField))
                        val = myUnitManager.ConvertUnit(postfixUnit, unitIn, isRelative, val, myRoot);
                    else
                        
                        val = myUnitManager.ConvertUnit(unitIn, postfixUnit, isRelative, val, myRoot);
                }
                
                if (double.IsNaN(val))
                {
                    return null;
                }

                // The result takes the field's declared type, so a Price field stays a Price after
                // conversion.
                return (fieldWithUoM.recordField.FieldType == typeof(Price)) ? new Price(val) : (object)val;
            }
            return (value is Price || value is double) && !Value.IsUndefined(val) ? null : value;
        }

        /// <summary>
        /// Every rate is quoted against USD. The manager receives both plain codes with their
        /// rates, and USD counts as 1. When a rate record is missing or undefined, NaN is passed.
        /// </summary>
        private double ConvertForex(string currencyFrom, string currencyTo, double amount)
        {        
            // Refuses to convert while any child, the forex records included, is still
            // downloading. The NaN this returns makes ReadField give null.
            if (this.StatusCode == StatusCode.Downloading)
            {
                return double.NaN;
            }

            double exchangeValueFrom = double.NaN;

            if (string.IsNullOrEmpty(currencyTo) || Double.IsNaN(amount))
            {
                return amount;
            }

            ECurrencyConversionMode modeFrom = IDFX.GetCurrencyMode(currencyFrom);
            ECurrencyConversionMode modeTo   = IDFX.GetCurrencyMode(currencyTo);

            // When only the target is IDFX, the source takes the same mode, so the lookup key
            // gains the "E:" or "M:" prefix. For example, "EUR" with target "E:JPY" becomes
            // "E:EUR".
            if (modeFrom == ECurrencyConversionMode.ECMSpot && modeTo != ECurrencyConversionMode.ECMSpot) // known decision between IDFX mode
            {
                modeFrom = modeTo;
                currencyFrom = (modeFrom == ECurrencyConversionMode.ECMExpDay? "E:" : "M:") + currencyFrom;
            }


            if (IDFX.GetPlainCurrencyCode(currencyFrom) == "USD" || string.IsNullOrEmpty(currencyFrom))
            {
                exchangeValueFrom = 1;
                currencyFrom = "USD";
            }
            else
            {
                if (myForexRecords.TryGetValue(currencyFrom, out var recordFrom))
                {
                    var exchangeValueFromNullable = recordFrom.ReadField(StandardRecordFields.LAST);
                    if (exchangeValueFromNullable != null && Value.IsDefined((Price)exchangeValueFromNullable))
                    {
                        exchangeValueFrom = (double)(Price)exchangeValueFromNullable;
                    }
                }
            }

            double exchangeValueTo = double.NaN;

            if (IDFX.GetPlainCurrencyCode(currencyTo) == "USD")
            {
                exchangeValueTo = 1;
            }
            else
            {
                if (myForexRecords.TryGetValue(currencyTo, out var recordTo))
                {
                    var exchangeValueToNullable = recordTo.ReadField(StandardRecordFields.LAST);
                    if (exchangeValueToNullable != null && Value.IsDefined((Price)exchangeValueToNullable))
                    {
                        exchangeValueTo = (double)(Price)exchangeValueToNullable;
                    }
                }
            }

            return myForexManager.ConvertForex(IDFX.GetPlainCurrencyCode(currencyFrom), exchangeValueFrom,
                IDFX.GetPlainCurrencyCode(currencyTo), exchangeValueTo,
                amount);
        }

        /// <summary>
        /// <see cref="DalleZo.Avalanche.RecordSuite.Record" /> interface method.
        /// For compliance with <see cref="DalleZo.Avalanche.RecordSuite.Record" /> interface, this method returns values directly,
        /// not wrapped in the <see cref="Value" />/<see cref="ErgonomicValue" /> wrappers.
        /// Until the <see cref="Record">Record's</see> <see cref="StatusCode" /> == <see cref="DalleZo.Avalanche.StatusCode.Ok">StatusCode.Ok</see>, the result is unstable and original fieldset (erst returned on corresponding OnStatusChange event) should be considered.
        /// </summary>
        /// <returns>An array of supported <see cref="RecordField" />s.</returns>
        public RecordField[] GetFields()
        {
            return mySecurityRecord.GetFields();
        }

        /// <summary>
        /// <see cref="DalleZo.Avalanche.RecordSuite.Record" /> and <see cref="DalleZo.Avalanche.RecordSuite.SymbolUpdater" /> interface method.
        /// Informs if all facet values(on all fields for current snapshot) are ready to be obtained. On initial true, any user clond arrive since then with FieldsChanged event.
        /// </summary>
        public bool Initialized
        {
            get
            {
                if (!mySecurityRecord.Initialized)
                    return false;
                foreach (var rec in myForexRecords)
                {
                    if(!rec.Value.Initialized)
                        return false;
                }
                return true;
            }
        }
        /// <summary>
        /// <see cref="DalleZo.Avalanche.RecordSuite.Record" /> and <see cref="DalleZo.Avalanche.RecordSuite.SymbolUpdater" /> interface method.
        /// Gets or sets whether the current <see cref="RecordUoM">RecordUoM's</see> value for
        /// <see cref="StandardRecordFields.AGG_LOW" />, <see cref="StandardRecordFields.AGG_HIGH" />,
        /// <see cref="StandardRecordFields.LOW_52WEEK" />, <see cref="StandardRecordFields.HIGH_52WEEK" />
        /// and <see cref="StandardRecordFields.LIMIT_DOWN" />, <see cref="StandardRecordFields.LIMIT_UP" />,
        /// <see cref="StandardRecordFields.THEORPRICE" />
        /// is a snapshot value.
        /// </summary>
        /// <value><c>true</c> if the fields are snapshot; otherwise, <c>false</c>.</value>
        public bool IsSnapshot
        {
            get
            {
                return myIsSnapshot.GetValueOrDefault();
            }

            set
            {
                myIsSnapshot = value;
                mySecurityRecord.IsSnapshot = value;
                foreach (var rec in myForexRecords)
                {
                    rec.Value.IsSnapshot = value;
                }
            }
        }

        /// <summary>
        /// <see cref="DalleZo.Avalanche.RecordSuite.Record" /> and <see cref="DalleZo.Avalanche.RecordSuite.SymbolUpdater" /> interface method.
        /// Forces recalculation of the forex fields.
        /// </summary>
        public void Refresh()
        {
            mySecurityRecord.Refresh();
            foreach (var rec in myForexRecords)
            {
                rec.Value.Refresh();
            }
        }


        #region RefCounted Members
        /// <summary>
        /// <see cref="DalleZo.Utility.RefCounted" /> interface method.
        /// </summary>
        public void IncrementRefCount()
        {
            this.myRefCount++;
        }

        /// <summary>
        /// <see cref="DalleZo.Utility.RefCounted" /> interface method.
        /// </summary>
        public void DecrementRefCount()
        {
            // The last release disposes the wrapper before Disposed is raised. Handlers therefore
            // see a wrapper that has already released its child records.
            if (--this.myRefCount == 0)
            {
                Dispose();
                if (this.Disposed != null)
                {
                    this.Disposed(this);
                }
            }
        }

        /// <summary>
        /// <see cref="DalleZo.Utility.RefCounted" /> interface method.
        /// </summary>
        /// <value>The ref count.</value>
        public int RefCount
        {
            get
            {
                return myRefCount;
            }
        }

        /// <summary>
        /// <see cref="DalleZo.Utility.RefCounted" /> interface method.
        /// </summary>
        /// <returns>System.Int32.</returns>
        public int GetRefCount()
        {
            return myRefCount;
        }

        /// <summary>
        /// Perfoms the dispose of the instance.
        /// Called when all objects using this instance has released it.
        /// Implemented as protected to enforce the use of this instance only via <see cref="Record" /> and <see cref="StatusSource" /> interfaces.
        /// </summary>
        protected void Dispose()
        {
            this.Remove(mySecurityRecord);
            mySecurityRecord.FieldsChangedEvent -= mySecurityRecord_FieldsChangedEvent;
            mySecurityRecord.StatusChangedEvent -= mySecurityRecord_StatusChangedEvent;
            mySecurityRecord.DecrementRefCount();

            foreach (var rec in myForexRecords)
            {
                this.Remove(rec.Value);
                rec.Value.FieldsChangedEvent -= OnForexFieldsChangedEvent;
                rec.Value.DecrementRefCount();
            }
            
        }
        #endregion
    
        void mySecurityRecord_FieldsChangedEvent(Record record, RecordField[] changedFields)
        {
            if (FieldsChangedEvent != null)
            {
                FieldsChangedEvent(this, changedFields);
            }
        }


        /// <summary>
        /// Only a change to LAST counts. Events are throttled to one per TimeIntervalForForexUpdate
        /// ms; with 500 ms, ticks at 0, 200 and 600 ms raise events at 0 and 600 only. A tick that
        /// gets dropped is not replayed later.
        /// </summary>
        public void OnForexFieldsChangedEvent(Record record, RecordField[] changedFields)
        {

            if (FieldsChangedEvent != null)
            {
                bool reactToFXChanges = changedFields.Any(item => item == StandardRecordFields.LAST); //NOTE Reactig only to LAST field

                if (reactToFXChanges)
                {
                    if ((DateTime.Now - LastForexUpdate).TotalMilliseconds > TimeIntervalForForexUpdate)
                    {
                        LastForexUpdate = DateTime.Now;

                        FieldsChangedEvent(this, uomConvertibleFields);
                    }
                }
            }
        }

        public string myID { get; private set; }

    }
}
