/*
 * Wraps a recognition time series as an Avalanche HistoryTimeSeries, in a live or a historic form
 * depending on the constructor used. Each constructor converts the Avalanche aggregation, asks the
 * connector's time-series facet for the underlying series, and subscribes to its bar and timeline
 * events, which are re-raised with this wrapper as sender. When no facet or series is available,
 * the status is set to Error. RecognitionFacets calls ConnectorStatusChanged on connect and
 * disconnect to rebuild or drop the underlying series. The field maps on
 * RecognitionFacets.Instance translate fields in both directions. The nested iterators forward to
 * the underlying iterators and fall back to fixed defaults when none exists.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.Recognition.TimeSeries;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using HistoryTimeSeries = DalleZo.Avalanche.TimeSeriesSuite.HistoryTimeSeries;
using DORLABEX.Core;

namespace DORLABEX.Providers.KitProvider
{
    public class VallariaTimeSeries : RefCountedStatusSource, HistoryTimeSeries
    {
        private IRecognitionConnector myConnector;
        private string mySymbol;
        private TimeSeriesProperties myTimeSeriesProperties;
        private DORLABEX.Recognition.TimeSeries.TimeSeries myTimeSeries;
        private DateTime myStartTime;
        private DateTime myEndTime;
        private int myNBars;
        /// <summary>
        /// Set only by the historic constructor. ConnectorStatusChanged reads it to choose which
        /// request to reissue.
        /// </summary>
        private bool myIsHistoric = false;


        

        public VallariaTimeSeries(IRecognitionConnector connector, string symbol, TimeSeriesProperties tsp) {
            myConnector = connector;
            mySymbol = symbol;
            myTimeSeriesProperties = tsp;
            // Because of the null-conditional call, a missing facet and a facet that returns no
            // series both leave myTimeSeries null and are handled alike below.
            myTimeSeries = myConnector.GetTimeSeriesFacet()?.GetTimeSeriesFor(mySymbol, ToDLAggregation(tsp.Aggregation));
            if(myTimeSeries == null) {
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                // Returning here skips the event subscriptions. The wrapper stays in Error until a
                // connect notification builds a series.
                return;
            }
            myTimeSeries.BarsInRangeChanged += onTimeSeries_BarsInRangeChanged;
            myTimeSeries.TimelineChanged += OnTimeSeries_TimelineChanged;
        }

        /// <summary>
        /// Historic constructor. The requested range and bar count are kept so the same request can
        /// be reissued on reconnect. As in the live constructor, a missing facet or series sets
        /// Error.
        /// </summary>
        public VallariaTimeSeries(IRecognitionConnector connector, string symbol, TimeSeriesProperties tsp, DateTime startTime, DateTime endTime, int nBars) {
            myConnector = connector;
            mySymbol = symbol;
            myTimeSeriesProperties = tsp;
            myStartTime = startTime;
            myEndTime = endTime;
            myNBars = nBars;
            myIsHistoric = true;

            myTimeSeries = myConnector.GetTimeSeriesFacet()?.GetHistoryTimeSeriesFor(mySymbol, ToDLAggregation(tsp.Aggregation), startTime, endTime, nBars);
            if (myTimeSeries == null) {
                SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                return;
            }
            myTimeSeries.BarsInRangeChanged += onTimeSeries_BarsInRangeChanged;
            myTimeSeries.TimelineChanged += OnTimeSeries_TimelineChanged;
        }

        /// <summary>
        /// On connect a fresh series is requested with the stored parameters. On disconnect the
        /// current one is detached and disposed. Both paths end by raising whole-range events, so
        /// consumers reread data that now comes from the new series or from the defaults.
        /// </summary>
        public void ConnectorStatusChanged(bool isConnected) {
            if (isConnected) {
                if (myIsHistoric) {
                    myTimeSeries = myConnector.GetTimeSeriesFacet()?.GetHistoryTimeSeriesFor(mySymbol, ToDLAggregation(myTimeSeriesProperties.Aggregation), myStartTime, myEndTime, myNBars);
                } else {
                    myTimeSeries = myConnector.GetTimeSeriesFacet()?.GetTimeSeriesFor(mySymbol, ToDLAggregation(myTimeSeriesProperties.Aggregation));
                }
                // Without a facet or a series the status stays Error until the next connect.
                if (myTimeSeries == null) {
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                } else {
                    myTimeSeries.BarsInRangeChanged += onTimeSeries_BarsInRangeChanged;
                    myTimeSeries.TimelineChanged += OnTimeSeries_TimelineChanged;
                    SetStatus(StatusCode.Ok, new SimpleStatusDescription("Ok"));
                }
            } else {
                // Thanks to the null check, a repeated disconnect, or one arriving after a failed
                // creation, changes neither the series nor the status.
                if (myTimeSeries != null) {
                    myTimeSeries.BarsInRangeChanged -= onTimeSeries_BarsInRangeChanged;
                    myTimeSeries.TimelineChanged -= OnTimeSeries_TimelineChanged;
                    myTimeSeries.Dispose();
                    myTimeSeries = null;
                    SetStatus(StatusCode.Error, new SimpleStatusDescription("Disconnected"));
                }
            }
            
            // MinValue to MaxValue covers the whole timeline. Last is passed because no single
            // field is known to have changed.
            BarsInRangeChanged?.Invoke(this, DateTime.MinValue, DateTime.MaxValue, StandardFields.Last);
            TimelineChanged?.Invoke(this, DateTime.MinValue, DateTime.MaxValue);
        }

        private void OnTimeSeries_TimelineChanged(DORLABEX.Recognition.TimeSeries.Timeline timeline, DateTime from, DateTime to) {
            TimelineChanged?.Invoke(this, from, to);
        }

        private void onTimeSeries_BarsInRangeChanged(DORLABEX.Recognition.TimeSeries.TimeSeries series, DateTime from, DateTime to, IEnumerable<RecognitionTimeSeriesField> fields) {
            // Drops events from any series other than the current one, for example one already
            // detached and disposed.
            if (series != myTimeSeries) return;
            // Only the first changed field is reported. For example, [X] where X maps to F raises
            // the event with F, while an empty list or an unmapped first field raises it with
            // Last.
            List<RecognitionTimeSeriesField> converted = fields.ToList();
            TimeSeriesField tsf = StandardFields.Last;
            if(converted.Count > 0 && RecognitionFacets.Instance.FromTimeSeriesFields.ContainsKey(converted[0])) {
                tsf = RecognitionFacets.Instance.FromTimeSeriesFields[converted[0]];
            }
            BarsInRangeChanged?.Invoke(this, from, to, tsf);
        }

        /// <summary>
        /// An intraday aggregation carries its minute count, so 5-minute intraday becomes Minute
        /// with period 5. The other listed types use period 1, and any unlisted type becomes None
        /// with period 0.
        /// </summary>
        private DLAggregation ToDLAggregation(Aggregation agg) {
            switch(agg.AggregationType) {
                case AggregationType.Daily:
                    return new DLAggregation(DORLABEX.Core.EDLAggregationID.Day, 1);
                case AggregationType.Monthly:
                    return new DLAggregation(DORLABEX.Core.EDLAggregationID.Month, 1);
                case AggregationType.Weekly:
                    return new DLAggregation(DORLABEX.Core.EDLAggregationID.Week, 1);
                case AggregationType.Intraday:
                    return new DLAggregation(DORLABEX.Core.EDLAggregationID.Minute, agg.IntradayMinutes);
                case AggregationType.BidsAsksAndTrades:
                    return new DLAggregation(DORLABEX.Core.EDLAggregationID.Tick, 1);
                default:
                    return new DLAggregation(DORLABEX.Core.EDLAggregationID.None, 0);
            }
        }

        // RefCounted ------------------------
        protected override void dispose() {
            // Detaching before Dispose keeps the disposed series from calling back into this
            // wrapper.
            if(myTimeSeries != null) {
                myTimeSeries.BarsInRangeChanged -= onTimeSeries_BarsInRangeChanged;
                myTimeSeries.TimelineChanged -= OnTimeSeries_TimelineChanged;
                myTimeSeries.Dispose();
                myTimeSeries = null;
            }
            // Taking the wrapper off the provider's list stops later connector status changes from
            // reaching it.
            RecognitionFacets.Instance.RemoveSeries(this);
        }
        /// <summary>
        /// The times come from the underlying series, or are MinValue when there is none.
        /// </summary>
        public TimeSeriesDataInfo GetDataInfo() {
            return new TimeSeriesDataInfo {
                BarCount = 1,
                FirstBarTime = FirstTime,
                LastBarTime = LastTime,
                IsExhausted = true
            };
        }
        public object GetIdentity() {
            return this;
        }

        public CanonicalSession[] GetSessions() {
            return new CanonicalSession[0];
        }

        public bool Expired => false;

        /// <summary>
        /// MinValue when there is no underlying series, such as after a disconnect or a failed
        /// request.
        /// </summary>
        public DateTime LastTime => myTimeSeries?.LastTime ?? DateTime.MinValue;

        public DateTime FirstTime => myTimeSeries?.FirstTime ?? DateTime.MinValue;

        public bool HasFirstTime => myTimeSeries?.HasFirstTime ?? false;

        public TimeSeriesField[] Fields => new TimeSeriesField[0];

        public TimeSeriesField DefaultField => StandardFields.Bid;

        /// <summary>
        /// The requested values are only set by the historic constructor and stay at their defaults
        /// for a live series.
        /// </summary>
        public DateTime RequestedStartTime => myStartTime;

        public DateTime RequestedEndTime => myEndTime;

        public int RequestedNBars => myNBars;

        public event BarsInRangeChanged BarsInRangeChanged;
        public event FieldsChanged FieldsChanged;
        public event TimelineIdentityChanged TimelineIdentityChanged;
        public event TimelineChanged TimelineChanged;
        public event LastTimeChanged LastTimeChanged;
        public event FirstTimeChanged FirstTimeChanged;

        public Aggregation GetAggregation() {
            return myTimeSeriesProperties.Aggregation;
        }

        public DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesIterator GetSmallerOrEqualIterator(DateTime d) {
            // With no underlying series, the wrapper holds a null inner iterator, and its methods
            // then return their defaults.
            return new RecogTimeSeriesIterator(myTimeSeries?.GetSmallerOrEqualIterator(d));
        }

        public DalleZo.Avalanche.TimeSeriesSuite.TimeIterator GetSmallerOrEqualTimeIterator(DateTime d) {
            return new RecogTimeIterator(myTimeSeries?.GetSmallerOrEqualTimeIterator(d));
        }

        /// <summary>
        /// Each member forwards to the inner iterator. When the inner iterator is null, Time is
        /// MinValue, Increment and Decrement return false, and IsAtHead returns true.
        /// </summary>
        public class RecogTimeSeriesIterator : DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesIterator
        {
            private DORLABEX.Recognition.TimeSeries.TimeSeriesIterator myIterator;
            public RecogTimeSeriesIterator(DORLABEX.Recognition.TimeSeries.TimeSeriesIterator it) {
                myIterator = it;
            }
            public DateTime Time => myIterator?.Time ?? DateTime.MinValue;
            
            public bool Decrement() {
                return myIterator?.Decrement() ?? false;
            }

            public bool Increment() {
                return myIterator?.Increment() ?? false;
            }

            public bool IsAtHead() {
                return myIterator?.IsAtHead() ?? true;
            }

            public DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesIterator MakeCopy() {
                return new RecogTimeSeriesIterator(myIterator);
            }

            public double ReadDoubleField(TimeSeriesField field) {
                // A field missing from ToTimeSeriesFields, meaning any field not built by
                // RecalculateFields, yields NaN instead of a lookup exception.
                if (!RecognitionFacets.Instance.ToTimeSeriesFields.ContainsKey(field) || myIterator == null) return Double.NaN;
                return myIterator.ReadDoubleField(RecognitionFacets.Instance.ToTimeSeriesFields[field]);
            }

            public object ReadField(TimeSeriesField field) {
                // For an unmapped field or a missing iterator, the undefined value for the field's
                // own type is returned.
                if (!RecognitionFacets.Instance.ToTimeSeriesFields.ContainsKey(field) || myIterator == null) return DalleZo.Avalanche.Value.GetUndefinedFor(field.FieldType);
                return myIterator.ReadField(RecognitionFacets.Instance.ToTimeSeriesFields[field]);
            }

            public int ReadIntField(TimeSeriesField field) {
                // Int32.MinValue marks an unmapped field or a missing iterator.
                if (!RecognitionFacets.Instance.ToTimeSeriesFields.ContainsKey(field) || myIterator == null) return Int32.MinValue;
                return myIterator.ReadIntField(RecognitionFacets.Instance.ToTimeSeriesFields[field]);
            }

            public long ReadLongField(TimeSeriesField field) {
                // Int64.MinValue marks an unmapped field or a missing iterator.
                if (!RecognitionFacets.Instance.ToTimeSeriesFields.ContainsKey(field) || myIterator == null) return Int64.MinValue;
                return myIterator.ReadIntField(RecognitionFacets.Instance.ToTimeSeriesFields[field]);
            }
        }

        /// <summary>
        /// Forwards to the inner time iterator. When it is null, Time is MinValue and the stepping
        /// calls do nothing.
        /// </summary>
        public class RecogTimeIterator : DalleZo.Avalanche.TimeSeriesSuite.TimeIterator
        {
            private DORLABEX.Recognition.TimeSeries.TimeIterator myIterator;
            public RecogTimeIterator(DORLABEX.Recognition.TimeSeries.TimeIterator it) {
                myIterator = it;
            }
            public DateTime Time => myIterator?.Time ?? DateTime.MinValue;

            public void Decrement() {
                myIterator?.Decrement();
            }

            public void Increment() {
                myIterator?.Increment();
            }

            public DalleZo.Avalanche.TimeSeriesSuite.TimeIterator MakeCopy() {
                return new RecogTimeIterator(myIterator);
            }
        }
    }


}
