/*
 * Serves ELJKit's symbol lookups (records, format definitions, time-zone offsets, historic and
 * bid/ask records, time series and time-and-sales series) and reads login, session and init
 * settings. Several lookups first hand IDAPI candidates to an IDAPI proxy until isIDAPIResolved is
 * set. Unless isResolved is set, a lookup asks Resolver whether the symbol needs resolving and
 * returns a resolver proxy if so; otherwise TweakSymbolName rewrites the year part of the name.
 * Records, historic records, time series and time-and-sales series are shared through string-keyed
 * dictionaries. A cache hit adds a reference, and each new object gets a Disposed handler that
 * rebuilds or reads its key and removes the entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;
using com.dallezo.jmafkit.marketcenter;
using CommonUtility;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.MarketDepth;
using RenviRio;
using DORLABEX.IDAPI.Interfaces;
using com.dallezo.jmafkit.marketcenter.liberator;

namespace EvbeRix
{
    using Avalanche = DalleZo.Avalanche;
    public partial class ELJKit : Kit, RecordFacet, SymbolInfoFacet, TimeSeriesFacet, IConnectionStatus, IOptionChainFacet, TimeAndSalesFacet, IFuturesChainFacet,
                          ForexAndUnitConversionFacet, MarketDepthFacet, AdditionalTimeAndSalesProvider, ISymbolsListFacet, InterestRatesFacet
    {
        public string Username
        {
            get
            {
                // Username and Password come from stored fields rather than a parameter map, so
                // they do not depend on myLoginParameters.
                return myUsername;
            }
        }

        public string Password
        {
            get
            {
                return myPassword;
            }
        }

        /// <summary>
        /// The server settings read the login parameter map and return null both when the map is
        /// absent and when the key is missing, so callers cannot tell the two cases apart.
        /// </summary>
        public string WebServer
        {
            get
            {
                if(myLoginParameters == null)
                {
                    return null;
                }

                return myLoginParameters.SafeGetString("webserver", null);
            }
        }

        public string BackupWebServer
        {
            get
            {
                if(myLoginParameters == null)
                {
                    return null;
                }

                return myLoginParameters.SafeGetString("backupwebserver", null);
            }
        }

        /// <summary>
        /// The auth values come from the session parameter map, not the login map, and return null
        /// for an absent map or key.
        /// </summary>
        public string AuthUsername
        {
            get
            {
                if(mySessionParameters == null)
                {
                    return null;
                }

                return mySessionParameters.SafeGetString("auth.username", null);
            }
        }

        public string AuthKey
        {
            get
            {
                if(mySessionParameters == null)
                {
                    return null;
                }

                return mySessionParameters.SafeGetString("auth.key", null);
            }
            set
            {
                // The new key goes into the session map only if that map exists, but always into
                // McSession.SessionProperties. With no session map the getter keeps returning null
                // after a set, because it reads only mySessionParameters.
                if(mySessionParameters != null)
                {
                    mySessionParameters["auth.key"] = value;
                }

                McSession.SessionProperties["auth.key"] = value;
            }
        }

        public string CobrandId
        {
            get
            {
                if(myLoginParameters == null)
                {
                    return null;
                }

                return myLoginParameters.SafeGetString("cbid", null);
            }
        }

        public string EncKey
        {
            get
            {
                // Returns null when InitParams is absent but an empty string when only the entry
                // is missing, so callers can tell the two cases apart.
                if(InitParams == null)
                {
                    return null;
                }

                return InitParams.SafeGetString("EKNECY", "");
            }
        }

        public bool FSMLEncryption
        {
            get
            {
                // Defaults to true in both cases: with no InitParams and with no
                // fsml_rsp_encryption entry.
                if(InitParams == null)
                {
                    return true;
                }

                return InitParams.SafeGetBool("fsml_rsp_encryption", true);
            }
        }

        public string SAMLEnvironment
        {
            get
            {
                if(myLoginParameters == null)
                {
                    return null;
                }

                return myLoginParameters.SafeGetString("environment", null);
            }
        }

        /// <summary>
        /// Rewrites the year part of an expiring symbol name, and returns the input object
        /// unchanged in any case not matched below. Names starting with O: in any letter case pass
        /// through, as do names the Resolver says cannot expire and names where the segmenter found
        /// no month, year or year position.
        /// </summary>
        private SymbolName TweakSymbolName(SymbolName s)
        {
            string decodedString = s.Decoded;

            if(decodedString.Length > 0 && decodedString.ToUpperInvariant().StartsWith("O:"))
            {
                return s;
            }

            ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(decodedString, false);
            
            if(!Resolver.CanExpire(segmenter))
            {
                return s;
            }

            if(segmenter.ExpMonth == -1 || segmenter.ExpYear == -1 || segmenter.YearPos == -1)
            {
                return s;
            }

            // An expired contract has its year text replaced by the full ExpYear, and Original
            // keeps the untouched name. For example, with YearPos 2, YearChar "3" and ExpYear
            // 2013, "AB3 X" becomes "AB2013 X". This test comes before the one-character check, so
            // short expired years are still widened.
            if(segmenter.IsExpired)
            {
                return new SymbolName(decodedString.Substring(0, segmenter.YearPos) + segmenter.ExpYear.ToString() + decodedString.Substring(segmenter.YearPos + segmenter.YearChar.Length)){ Original = decodedString };
            }

            if(segmenter.YearChar.Length < 2) // its one digit
            {
                return s;
            }

            // A two-character year is kept for ExpYear 2018 and later; before 2018 it falls
            // through and is cut to one character.
            if(segmenter.YearChar.Length == 2 && segmenter.ExpYear >= 2018)
            {
                return s;
            }

            // Right keeps 2 characters for ExpYear 2018 or later, else 1, and the result is
            // spliced in at YearPos. For example, YearChar "2019" with ExpYear 2019 gives "19",
            // and YearChar "17" with ExpYear 2017 gives "7". Unlike the expired branch, Original
            // is not set here.
            var yc = segmenter.YearChar.Right(segmenter.ExpYear >= 2018 ? 2 : 1);
            SymbolName newSym2 = new SymbolName(decodedString.Substring(0, segmenter.YearPos) + yc + decodedString.Substring(segmenter.YearPos + segmenter.YearChar.Length));

            return newSym2;
        }

        /// <summary>
        /// Chooses where a symbol's description comes from. IDAPI candidates get an IDAPI proxy
        /// until isIDAPIResolved is set. After that, a confirmed IDAPI symbol is answered straight
        /// from its resolver data, and any other candidate falls through to the ELJ path below.
        /// </summary>
        public ErgonomicName GetErgonomicNameFor(SymbolName s, bool isSnapshot, bool isResolved, bool isIDAPIResolved)
        {
            Avalanche.RecordSuite.Record retVal;
            if(IDAPIDataSource != null && IDAPIDataSource.IsIDAPICandidate(s.Decoded))
            {
                if (!isIDAPIResolved)
                {
                    return new ELJIRErgonomicNameProxy(this, IDAPIDataSource, s, isSnapshot);
                }
                else
                {
                    if(IDAPIDataSource.IsIDAPISymbol(s.Decoded) == true)
                    {
                        var id = IDAPIDataSource.GetResolverDataFor(s.Decoded);
                        // The description fills both name parts, and the status is the default
                        // value.
                        return new SimpleErgonomicName(id.Description, id.Description, default(StatusCode));
                    }
                }
            }
            // A resolved name builds a fresh ELJRecord from the name as given, bypassing the
            // record cache and TweakSymbolName. The unresolved path goes through GetRecordFor,
            // which caches, counts references and rewrites the name.
            if(isResolved)
            {
                retVal = new ELJRecord(this, mySession, s, isSnapshot);
            }
            else
            {
                ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(s.Decoded, false);
                if(Resolver.ShouldResolve(segmenter))
                {
                    return new ELJFRErgonomicNameProxy(Resolver, s, false);
                }

                retVal = GetRecordFor(s, isSnapshot);
            }

            // The description field is requested before returning; the as-cast yields null if the
            // record type does not implement ErgonomicName.
            retVal.ReadField(StandardRecordFields.DESCRIPTION);
            return retVal as ErgonomicName;
        }

        public ErgonomicName GetErgonomicNameFor(SymbolName s, bool isSnapshot)
        {
            return GetErgonomicNameFor(s, isSnapshot, false, false);
        }

        public ErgonomicName GetErgonomicNameFor(SymbolName s)
        {
            return GetErgonomicNameFor(s, false, false, false);
        }

        /// <summary>
        /// Makes the same three-way choice as the other unresolved lookups: resolved names are used
        /// as given, names the Resolver wants go to a proxy, and the rest are rewritten by
        /// TweakSymbolName. Each call creates a new format definition; none is cached.
        /// </summary>
        public LiveFormatDef GetFormatDefFor(SymbolName s, bool isSnapshot, bool isResolved)
        {
            if(isResolved)
            {
                return new ELJFormatDef(this, mySession, s, isSnapshot);
            }
            else
            {
                ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(s.Decoded, false);
                if(Resolver.ShouldResolve(segmenter))
                {
                    return new ELJFRFormatDefProxy(Resolver, s, isSnapshot);
                }
                else
                {
                    return new ELJFormatDef(this, mySession, TweakSymbolName(s), isSnapshot);
                }
            }
        }

        public LiveFormatDef GetFormatDefFor(SymbolName s, bool isSnapshot)
        {
            return GetFormatDefFor(s, isSnapshot, false);
        }

        public LiveFormatDef GetFormatDefFor(SymbolName s)
        {
            return GetFormatDefFor(s, false, false);
        }

        /// <summary>
        /// Follows the same branch order as GetFormatDefFor and likewise creates a new, uncached
        /// object on each call.
        /// </summary>
        public TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s, bool isSnapshot, bool isResolved)
        {
            if(isResolved)
            {
                return new ELJTimeZoneOffset(this, mySession, s, isSnapshot);
            }
            else
            {
                ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(s.Decoded, false);
                if(Resolver.ShouldResolve(segmenter))
                {
                    return new ELJFRTimeZoneOffsetProxy(Resolver, s, isSnapshot);
                }
                else
                {
                    return new ELJTimeZoneOffset(this, mySession, TweakSymbolName(s), isSnapshot);
                }
            }
        }

        public TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s, bool isSnapshot)
        {
            return GetTimeZoneOffsetFor(s, isSnapshot, false);
        }

        public TimeZoneOffset GetTimeZoneOffsetFor(SymbolName s)
        {
            return GetTimeZoneOffsetFor(s, false, false);
        }

        /// <summary>
        /// The ELJ server keeps no quotes-only list, so no symbol is reported as one; the multi-kit asks this
        /// question of the ES kit only.
        /// </summary>
        public bool IsQuotesOnlySymbol(SymbolName s)
        {
            return false;
        }

        public CurrencyCode GetCurrency(SymbolName s)
        {
            // Takes a snapshot record from the shared cache, so each call adds a reference to it.
            // The currency field is then requested, and the record is returned through its
            // CurrencyCode interface, or null if it has none.
            var retVal = GetRecordFor(s, true, false, false);
            retVal.ReadField(StandardRecordFields.CURRENCY_CODE);
            return retVal as CurrencyCode;
        }

        public RecordField[] GetFields()
        {
            // The field list is the same for every symbol and does not depend on any record.
            return ELJRecord.AllFields;
        }

        public event Action FieldsChanged;

        /// <summary>
        /// Returns a shared historic record for each combination of symbol, time, aggregation and
        /// exactTime. An unresolved name may go to a resolver proxy, which is not cached. Otherwise
        /// TweakSymbolName rewrites it before the key is built, so the cache holds rewritten names.
        /// </summary>
        public Avalanche.RecordSuite.Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Aggregation ag, bool exactTime, bool isResolved)
        {
            ELJHistoricRecord retVal = null;

            if (!isResolved)
            {
                ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(symbol.Decoded, false);
                if (Resolver.ShouldResolve(segmenter))
                {
                    return new ELJFRRecordProxy(Resolver, symbol, forWhen, ag, exactTime);
                }

                symbol = TweakSymbolName(symbol);
            }
            // Key fields are joined by colons, with forWhen formatted to the second, so requests
            // that differ only below a second share one record. myHistoricRecords also holds
            // bid/ask records, whose keys have five fields instead of four.
            string key = symbol.Decoded + ":" + forWhen.ToString("MM/dd/yyyy HH:mm:ss") + ":" + ag.ToString() + ":" + exactTime.ToString();
            if(myHistoricRecords.ContainsKey(key))
            {
                // An entry under this key is reused only if it is an ELJHistoricRecord.
                retVal = myHistoricRecords[key] as ELJHistoricRecord;
            }
            
            if (retVal != null)
            {
                // A cache hit adds a reference instead of building a new record; the Disposed
                // handler removes the entry when the record goes away.
                retVal.IncrementRefCount();
                return retVal;
            }
            retVal = new ELJHistoricRecord(this, mySession, symbol, forWhen, ag, exactTime);
            // The handler is attached before the entry is added, and it rebuilds the same key from
            // the record's own properties.
            retVal.Disposed += OnHistoricRecordDisposed;
            myHistoricRecords.Add(key, retVal);

            return retVal;
        }

        public Avalanche.RecordSuite.Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Aggregation ag, bool exactTime)
        {
            return GetHistoricRecordFor(symbol, forWhen, ag, exactTime, false);
        }

        public Avalanche.RecordSuite.Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag, DateTime forWhen, int index, bool fillForward)
        {
            return GetHistoricBidAskRecordFor(symbol, ag, forWhen, index, fillForward, false, false);
        }

        /// <summary>
        /// Works like GetHistoricRecordFor but is keyed by index and fillForward instead of
        /// exactTime. IDAPI candidates get an IDAPI proxy until isIDAPIResolved is set; after that
        /// they take the ordinary ELJ path, which has no IDAPI-only branch here.
        /// </summary>
        public Avalanche.RecordSuite.Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag, DateTime forWhen, int index, bool fillForward, bool isResolved, bool isIDAPIResolved)
        {
            if (IDAPIDataSource != null && IDAPIDataSource.IsIDAPICandidate(symbol.Decoded))
            {
                if(!isIDAPIResolved)
                {
                    return new ELJIRHistoricBidAskRecordProxy(this, IDAPIDataSource, symbol, ag, forWhen, index, fillForward);
                }
            }

            ELJHistoricBidAskRecord retVal = null;

            if (!isResolved)
            {
                ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(symbol.Decoded, false);
                if (Resolver.ShouldResolve(segmenter))
                {
                    return new ELJFRRecordProxy(Resolver, symbol, ag, forWhen, index, fillForward);
                }

                symbol = TweakSymbolName(symbol);
            }

            // The key is the decoded symbol, forWhen to the second, aggregation, index and
            // fillForward. For example, index 3 with fillForward true ends in ":3:True".
            string key = symbol.Decoded + ":" + forWhen.ToString("MM/dd/yyyy HH:mm:ss") + ":" + ag.ToString() + ":" + index.ToString() + ":" + fillForward.ToString();
            if (myHistoricRecords.ContainsKey(key))
            {
                retVal = myHistoricRecords[key] as ELJHistoricBidAskRecord;
            }
            if (retVal != null)
            {
                retVal.IncrementRefCount();
                return retVal;
            }
            // New bid/ask records get their own disposal handler, because their key is built from
            // different properties.
            retVal = new ELJHistoricBidAskRecord(this, mySession, symbol, ag, forWhen, index, fillForward);
            retVal.Disposed += OnHistoricBidAskRecordDisposed;
            myHistoricRecords.Add(key, retVal);

            return retVal;
        }

        /// <summary>
        /// Must format its key exactly as GetHistoricRecordFor does, or the entry is never removed;
        /// a key that is not present is ignored.
        /// </summary>
        private void OnHistoricRecordDisposed(RefCounted obj)
        {
            ELJHistoricRecord rec = obj as ELJHistoricRecord;
            string key = rec.SymbolName.Decoded + ":" + rec.ForWhen.ToString("MM/dd/yyyy HH:mm:ss") + ":" + rec.Aggregation.ToString() + ":" + rec.ExactTime.ToString();
            if (myHistoricRecords.ContainsKey(key))
            {
                myHistoricRecords.Remove(key);
            }
        }

        /// <summary>
        /// Rebuilds the bid/ask key from BarTime, Index and FillForward, in the same format used by
        /// GetHistoricBidAskRecordFor.
        /// </summary>
        private void OnHistoricBidAskRecordDisposed(RefCounted obj)
        {
            ELJHistoricBidAskRecord rec = obj as ELJHistoricBidAskRecord;
            string key = rec.SymbolName.Decoded + ":" + rec.BarTime.ToString("MM/dd/yyyy HH:mm:ss") + ":" + rec.Aggregation.ToString() + ":" + rec.Index.ToString() + ":" + rec.FillForward.ToString();
            if (myHistoricRecords.ContainsKey(key))
            {
                myHistoricRecords.Remove(key);
            }
        }

        public bool IsCEPSymbol(string symbol)
        {
            return ELJBidAskRequester.IsCEPSymbol(symbol);
        }

        /// <summary>
        /// Central record lookup, which GetErgonomicNameFor and GetCurrency also go through.
        /// </summary>
        public Avalanche.RecordSuite.Record GetRecordFor(SymbolName symbol, bool isSnapshot, bool isResolved, bool isIDAPIResolved)
        {
            // Names with this prefix get a new ELJTimedTestRecord on every call, before any
            // resolution and outside both caches.
            if(symbol.Decoded.StartsWith("!TIMEDTESTREC"))
            {
                return new ELJTimedTestRecord(this, symbol);
            }

            if(!isResolved)
            {
                ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(symbol.Decoded, false);
                if(Resolver.ShouldResolve(segmenter))
                {
                    return new ELJFRRecordProxy(Resolver, symbol, isSnapshot);
                }

                symbol = TweakSymbolName(symbol);
            }

            Avalanche.RecordSuite.Record retVal = null;

            // Snapshot and streaming records live in separate dictionaries keyed by the decoded,
            // already rewritten name, so one symbol can have one entry of each kind.
            if(isSnapshot)
            {
                retVal = mySnapshots.ContainsKey(symbol.Decoded) ? mySnapshots[symbol.Decoded] : null;
            }
            else
            {
                retVal = myRecords.ContainsKey(symbol.Decoded) ? myRecords[symbol.Decoded] : null;
            }

            // A hit adds a reference and returns the same instance that earlier callers received.
            if(retVal != null)
            {
                ((RefCounted) retVal).IncrementRefCount();
                return retVal;
            }

            // IDFX currency pair names get an ELJIDFXRecord built from the decoded string, and
            // other names get an ELJRecord on the session. Both are hooked to OnRecordDisposed
            // before they are stored.
            if(com.dallezo.jmafkit.marketcenter.IDFXParser.IsValidIdfxCurrencyPairSymbol(symbol.Decoded))
            {
                retVal = new ELJIDFXRecord(this, symbol.Decoded, isSnapshot);
                ((ELJIDFXRecord)retVal).Disposed += OnRecordDisposed;
            }
            else
            {
                retVal = new ELJRecord(this, mySession, symbol, isSnapshot);
                ((ELJRecord)retVal).Disposed += OnRecordDisposed;
            }

            if(isSnapshot)
            {
                mySnapshots.Add(symbol.Decoded, retVal);
            }
            else
            {
                myRecords.Add(symbol.Decoded, retVal);
            }

            return retVal;
        }

        /// <summary>
        /// Removes a disposed record from the dictionary that matches its IsSnapshot flag.
        /// ELJRecord entries are found by SymbolName.Decoded and ELJIDFXRecord entries by Symbol.
        /// Other types and keys that are not present are ignored.
        /// </summary>
        private void OnRecordDisposed(RefCounted obj)
        {
            if(obj is ELJRecord)
            {
                ELJRecord rec = obj as ELJRecord;
                if(rec.IsSnapshot)
                {
                    if(mySnapshots.ContainsKey(rec.SymbolName.Decoded))
                    {
                        mySnapshots.Remove(rec.SymbolName.Decoded);
                        return;
                    }
                }
                else
                {
                    if(myRecords.ContainsKey(rec.SymbolName.Decoded))
                    {
                        myRecords.Remove(rec.SymbolName.Decoded);
                        return;
                    }
                }
            }
            else if(obj is ELJIDFXRecord)
            {
                ELJIDFXRecord rec = obj as ELJIDFXRecord;
                if(rec.IsSnapshot)
                {
                    if(mySnapshots.ContainsKey(rec.Symbol))
                    {
                        mySnapshots.Remove(rec.Symbol);
                        return;
                    }
                }
                else
                {
                    if(myRecords.ContainsKey(rec.Symbol))
                    {
                        myRecords.Remove(rec.Symbol);
                    }
                }
            }
        }

        public Avalanche.RecordSuite.Record GetRecordFor(SymbolName symbol, bool isSnapshot)
        {
            return GetRecordFor(symbol, isSnapshot, false, false);
        }

        public Avalanche.RecordSuite.Record GetRecordFor(SymbolName symbol)
        {
            return GetRecordFor(symbol, false, false, false);
        }

        public bool ThrottleRecordUpdates
        {
            get
            {
                return false;
            }
            set
            {
                
            }
        }

        public bool FixSettleRange
        {
            get
            {
                return myFixSettleRange;
            }
            set
            {
                myFixSettleRange = value;
            }
        }

        public bool GaplessIntraday
        {
            get
            {
                return myGaplessIntraday;
            }
            set
            {
                myGaplessIntraday = value;
            }
        }

        public TimeSeriesField GetDefaultFieldFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
        {
            // Both field queries depend only on the aggregation; the symbol plays no part.
            return ELJTimeSeriesUtils.GetDefaultFieldFor(timeSeriesProperties.Aggregation);
        }

        public TimeSeriesField[] GetFieldsFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
        {
            return ELJTimeSeriesUtils.GetFieldsFor(timeSeriesProperties.Aggregation);
        }

        public ServerDataRange GetDataRangeFor(SymbolName symbol, Aggregation ag)
        {
            return new ELJServerDataRange(this, symbol, ag);
        }

        public TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
        {
            return GetTimeSeriesFor(symbol, timeSeriesProperties, false, false, false);
        }

        /// <summary>
        /// Full time-series lookup. CQ setup runs lazily here whenever myCQTSFieldInfos is empty
        /// and the Liberator service is enabled and initialized, so it is tried again on later
        /// calls for as long as that list stays empty.
        /// </summary>
        public TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties, bool isResolved, bool isIDAPIResolved, bool isIDAPIOnly)
        {
            if(myCQTSFieldInfos.Count == 0 && LiberatorService.Enabled && LiberatorService.Instance.Initialized)
            {
                InitializeCQ();
            }
            if (IDAPIDataSource != null && IDAPIDataSource.IsIDAPICandidate(symbol.Decoded))
            {
                if(!isIDAPIResolved)
                {
                    return new ELJIRTimeSeriesProxy(this, IDAPIDataSource, symbol, timeSeriesProperties);
                }
                else if(isIDAPIOnly == true && (timeSeriesProperties.Aggregation == Aggregation.Daily))
                {
                    TimeSeries ts = IDAPITimeSeriesFacet.GetTimeSeriesFor(symbol, timeSeriesProperties);
                    if(ts != null)
                    {
                        return ts;
                    }
                }
            }

            if (!isResolved)
            {
                // Weekly and monthly average series skip both the resolver check and
                // TweakSymbolName, so they are built on the name exactly as given.
                if (timeSeriesProperties.Aggregation.AggregationType != AggregationType.WeeklyAverage && timeSeriesProperties.Aggregation.AggregationType != AggregationType.MonthlyAverage)
                {
                    ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(symbol.Decoded, false);
                    if (Resolver.ShouldResolve(segmenter))
                    {
                        return new ELJFRTimeSeriesProxy(Resolver, symbol, timeSeriesProperties);
                    }

                    symbol = TweakSymbolName(symbol);
                }
            }

            ELJTimeSeries retVal = null;

            // The key joins symbol, aggregation, EndTime ticks, time reference type and fill, each
            // followed by a colon, then the template's start and end times and the time range when
            // present. Templates are keyed by their times rather than their name, so two templates
            // with equal times for this aggregation share a series.
            string key = symbol.Decoded + ":" + timeSeriesProperties.Aggregation.ToString() + ":" + timeSeriesProperties.EndTime.Ticks.ToString() + ":" + timeSeriesProperties.TimeRefType + ":" +
                         timeSeriesProperties.Fill + ":";

            if(!string.IsNullOrEmpty(timeSeriesProperties.TimeTemplate))
            {
                TimeTemplateEntry tte = TimeTemplatesManager.Instance.GetEntryForTemplate(timeSeriesProperties.TimeTemplate, timeSeriesProperties.Aggregation);
                if(tte != null)
                {
                    key += tte.StartTime.ToString() + "," + tte.EndTime.ToString() + ":";
                }
            }

            if(!string.IsNullOrEmpty(timeSeriesProperties.TimeRange))
            {
                key += timeSeriesProperties.TimeRange + ":";
            }

            retVal = myTimeSeries.ContainsKey(key) ? myTimeSeries[key] : null;
            if(retVal != null)
            {
                ((RefCounted) retVal).IncrementRefCount();
                return retVal;
            }

            logger.debug("Creating TS for " + key);
            // This check only logs; such names still go on to get a series.
            if(symbol.Decoded.Contains(" - "))
            {
                logger.debug("TS for Expression... (fail): " + key);
            }

            if (timeSeriesProperties.Aggregation.AggregationType == AggregationType.WeeklyAverage || timeSeriesProperties.Aggregation.AggregationType == AggregationType.MonthlyAverage)
            {
                // The last argument is 200 when an EndTime is set and -1 when EndTime is
                // DateTime.MinValue; the start time passed is always DateTime.MinValue.
                retVal = new ELJAveragedTimeSeries(this, mySession, symbol, timeSeriesProperties, DateTime.MinValue, timeSeriesProperties.EndTime, timeSeriesProperties.EndTime != DateTime.MinValue ? 200 : -1);
            }
            else if(IDFXParser.IsValidIdfxCurrencyPairSymbol(symbol.Decoded))
            {
                retVal = new ELJIDFXTimeSeries(this, symbol, timeSeriesProperties);
            }
            else
            {
                retVal = new ELJPlainTimeSeries(this, mySession, symbol, timeSeriesProperties, DateTime.MinValue, timeSeriesProperties.EndTime, timeSeriesProperties.EndTime != DateTime.MinValue ? 200 : -1, false);
            }

            // The key is stored on the series so OnTimeSeriesDisposed can remove exactly this
            // entry.
            retVal.Key = key;
            retVal.Disposed += OnTimeSeriesDisposed;
            myTimeSeries.Add(key, retVal);

            return retVal;
        }

        public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars)
        {
            return GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, null);
        }

        public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, TimeAndSalesFilter valueFilter)
        {
            return GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, valueFilter, false);
        }

        /// <summary>
        /// Segmented time-and-sales lookup. Its key adds segmentSize and optionsString after an
        /// empty field. combineTicks, debugCallback and littleEndian are left out of the key, so
        /// requests that differ only in those share the first series created.
        /// </summary>
        public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, int segmentSize,
                                                     Action<string> debugCallback, string optionsString, bool littleEndian)
        {
            ELJTimeAndSalesSeries retVal = null;

            // An end time of DateTime.MaxValue is keyed by the current tick count instead. For
            // example, start ticks 100, end ticks 200, a snapshot, 50 bars, segment size 10 and
            // options "x" give "S:100:200:T:50::10:x" for symbol S.
            string key = symbol.Decoded + ":" + startTime.Ticks.ToString() + ":" + ((endTime == DateTime.MaxValue) ? DateTime.Now.Ticks.ToString() : endTime.Ticks.ToString()) + ":" + (snapshot ? "T" : "F") + ":" + nBars.ToString() + "::" +
                         segmentSize.ToString() + ":" + optionsString;

            retVal = myTimeAndSalesSeries.ContainsKey(key) ? myTimeAndSalesSeries[key] : null;
            if(retVal != null)
            {
                retVal.IncrementRefCount();
                return retVal;
            }

            retVal = new ELJTimeAndSalesSeries(this, mySession, symbol, startTime, endTime, snapshot, combineTicks, nBars, segmentSize, debugCallback, optionsString, littleEndian);
            retVal.Key = key;
            retVal.Disposed += OnTimeAndSalesSeriesDisposed;
            myTimeAndSalesSeries.Add(key, retVal);

            return retVal;
        }

        /// <summary>
        /// Filtered time-and-sales lookup that shares myTimeAndSalesSeries with the segmented
        /// overload. combine and clientID are not in the key, so a later request that differs only
        /// in those reuses the first series.
        /// </summary>
        public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combine, int nBars, TimeAndSalesFilter valueFilter, bool isResolved, string clientID = null)
        {
            ELJTimeAndSalesSeries retVal;

            // The filter contributes its Key, or an empty last field when it is null. For example,
            // symbol S with ticks 100 and 200, no snapshot, 50 bars and no filter gives
            // "S:100:200:F:50:".
            string key = symbol.Decoded + ":" + startTime.Ticks.ToString() + ":" + ((endTime == DateTime.MaxValue) ? DateTime.Now.Ticks.ToString() : endTime.Ticks.ToString()) + ":" + (snapshot ? "T" : "F") + ":" + nBars.ToString() + ":" + (valueFilter == null ? "" : valueFilter.Key);

            retVal = myTimeAndSalesSeries.ContainsKey(key) ? myTimeAndSalesSeries[key] : null;
            if(retVal != null)
            {
                retVal.IncrementRefCount();
                return retVal;
            }

            retVal = new ELJTimeAndSalesSeries(this, mySession, symbol, startTime, endTime, snapshot, combine, nBars, valueFilter, clientID);
            retVal.Key = key;
            retVal.Disposed += OnTimeAndSalesSeriesDisposed;
            myTimeAndSalesSeries.Add(key, retVal);

            return retVal;
        }

        /// <summary>
        /// Removes the series under the Key it was stored with; a key that is not present is only
        /// logged.
        /// </summary>
        private void OnTimeSeriesDisposed(RefCounted obj)
        {
            ELJTimeSeries ts = obj as ELJTimeSeries;
            if(myTimeSeries.ContainsKey(ts.Key))
            {
                logger.debug("Disposed TS for " + ts.Key);
                myTimeSeries.Remove(ts.Key);
            }
            else
            {
                logger.debug("Disposed TS for " + ts.Key + " not found!");
            }
        }

        private void OnTimeAndSalesSeriesDisposed(RefCounted obj)
        {
            ELJTimeAndSalesSeries ts = obj as ELJTimeAndSalesSeries;
            if(myTimeAndSalesSeries.ContainsKey(ts.Key))
            {
                myTimeAndSalesSeries.Remove(ts.Key);
            }
        }

        private void OnHistoryTimeSeriesDisposed(RefCounted obj)
        {
            // Does the same cleanup for history series in myHistoryTimeSeries, reading the key
            // through an ELJTimeSeries cast.
            ELJHistoricTimeSeries ts = obj as ELJHistoricTimeSeries;
            string key = ((ELJTimeSeries)ts).Key;
            if(myHistoryTimeSeries.ContainsKey(key))
            {
                logger.debug("Disposed HTS for " + key);
                myHistoryTimeSeries.Remove(key);
            }
            else
            {
                logger.debug("Disposed HTS for " + key + " not found!");
            }
        }

        /// <summary>
        /// Condition flags and waterfalls are created anew on each call; they are not cached or
        /// reference-counted here.
        /// </summary>
        public LiveConditionFlags GetConditionFlags()
        {
            return new ELJLiveConditionFlags(this, mySession);
        }

        public WaterfallSeries GetWaterfallFor(SymbolName[] symbols, int nBars, TimeAndSalesFilter valueFilter)
        {
            return new ELJWaterfall(this, symbols, nBars, valueFilter);
        }

        /// <summary>
        /// Forwards with all four trailing flags set to false.
        /// </summary>
        public HistoryTimeSeries GetHistoryTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties, DateTime beginTime, DateTime endTime, int nBars)
        {
            return GetHistoryTimeSeriesFor(symbol, timeSeriesProperties, beginTime, endTime, nBars, false, false, false, false);
        }
    }
}
