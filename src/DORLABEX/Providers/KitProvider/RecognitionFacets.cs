/*
 * Adapts a recognition connector to the Avalanche record, time-series and time-and-sales facet
 * interfaces through one shared instance. Setting the connector subscribes to its status events
 * and fills static two-way maps between Avalanche field descriptors and the connector's own
 * fields. The wrappers use these maps to translate field reads and change notifications. Each
 * record and series handed out goes into a locked list, so a connect or disconnect can be
 * forwarded to each of them, and wrappers leave the list through RemoveRecord or RemoveSeries.
 * Time-and-sales series are created without being listed.
 */
using DORLABEX.Clients.Common;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Core;
using DORLABEX.Recognition.Data;
using DORLABEX.Recognition.TimeSeries;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using HistoryTimeSeries = DalleZo.Avalanche.TimeSeriesSuite.HistoryTimeSeries;
using TimeSeriesFacet = DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesFacet;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace DORLABEX.Providers.KitProvider
{
    public class RecognitionFacets : RecordFacet ,TimeSeriesFacet, TimeAndSalesFacet
    {
        /// <summary>
        /// Last connection state forwarded to the wrappers. It starts false, so the first event
        /// that reports connected is forwarded, and repeated events with an unchanged state are
        /// ignored.
        /// </summary>
        private bool myConnectorConnected = false;
        private IRecognitionConnector myConnector;
        
        /// <summary>
        /// Created lazily on first access. VallariaTimeSeries and its iterators reach the field
        /// maps through Instance, so the connector has to be set on this same object for their
        /// lookups to find anything.
        /// </summary>
        private static RecognitionFacets ourInstance = null;
        public static RecognitionFacets Instance {
            get {
                if(ourInstance == null) {
                    ourInstance = new RecognitionFacets();
                }
                return ourInstance;
            }
        }

        public IRecognitionConnector VallariaConnector {
            get { return myConnector; }
            set {
                // Detaching from the previous connector first means its status events no longer
                // drive the wrappers after the swap.
                if(myConnector != null) {
                    myConnector.OnStatusChanged -= onConnectorStatusChanged;
                }
                myConnector = value;
                if (myConnector != null) {
                    myConnector.OnStatusChanged += onConnectorStatusChanged;  
                    // Runs only for a non-null connector. Because the maps are static and only
                    // filled while empty, a later connector leaves the first connector's fields in
                    // place.
                    RecalculateFields();
                }
            }
        }

        private void onConnectorStatusChanged(DORLABEX.ConnectionManager.Factory.Common.IConnector sender) {
            // Comparing with the stored state means wrappers see only transitions and not every
            // status event.
            if (myConnector.IsConnected != myConnectorConnected) {
                myConnectorConnected = myConnector.IsConnected;
                // Records and series remove themselves from these lists when disposed, so the
                // loops run over copies taken under the list locks.
                VallariaRecord[] recs;
                lock (myRecords) { recs = myRecords.ToArray(); }
                foreach (var rec in recs) {
                    rec.ConnectorStatusChanged(myConnectorConnected);
                }
                VallariaTimeSeries[] seriesList;
                lock (mySeries) { seriesList = mySeries.ToArray(); }
                foreach (var series in seriesList) {
                    series.ConnectorStatusChanged(myConnectorConnected);
                }
            }
        }

        /// <summary>
        /// Lists of the live wrappers handed out below, each guarded by locking the list itself.
        /// </summary>
        private List<VallariaRecord> myRecords = new List<VallariaRecord>();
        private List<VallariaTimeSeries> mySeries = new List<VallariaTimeSeries>(); 
        

        internal void RemoveRecord(VallariaRecord rec) {
            lock (myRecords) { myRecords.Remove(rec); }
        }

        internal void RemoveSeries(VallariaTimeSeries series) {
            lock (mySeries) { mySeries.Remove(series); }
        }

        /// <summary>
        /// Both directions are filled in the same loop, so every pair appears in both maps.
        /// </summary>
        private static Dictionary<RecordField, RecognitionRecordField> ourToRecognitionFields = new Dictionary<RecordField, RecognitionRecordField>();
        private static Dictionary<RecognitionRecordField, RecordField> ourFromRecognitionFields = new Dictionary<RecognitionRecordField, RecordField>();

        internal Dictionary<RecordField, RecognitionRecordField> ToRecordFields => ourToRecognitionFields;
        internal Dictionary<RecognitionRecordField, RecordField> FromRecordFields => ourFromRecognitionFields;

        private static Dictionary<TimeSeriesField, RecognitionTimeSeriesField> ourToRecognitionTSFields = new Dictionary<TimeSeriesField, RecognitionTimeSeriesField>();
        private static Dictionary<RecognitionTimeSeriesField, TimeSeriesField> ourFromRecognitionTSFields = new Dictionary<RecognitionTimeSeriesField, TimeSeriesField>();

        internal Dictionary<TimeSeriesField, RecognitionTimeSeriesField> ToTimeSeriesFields =>ourToRecognitionTSFields;

        internal Dictionary<RecognitionTimeSeriesField, TimeSeriesField> FromTimeSeriesFields => ourFromRecognitionTSFields;

        /// <summary>
        /// Each map is built only while it is empty, so the field list is read from the first
        /// connector that is set and never merged with another.
        /// </summary>
        private void RecalculateFields() {
            // records
            if(ourToRecognitionFields.Count == 0) {
                foreach (var rf in myConnector.GetQuoteFields()) {
                    // The two flags after the type follow the field type. For example, a
                    // double-typed field gets true for both, and a field of any other type gets
                    // false for both.
                    RecordField f = new RecordField(rf.Name, rf.AbbreviatedName, rf.FieldType, true, rf.FieldType == typeof(double), rf.FieldType == typeof(double), null);
                    ourToRecognitionFields[f] = rf;
                    ourFromRecognitionFields[rf] = f;
                }
            }

            // time series
            if(ourToRecognitionTSFields.Count == 0) {
                foreach (var tsf in myConnector.GetTimeSeriesFields()) {
                    // As with records, the flag after the display name is true only for
                    // double-typed fields, and the trailing text is always empty.
                    TimeSeriesField f = new TimeSeriesField(tsf.Name, tsf.FieldType, tsf.DisplayName, tsf.FieldType == typeof(double), "");
                    ourToRecognitionTSFields[f] = tsf;
                    ourFromRecognitionTSFields[tsf] = f;
                }
            }
        }

        public bool ThrottleRecordUpdates { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public event Action FieldsChanged;

        /// <summary>
        /// Returns an empty array until a connector has been set and RecalculateFields has run.
        /// </summary>
        public RecordField[] GetFields() {
            return ourToRecognitionFields.Keys.ToArray();
        }

        public Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Aggregation ag, bool exactTime) {
            throw new NotImplementedException();
        }

        public Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag, DateTime forWhen, int index, bool fillForward) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The record is built with whatever connector is set at call time. Adding it to the list
        /// lets later status changes reach it.
        /// </summary>
        public Record GetRecordFor(SymbolName symbol) {
            VallariaRecord rec = new VallariaRecord(VallariaConnector, symbol.Decoded, false);
            lock (myRecords) { myRecords.Add(rec); }
            return rec;
        }

        /// <summary>
        /// Same as the overload above, except that the snapshot flag is passed through instead of
        /// false.
        /// </summary>
        public Record GetRecordFor(SymbolName symbol, bool isSnapshot) {
            VallariaRecord rec = new VallariaRecord(VallariaConnector, symbol.Decoded, isSnapshot);
            lock (myRecords) { myRecords.Add(rec); }
            return rec;
        }



        public bool ThrottleTimeSeriesUpdates { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public int TimeSeriesUpdatesPerSecond { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool GaplessIntraday { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool UseCloseOnlyForDailyBars { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public bool FixSettleRange { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public string GetAdditionalFieldsForSymbol(string symbol, string exchange) {
            throw new NotImplementedException();
        }

        public ServerDataRange GetDataRangeFor(SymbolName symbol, Aggregation ag) {
            throw new NotImplementedException();
        }

        public TimeSeriesField GetDefaultFieldFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Symbol and properties are not consulted. Every mapped series field is returned for any
        /// request.
        /// </summary>
        public TimeSeriesField[] GetFieldsFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties) {
            return ourToRecognitionTSFields.Keys.ToArray();
        }

        /// <summary>
        /// The historic wrapper keeps its range and bar count, so a reconnect can reissue the same
        /// request. Listing it lets status changes reach it.
        /// </summary>
        public HistoryTimeSeries GetHistoryTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties, DateTime startTime, DateTime endTime, int nBars) {
            VallariaTimeSeries series = new VallariaTimeSeries(myConnector, symbol.Decoded, timeSeriesProperties, startTime, endTime, nBars);
            lock (mySeries) { mySeries.Add(series); }
            return series;
        }

        public string GetMultiTimeRefList() {
            throw new NotImplementedException();
        }

        public SessionTimes GetSessionTimes(SymbolName symbol, int nSession) {
            throw new NotImplementedException();
        }

        public string GetTickFieldsForSymbol(string symbol, string exchange) {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The live wrapper is listed like the historic one so that it is rebuilt on reconnect.
        /// </summary>
        public DalleZo.Avalanche.TimeSeriesSuite.TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties) {
            VallariaTimeSeries series = new VallariaTimeSeries(myConnector, symbol.Decoded, timeSeriesProperties);
            lock (mySeries) { mySeries.Add(series); }
            return series;
        }

        public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars) {
            // Delegates with a null filter.
            return GetTimeAndSalesFor(symbol, startTime, endTime, snapshot, combineTicks, nBars, null);
        }

        public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, TimeAndSalesFilter valueFilter) {
            // Snapshot, combineTicks and the filter are not passed on. The result is not listed,
            // so connector status changes do not reach it.
            return new VallariaTimeAndSales(myConnector, symbol.Decoded, startTime, endTime, nBars);
        }
        public LiveConditionFlags GetConditionFlags() {
            throw new NotImplementedException();
        }
        public TimeAndSalesSeries GetTimeAndSalesFor(SymbolName symbol, DateTime startTime, DateTime endTime, bool snapshot, bool combineTicks, int nBars, int segmentSize, Action<string> debugCallback, string optionsString, bool littleEndian) {
            throw new NotImplementedException();
        }

        public WaterfallSeries GetWaterfallFor(SymbolName[] symbols, int nBars, TimeAndSalesFilter valueFilter) {
            throw new NotImplementedException();
        }
    }
}
