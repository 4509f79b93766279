/*
 * Keeps a history series in step with a TimeSeriesProperties object. It asks the
 * AggregationSpecificHistoryDataSource for a series with the properties' aggregation and time
 * template plus the stored symbol, start, end and bar count, and rebuilds it when the properties
 * raise TimeSeriesPropertiesChangedEvent. The swap goes through SetInnerTimeSeries, so the proxy's
 * own listeners see the change.
 */
using System;

using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	[Serializable]
	public class TimeSeriesPropertiesAwareHistoryTimeSeriesProxy : HistoryTimeSeriesProxy
	{
		private DateTime myStartTime;
		private DateTime myEndTime;
		private int myNBars;

		private SymbolName mySymbol;
		private AggregationSpecificHistoryDataSource mySource;
		private TimeSeriesProperties myTimeSeriesProperties;

		public TimeSeriesPropertiesAwareHistoryTimeSeriesProxy ( SymbolName s , AggregationSpecificHistoryDataSource source ,
			TimeSeriesProperties prop , DateTime startTime , DateTime endTime , int nBars ) : base( source( s , prop.Aggregation ,
			prop.TimeTemplate , startTime , endTime , nBars ) )
		{
			mySymbol = s;
			mySource = source;
			myTimeSeriesProperties = prop;

			myStartTime = startTime;
			myEndTime = endTime;
			myNBars = nBars;
			// SetInnerTimeSeries in the base constructor already took the proxy's reference, so
			// the one that came with the series from source is released here.
			this.InnerSeries.DecrementRefCount();
			// Hooks up the ListensTo handler of this type; dispose unbinds it before the base
			// releases the inner series.
			EventBinder.Bind( this , typeof( TimeSeriesPropertiesAwareHistoryTimeSeriesProxy ) );
		}

		[ListensTo( "myTimeSeriesProperties" , "TimeSeriesPropertiesChangedEvent" )]
		public void OnTimeSeriesPropertiesChanged ( TimeSeriesProperties prop )
		{
			// Start, end and bar count stay as given at construction; only aggregation and time
			// template follow the properties.
			TimeSeries timeseries = mySource( mySymbol , myTimeSeriesProperties.Aggregation ,
				myTimeSeriesProperties.TimeTemplate , myStartTime , myEndTime , myNBars );
			this.SetInnerTimeSeries( timeseries );
			timeseries.DecrementRefCount();
		}
		
		protected override void dispose ()
		{
			EventBinder.Unbind( this , typeof( TimeSeriesPropertiesAwareHistoryTimeSeriesProxy ) );
			base.dispose();
		}
	}
}
