/*
 * Serves one field of a history time series as a time-indexed column reply. On each Connected
 * callback it gets the series for the upper-cased symbol, aggregation and begin and end times. It
 * subscribes to status, bar-range and timeline events and sends the data at once unless the series
 * is still downloading. SerializeTSData walks bars backwards from the newest bar down to a lower
 * time bound, merges each defined value under its bar time and flushes. A timeline change clears
 * the reply and re-sends everything. Snapshot requests release the series after the first send
 * made once loading has ended.
 */
using DORLABEX.Base.TimeSeries;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using CU.ShMem;
using CommonUtility;
using CU;
using System;
using System.Linq;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
	
	public class TimeSeriesColumnSvcLink : TimeSeriesColumnSvcLinkBase,
	KitListener {
		/// <summary>
		/// The series for the current connection. It is null before connect, after a disconnect or
		/// Release, and after a snapshot has been released.
		/// </summary>
		private TimeSeries				myTimeSeries;
		private Aggregation				myAggregation;
		private string					myTimeRefType;
		private string					mySymbol;
		private string					myField;
		/// <summary>
		/// Looked up on the first serialization and then cached for the life of the link.
		/// </summary>
		private TimeSeriesField			myTSField;
        
		public TimeSeriesColumnSvcLink(NodeSvcLink link) : base(link)
		{
			KitProvider.Instance.AddListener(this);
		}

		public void KitConnected()
		{
            
			IConnectionStatus connectionStatus = KitProvider.Instance.Kit;

			// Callbacks arriving while the kit is not Connected are ignored.
			if (connectionStatus.ConnectionStatus != EConnectionStatus.Connected) return;

			DisposeRecords();
			DisposeTimeSeries();

			// The symbol is upper-cased, while the field text is kept as given and matched
			// case-insensitively later.
			mySymbol = RqView.Symbol.Value.ToUpperInvariant();
			myField = RqView.Field.Value;
			try
			{
				myAggregation = ParamsConversionUtility.AggregationFromEAggregation(RqView.Aggregation.Value, RqView.AggregationCount.Value);
			}
			catch (Exception e)
			{
				SetError(e.Message);
				return;
			}
			myTimeRefType = ParamsConversionUtility.StringFromETimeRefType(RqView.TimeRefType.Value);
		    bool isSnapshot = RqView.IsSnapshot.Value;

			// EndTime is used both in the series properties and as the requested end of the range.
			myTimeSeries = (connectionStatus as TimeSeriesFacet).GetHistoryTimeSeriesFor( 
				new SymbolName(mySymbol),
				new SimpleTimeSeriesProperties(myAggregation, RqView.EndTime.Value) {TimeRefType = myTimeRefType}, 
				RqView.BeginTime.Value, 
				RqView.EndTime.Value,
				-1);

			// A series with dynamic fields must be told which field to fetch.
			if (myTimeSeries is DynamicFieldsTimeSeries)
				(myTimeSeries as DynamicFieldsTimeSeries).AddFieldToRequest(myField);

			
			myTimeSeries.StatusChangedEvent += OnTimeSeriesStatusChanged;
			myTimeSeries.BarsInRangeChanged += OnTimeSeriesBarsInRangeChanged;
		    myTimeSeries.TimelineChanged += OnTimeSeriesTimelineChanged;

            if (myTimeSeries.StatusCode != StatusCode.Downloading)
			{
				// impossible to loose an event !!!  so, if no events and no error then we start sending even if it might contain 0 rows.  need to receive status changes so we can send the error status
				OnTimeSeriesStatusChanged(myTimeSeries);
			}
           
        }

        private void OnTimeSeriesTimelineChanged(Timeline source, DateTime from, DateTime to)
        {
            // we get this event when the timeref is changed. 
            // use that to clear the current table, and reserialize the whole table
            ReplyBuilder.DeleteAll();
            SerializeTSData(DateTime.MinValue, DateTime.MaxValue);
        }

        /// <summary>
        /// The changed range bounds the re-send: bars from "from" up to "to" are merged again.
        /// </summary>
        private void OnTimeSeriesBarsInRangeChanged(TimeSeries source, DateTime from, DateTime to, TimeSeriesField changedField)
		{
            // changed field is not really relevant. 

			SerializeTSData(from, to);
		}

        private void OnTimeSeriesStatusChanged(DalleZo.Avalanche.StatusSource source)
		{
            // An error is reported, but whatever data exists is still sent.
            if (myTimeSeries.StatusCode == StatusCode.Error)
			{
				SetError(myTimeSeries.StatusDescription.ToString());
			}

			SerializeTSData(DateTime.MinValue, DateTime.MaxValue);
		}


        private void SerializeTSData(DateTime from, DateTime to)
		{
			if (myTimeSeries == null) return;

			TimeSeriesIterator	iter;
            var head = myTimeSeries.LastTime;
			
			// A "to" of MinValue starts at LastTime; any other value starts at the newest bar at
			// or before "to".
			if (to == DateTime.MinValue)
				iter = myTimeSeries.GetSmallerOrEqualIterator(head);
			else
				iter = myTimeSeries.GetSmallerOrEqualIterator(to);
			
			// The first field whose Name or DisplayName matches case-insensitively is taken.
			if (myTSField == null)
			{
				foreach (var fld in myTimeSeries.Fields)
				{
					if (string.Compare(fld.Name, myField, true) == 0 || string.Compare(fld.DisplayName, myField, true) == 0)
					{
						myTSField = fld;
						break;
					}
				}
			}

			if (myTSField == null)
			{
				SetError("Field " + myField + " not found");
				return;
			}

            bool bFirstCell = false;
			// Walks backwards while bar time >= from. For example, with from = 10:00 the walk
			// stops after the 10:00 bar. Undefined values are skipped without being merged.
			while (!iter.IsAtHead() && iter.Time >= from)
			{
				object tsVal = NullIfInvalid(iter.ReadField(myTSField));
			    if (tsVal == null)
			    {
			        iter.Decrement();
			        continue;
			    }

                // Price, int and long values become doubles before merging.
                if (tsVal is Price)
				{
					tsVal = (double)(Price)tsVal;
				}
				if (tsVal is int)
				{
					tsVal = (double)(int)tsVal;
				}
				if (tsVal is long)
				{
					tsVal = (double)(long)tsVal;
				}

			    // InitReply runs once per pass, using the type of the first defined value and the
			    // field's Name.
			    if (!bFirstCell)
			    {
                    if (!ReplyBuilder.InitReply(tsVal.GetType(), myTSField.Name))
                    {
                        SetError("ReplyBuilder.InitReply failed");
                        FlushReply();
                        return;
                    }
			        bFirstCell = true;
			    }

                // Merges the converted tsVal.
                ReplyBuilder.Merge(iter.Time, tsVal);
				
                iter.Decrement();
			}

            // The flush runs even when no value was merged.
            FlushReply();

            // A snapshot is sent once and the series is released once it is no longer loading.
            if (RqView.IsSnapshot.Value && myTimeSeries.StatusCode != StatusCode.Downloading)
            {
                DisposeTimeSeries();
            }
        }

	    /// <summary>
	    /// Turns the library's undefined sentinel for int, long, double, Price, DateTime, Date and
	    /// DateOrDateTime into null. Defined values and other types pass through unchanged.
	    /// </summary>
	    private static object NullIfInvalid(object val)
	    {
	        if (val != null)
	        {
	                if (val is int && Value.IsUndefined((int)val)){
	                    val = null;
	                }else if (val is long && DalleZo.Avalanche.Value.IsUndefined((long)val))
	                {
	                    val = null;
	                }
	                else if (val is double && Value.IsUndefined((double)val))
	                {
	                    val = null;
	                }
	                else if (val is DalleZo.Avalanche.Price && Value.IsUndefined((DalleZo.Avalanche.Price)val))
	                {
	                    val = null;
	                }
	                else if (val is DateTime && Value.IsUndefined((DateTime)val))
	                {
	                    val = null;
	                }
	                else if (val is DalleZo.Utility.Date && Value.IsUndefined((DalleZo.Utility.Date)val))
	                {
	                    val = null;
	                }
	                else if (val is DalleZo.Utility.DateOrDateTime && Value.IsUndefined((DalleZo.Utility.DateOrDateTime)val))
	                {
	                    val = null;
	                }
	        }
	        return val;
	    }

	    private void DisposeRecords() {
		}

        /// <summary>
        /// Handlers are detached before the reference is released, and the field is nulled so that
        /// a later call returns at once.
        /// </summary>
        private void DisposeTimeSeries()
        {
            if (myTimeSeries == null)
                return;

            myTimeSeries.StatusChangedEvent -= OnTimeSeriesStatusChanged;
            myTimeSeries.BarsInRangeChanged -= OnTimeSeriesBarsInRangeChanged;
            myTimeSeries.TimelineChanged -= OnTimeSeriesTimelineChanged;

            myTimeSeries.DecrementRefCount();
            myTimeSeries = null;
        }

        public void KitDisconnected()
		{
            DisposeTimeSeries(); 
			DisposeRecords();
		}

		public override void Release()
		{
            DisposeTimeSeries();
			DisposeRecords();
			KitProvider.Instance.RemoveListener(this);

			base.Release();
		}
        
	}
}
