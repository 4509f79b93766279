/*
 * Splits a kit symbol name into its symbol and an optional bracketed unit-of-measure suffix, and
 * builds that name back. The suffix layout is
 * X[cast:postfix%codes#unique|cast:postfix%codes#unique], currency part first and unit part
 * second. KitSymbolNameParser is filled either by its public constructor or by Parse, which uses
 * ParseItem, and CreateKitSymbolUoMName writes the same layout. UnitScaleRates instances are
 * shared per symbol list through the UnitScaleRatesCache singleton and are reference counted. Each
 * one loads the records of its symbols, reports Ok once none is still downloading, and turns each
 * record's intrinsic unit into scale rates through the kit's unit manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.ProxyKitSupport;

namespace DalleZo.Avalanche
{
    public class KitSymbolNameParser
    {
        /// <summary>
        /// Copies the symbol, cast and postfix values from symbolUoM and keeps the given list
        /// objects as they are. A unique output is set only when it is unambiguous. A single
        /// desired code gives that code. A null or empty list falls back to the postfix, so
        /// currCodes null with postfix EUR gives uniqueOutCurrency EUR.
        /// </summary>
        public KitSymbolNameParser(ItemWithUnitOfMeasure symbolUoM, List<string> currCodes, List<string> unitCodes)
        {
            this.Symbol = symbolUoM.item;

            // Sort out the currency conversion.
            this.currencyCodes = currCodes;

            this.castCurrencyCode = symbolUoM.castCurrency;
            this.postfixCurrencyCode = symbolUoM.postfixCurrency;

            this.uniqueOutCurrency = null;
            if (currCodes != null && currCodes.Count > 0)
            {
                if (currCodes.Count() == 1)
                {
                    // If there are 2 desired currencies, uniqueOut make no sense.
                    uniqueOutCurrency = currCodes[0];
                }
            }
            else if (symbolUoM.hasPostfixCurrency)
            {
                // If the currencyCodes is empty while postfix is given, the postfix will assume to replace that empty list.
                // This also implicates self-conversion, guess this is what we want here.
                uniqueOutCurrency = symbolUoM.postfixCurrency;
            }

            // Sort out the unit scaling.
            this.units = unitCodes;
            this.castUnit = symbolUoM.castUnit;
            this.postfixUnit = symbolUoM.postfixUnit;

            this.uniqueOutUnit = null;
            // Units follow the same rule as currencies. With no units but a postfix unit, the
            // constructor ends here, because the single-unit check below cannot apply to an empty
            // list.
            if (unitCodes == null || unitCodes.Count() == 0)
            {
                // If no units are given, postfix replaces the result.
                if (symbolUoM.hasPostfixUnit)
                {
                    uniqueOutUnit = symbolUoM.postfixUnit;
                    return;
                }
            }

            if (unitCodes != null && unitCodes.Count() == 1)
            {
                // If there are 2 desired units, uniqueOut make no sense.
                uniqueOutUnit = unitCodes[0];
            }
        }

        private KitSymbolNameParser() { } // Used only inside of the Parse function.

        /// <summary>
        /// Names without a usable bracket pair, names starting with AGG@, and names with no '|'
        /// inside the brackets all come back with the whole trimmed text as Symbol and nothing else
        /// set. Example: 'X[USD:EUR%GBP,JPY#GBP|kg:%t]' gives Symbol X, cast USD, postfix EUR,
        /// codes USD, EUR, GBP, JPY, unique GBP, cast unit kg, no postfix unit, and units kg, t.
        /// </summary>
        public static KitSymbolNameParser Parse(string KitSymbolUomName)
        {
            // Normalize the quotes. e.g. `'ABC'` -> `ABC`
            KitSymbolUomName = KitSymbolUomName.Trim('\'');

            KitSymbolNameParser retVal = new KitSymbolNameParser();

            int brakeOpenPos = KitSymbolUomName.IndexOf("[");
            int brakeClosePos = KitSymbolUomName.IndexOf("]");

            // A '[' at position 0 does not count, so a non-empty symbol must come before the
            // bracket. Only the first '[' and the first ']' are looked at.
            if ((brakeOpenPos > 0) &&
                (brakeClosePos > 0) &&
                !KitSymbolUomName.StartsWith("AGG@"))
            {
                retVal.Symbol = KitSymbolUomName.Substring(0, brakeOpenPos);

                // Only the text strictly between the brackets is kept; anything after ']' is
                // dropped.
                string All = KitSymbolUomName.Substring(brakeOpenPos + 1, brakeClosePos - brakeOpenPos - 1);
                int ForexUnitSepPos = All.IndexOf(chForexUnitSep);
                string PriceUomNames = All;
                string UnitOpPostfixCast = "";
                // The split is at the first '|'. The unit part may be empty, so X[USD|] still
                // parses, with no units.
                if (ForexUnitSepPos > -1)
                {
                    PriceUomNames = All.Substring(0, ForexUnitSepPos);
                    UnitOpPostfixCast = All.Substring(ForexUnitSepPos + 1);
                }
                else
                {
                    // There are is no '|' then there is no Unit Op, Postfix, or cast, reject this.
                    retVal.Symbol = KitSymbolUomName;
                    return retVal;

                }

                string castCurrCode;
                string postCurrCode;
                List<string> desCurrCodes;
                string uniqueOut;
                if (ParseItem(PriceUomNames, out castCurrCode, out postCurrCode, out desCurrCodes, out uniqueOut))
                {
                    retVal.castCurrencyCode = castCurrCode;
                    retVal.postfixCurrencyCode = postCurrCode;
                    retVal.currencyCodes = desCurrCodes;
                    retVal.uniqueOutCurrency = uniqueOut;
                    // The unit UniqueOut defaults to the currency UniqueOut.
                    retVal.uniqueOutUnit = uniqueOut;
                }

                string castUnitCode;
                string postUnitCode;
                List<string> desUnitCodes;
                string uniqueOutUnit;
                // The unit part uses the same grammar as the currency part, e.g. kg:%t gives cast
                // kg, no postfix, and units kg, t.
                if (ParseItem(UnitOpPostfixCast, out castUnitCode, out postUnitCode, out desUnitCodes, out uniqueOutUnit))
                {
                    retVal.castUnit = castUnitCode;
                    retVal.postfixUnit = postUnitCode;
                    retVal.units = desUnitCodes;
                    retVal.uniqueOutUnit = uniqueOutUnit;
                }
            }
            else
            {
                // Unit not necessarry, just use what we have.
                retVal.Symbol = KitSymbolUomName;
            }

            return retVal;
        }

        /// <summary>
        /// These separators are shared by ParseItem and CreateKitSymbolUoMName, which keeps reading
        /// and writing in step.
        /// </summary>
        static char chCastSep = ':';
        static char chPostfixSep = '%';
        static char chItemSep = ',';
        static char chForexUnitSep = '|';
        static char chUniqueOutSep = '#';

        /// <summary>
        /// Reads one part in a fixed order: the cast is the text before the first ':', the postfix
        /// is the text before the first '%' of the rest, the unique output is the text after the
        /// first '#', and what remains is split on ','. Blank cast, postfix or unique values become
        /// null. Cast and postfix are also put first in items, and items are then deduplicated,
        /// first occurrence kept and blanks dropped. Example: 'USD:EUR%GBP,EUR#GBP' gives cast USD,
        /// postfix EUR, unique GBP, items USD, EUR, GBP.
        /// </summary>
        private static bool ParseItem(string body, out string cast, out string postfix, out List<string> items, out string unique)
        {
            items = new List<string>();

            string castD = null;
            unique = null;
            cast = postfix = castD;

            int CastSepLoc = body.IndexOf(chCastSep);
            if (CastSepLoc > -1)
            {
                cast = body.Substring(0, CastSepLoc);

                if (string.IsNullOrWhiteSpace(cast))
                    cast = null;
                else items.Add(cast);

                body = body.Substring(CastSepLoc + 1);
            }

            int PostfixSepLoc = body.IndexOf(chPostfixSep);
            if (PostfixSepLoc > -1)
            {
                postfix = body.Substring(0, PostfixSepLoc);

                if (string.IsNullOrWhiteSpace(postfix))
                    postfix = null;
                else items.Add(postfix);

                body = body.Substring(PostfixSepLoc + 1);
            }

            int UniqueOutSepLoc = body.IndexOf(chUniqueOutSep);
            if (UniqueOutSepLoc > -1)
            {
                unique = body.Substring(UniqueOutSepLoc + 1);
                if (string.IsNullOrWhiteSpace(unique))
                {
                    unique = null;
                }

                body = body.Substring(0, UniqueOutSepLoc);
            }

            items.AddRange(body.Split(chItemSep).ToList<string>());

            // Duplicates are compared ordinally and case-sensitively, so USD and usd both stay,
            // and the original order is kept.
            List<string> newItems = new List<string>();
            foreach (string item in items)
            {
                if (!newItems.Contains(item) && !string.IsNullOrWhiteSpace(item))
                {
                    newItems.Add(item);
                }
            }

            items = newItems;

            return true;
        }

        /// <summary>
        /// Desired lists are rebuilt with cast and postfix first and blanks and duplicates removed,
        /// matching what ParseItem yields. The bracket is added only if either list has entries.
        /// Example: Symbol X, cast USD, postfix EUR, codes GBP, unique GBP and no units gives
        /// X[USD:EUR%EUR,GBP,USD#GBP|:%].
        /// </summary>
        public string CreateKitSymbolUoMName()
        {
            List<string> units = new List<string>();
            if (hasCastUnit)
                units.Add(castUnit);
            if (hasPostfixUnit)
                units.Add(postfixUnit);
            if (hasUnits)
                foreach (string unit in this.units)
                {
                    if (!string.IsNullOrWhiteSpace(unit) && !units.Contains(unit))
                        units.Add(unit);
                }

            List<string> curIndice = new List<string>();
            if (hasCastCurrencyCode)
                curIndice.Add(castCurrencyCode);
            if (hasPostfixCurrencyCode)
                curIndice.Add(postfixCurrencyCode);
            if (hasCurrencyCodes)
                foreach (string fx in this.currencyCodes)
                {
                    if (!string.IsNullOrWhiteSpace(fx) && !curIndice.Contains(fx))
                        curIndice.Add(fx);
                }

            string KitSymbolName = this.Symbol;
            if ((curIndice != null && curIndice.Count > 0) || (units != null && units.Count > 0))
            {
                // Only the currency list is sorted, so the currency order in the output does not
                // depend on currencyCodes; units keep their stored order.
                curIndice.Sort();
                // ':' and '%' are written even when cast or postfix is empty, and ParseItem reads
                // those empty values back as null.
                KitSymbolName += "["
                    + (hasCastCurrencyCode ? castCurrencyCode : "")
                    + chCastSep
                    + (hasPostfixCurrencyCode ? postfixCurrencyCode : "")
                    + chPostfixSep
                    + (curIndice != null ? string.Join(chItemSep.ToString(), curIndice) : "")
                    + (hasUniqueOutCurrency ? chUniqueOutSep + uniqueOutCurrency : "")
                    + chForexUnitSep
                    + (hasCastUnit ? castUnit : "")
                    + chCastSep
                    + (hasPostfixUnit ? postfixUnit : "")
                    + chPostfixSep
                    + (units != null ? string.Join(chItemSep.ToString(), units) : "")
                    + (hasUniqueOutUnit ? chUniqueOutSep + uniqueOutUnit : "")
                    + "]";
            }

            return KitSymbolName;
        }

        public string Symbol { get; private set; }

        public List<string> currencyCodes { get; private set; }
        public string castCurrencyCode { get; private set; }
        public string postfixCurrencyCode { get; private set; }
        public string uniqueOutCurrency { get; private set; }

        public bool hasCastCurrencyCode { get { return !string.IsNullOrWhiteSpace(this.castCurrencyCode); } }
        public bool hasPostfixCurrencyCode { get { return !string.IsNullOrWhiteSpace(this.postfixCurrencyCode); } }
        public bool hasCurrencyCodes { get { return (this.currencyCodes != null && this.currencyCodes.Count > 0); } }
        /// <summary>
        /// This is true when any desired currency starts with E: or M:. The check is
        /// case-sensitive, unlike IDFX.IsIDFXCurrency.
        /// </summary>
        public bool hasIDFXMode
        {
            get
            {
                if (this.currencyCodes != null)
                    return this.currencyCodes.Any(x => x.StartsWith("E:") || x.StartsWith("M:"));
                return false;
            }
        }
        public bool hasUniqueOutCurrency { get { return !string.IsNullOrWhiteSpace(this.uniqueOutCurrency); } }

        public bool hasUniqueOutUnit { get { return !string.IsNullOrWhiteSpace(this.uniqueOutUnit); } }

        public string castUnit { get; private set; }
        public bool hasCastUnit { get { return !string.IsNullOrWhiteSpace(this.castUnit); } }

        public string postfixUnit { get; private set; }
        public bool hasPostfixUnit { get { return !string.IsNullOrWhiteSpace(this.postfixUnit); } }

        public List<string> units { get; private set; }
        public bool hasUnits { get { return (this.units != null && this.units.Count > 0); } }

        public string uniqueOutUnit { get; private set; }

        /// <summary>
        /// Only the desired lists count here; a cast or postfix value with a null list gives false.
        /// </summary>
        public bool hasUnitsOfMeasure { get { return (hasCurrencyCodes || hasUnits); } }
    }

    /// <summary>
    /// The single instance is created in the static field below, and the constructor has no access
    /// modifier, so it is private.
    /// </summary>
    public class UnitScaleRatesCache : RefCountedCache<UnitScaleRates>
    {
        UnitScaleRatesCache() : base(true)
        { }

        public static UnitScaleRatesCache Instance { get { return instance; } }
        static UnitScaleRatesCache instance = new UnitScaleRatesCache();
    }

    public class UnitScaleRates : RefCountedStatusSource
    {
        // Access interface 
        IUnitManager myUnitManager;

        /// <summary>
        /// The key is the symbols joined with no separator, so order matters: A, B gives AB, and B,
        /// A gives BA. A hit raises the cached instance's reference count; a miss builds a new
        /// instance and stores it under the key.
        /// </summary>
        static public UnitScaleRates GetUnitScaleRate(Kit kit, List<string> symbols)
        {
            String tmpStr = string.Join("", symbols);
            if (UnitScaleRatesCache.Instance.ContainsKey(tmpStr))
            {
                UnitScaleRates unitScaleRate = UnitScaleRatesCache.Instance[tmpStr];
                unitScaleRate.IncrementRefCount();
                return unitScaleRate;
            }
            else
            {
                UnitScaleRates unitScaleRate = new UnitScaleRates(kit, symbols);
                UnitScaleRatesCache.Instance.Add(tmpStr, unitScaleRate);
                return unitScaleRate;
            }
        }

        /// <summary>
        /// SSymbolValues is a struct, so values read from myDictSymbols are copies, and every
        /// change must be written back into the dictionary.
        /// </summary>
        public struct SSymbolValues
        {
            public Record myRecord;
            public String myIntrinsicUnit;
        }

        Dictionary<String, SSymbolValues> myDictSymbols = new Dictionary<string, SSymbolValues>();


        /// <summary>
        /// The status starts as Downloading. A record that is already loaded gets its unit at once.
        /// A record still downloading keeps a null unit until record_StatusChangedEvent fills it
        /// in.
        /// </summary>
        private UnitScaleRates(Kit kit, List<string> symbols) : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            // The kit must implement both ForexAndUnitConversionFacet and RecordFacet; otherwise
            // the 'as' casts yield null and these calls throw.
            myUnitManager = (kit as ForexAndUnitConversionFacet).GetUnitConversion();

            foreach (string s in symbols)
            {
                // Do not return unit scale rate for the same symbol twice.
                if (!myDictSymbols.ContainsKey(s))
                {
                    // Get the underlying record of the symbol
                    SSymbolValues sVal = default(SSymbolValues);
                    sVal.myRecord = (kit as RecordFacet).GetRecordFor(new SymbolName(s), true);

                    // Try to get the unit info
                    object o = sVal.myRecord.ReadField(StandardRecordFields.UNIT);

                    // The entry is added before subscribing, so the status handler can already
                    // find it.
                    myDictSymbols.Add(s, sVal);

                    if (sVal.myRecord.StatusCode == StatusCode.Downloading)
                    {
                        sVal.myRecord.StatusChangedEvent += record_StatusChangedEvent;
                    }
                    else
                    {
                        sVal.myIntrinsicUnit = o as String;
                        myDictSymbols[s] = sVal;
                    }
                }
            }

            // A symbol without an intrinsic unit still counts; Ok waits only for downloads still
            // running.
            if (myDictSymbols.Count > 0 && !myDictSymbols.Values.Any(item => item.myRecord != null && item.myRecord.StatusCode == StatusCode.Downloading))
            {
                // This is reached only when at least one symbol was given; an empty list leaves
                // the status at Downloading.
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
            }
        }

        /// <summary>
        /// On Ok, the entry is found by the record's symbol text, with the symbol's Original form
        /// tried when that key is absent. Any status other than Downloading, failures included,
        /// ends the subscription. Once no record is downloading the object goes Ok, even if some
        /// units stayed null.
        /// </summary>
        private void record_StatusChangedEvent(StatusSource source)
        {
            Record rec = source as Record;
            if (rec != null && source.StatusCode == StatusCode.Ok)
            {
                SymbolName symbol = (SymbolName)rec.ReadField(StandardRecordFields.SYMBOL);
                string xSymbolStr = symbol.ToString();

                // fix for 44008.
                string xSymbolStrOrig = symbol.Original;

                SSymbolValues sVal;
                if (myDictSymbols.TryGetValue(xSymbolStr, out sVal))
                {
                    sVal.myIntrinsicUnit = rec.ReadField(StandardRecordFields.UNIT) as String;
                    myDictSymbols[xSymbolStr] = sVal;
                }
                // fix for 44008.
                else if (!String.IsNullOrEmpty(xSymbolStrOrig) && myDictSymbols.TryGetValue(xSymbolStrOrig, out sVal))
                {
                    sVal.myIntrinsicUnit = rec.ReadField(StandardRecordFields.UNIT) as String;
                    myDictSymbols[xSymbolStrOrig] = sVal;
                }
            }

            if (rec != null && rec.StatusCode != StatusCode.Downloading)
            {
                rec.StatusChangedEvent -= record_StatusChangedEvent;
            }

            if (!myDictSymbols.Values.Any(item => item.myRecord != null && item.myRecord.StatusCode == StatusCode.Downloading))
            {
                SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
            }
        }

        /// <summary>
        /// Releases one reference on each record fetched in the constructor.
        /// </summary>
        protected override void dispose()
        {
            foreach (SSymbolValues sVal in myDictSymbols.Values)
            {
                sVal.myRecord.DecrementRefCount();
            }
        }

        /// <summary>
        /// The rate is taken from the symbol's intrinsic unit to the requested unit, with root
        /// passed through. A symbol outside this set gives null; a record still downloading passes
        /// a null intrinsic unit.
        /// </summary>
        public IUnitRate GetScaleRate(string symbol, string unit, string root = null)
        {
            IUnitRate retVal = null;
            SSymbolValues sVal;
            if (myDictSymbols.TryGetValue(symbol, out sVal))
            {
                retVal = myUnitManager.GetScaleRate(sVal.myIntrinsicUnit, unit, false, root);
            }
            return retVal;
        }

        /// <summary>
        /// Returns null for an unknown symbol, a record still downloading, or a UNIT field value
        /// that is not a string.
        /// </summary>
        public String GetSymbolUnit(string symbol)
        {
            String retVal = null;
            SSymbolValues sVal;
            if (myDictSymbols.TryGetValue(symbol, out sVal))
            {
                retVal = sVal.myIntrinsicUnit;
            }
            return retVal;
        }
    }

    public class IDFX
    {
        /// <summary>
        /// The code is uppercased first, so e:usd counts; S: codes and plain codes do not.
        /// </summary>
        public static bool IsIDFXCurrency(string curr)
        {
            curr = curr.ToUpperInvariant();
            return curr.StartsWith("E:") || curr.StartsWith("M:");
        }

        /// <summary>
        /// Strips one S:, E: or M: prefix and returns the rest uppercased: e:usd gives USD, GBP
        /// stays GBP, null stays null.
        /// </summary>
        public static string GetPlainCurrencyCode(string curr)
        {
            if (curr == null)
                return null;
            curr = curr.ToUpperInvariant();
            if (curr.StartsWith("S:") || curr.StartsWith("E:") || curr.StartsWith("M:"))
            {
                curr = curr.Substring(2);
            }
            return curr;
        }

        /// <summary>
        /// Matching is case-sensitive here: E:USD gives ECMExpDay, M:USD gives ECMExpMonth, and
        /// S:USD, USD or e:usd give ECMSpot.
        /// </summary>
        public static ECurrencyConversionMode GetCurrencyMode(string compcurr)
        {
            if (compcurr.StartsWith("E:"))
            {
                return ECurrencyConversionMode.ECMExpDay;
            }
            else if (compcurr.StartsWith("M:"))
            {
                return ECurrencyConversionMode.ECMExpMonth;
            }

            return ECurrencyConversionMode.ECMSpot;
        }
    }


    /// <summary>
    /// Dummy class that can be used instead of history source when we need to deliver an empty history.
    /// </summary>
    public class DummySource : StatusSource
    {
        /// <summary>
        /// Setting the status through the property also builds a matching description.
        /// </summary>
        public DummySource()
        {
            this.StatusCode = StatusCode.Downloading;
        }
        private volatile StatusCode myStatusCode = StatusCode.Downloading;
        private StatusDescription myStatusDescription = new SimpleStatusDescription("Downloading");

        #region StatusSource Members

        public StatusCode StatusCode
        {
            get
            {
                return myStatusCode;
            }
            set
            {
                myStatusCode = value;
                myStatusDescription = new SimpleStatusDescription(myStatusCode);
            }
        }

        public StatusDescription StatusDescription
        {
            get { return myStatusDescription; }
        }

        public event StatusChanged StatusChangedEvent;

        #endregion
    }
}
