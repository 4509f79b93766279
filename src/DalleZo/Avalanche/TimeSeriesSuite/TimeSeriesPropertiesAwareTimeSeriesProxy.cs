/*
 * Wraps the series an AggregationSpecificDataSource returns for a symbol and the current
 * aggregation and time template of a TimeSeriesProperties object. A fresh series is fetched
 * whenever the properties raise TimeSeriesPropertiesChangedEvent.
 */
using System;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	[Serializable]
	public class TimeSeriesPropertiesAwareTimeSeriesProxy : TimeSeriesProxy
	{
		private SymbolName mySymbol;
		private AggregationSpecificDataSource mySource;
		private TimeSeriesProperties myTimeSeriesProperties;

		public TimeSeriesPropertiesAwareTimeSeriesProxy ( SymbolName s , AggregationSpecificDataSource source ,
			TimeSeriesProperties prop ) : base( source( s , prop.Aggregation , prop.TimeTemplate ) )
		{
			mySymbol = s;
			mySource = source;
			myTimeSeriesProperties = prop;
			// SetInnerTimeSeries in the base constructor took the proxy's reference, so the one
			// returned by source is released.
			this.InnerSeries.DecrementRefCount();
			EventBinder.Bind( this , typeof( TimeSeriesPropertiesAwareTimeSeriesProxy ) );
		}

		[ListensTo( "myTimeSeriesProperties" , "TimeSeriesPropertiesChangedEvent" )]
		public void OnTimeSeriesPropertiesChanged ( TimeSeriesProperties prop )
		{
			TimeSeries timeseries = mySource( mySymbol , myTimeSeriesProperties.Aggregation ,
				myTimeSeriesProperties.TimeTemplate );
			this.SetInnerTimeSeries( timeseries );
			// SetInnerTimeSeries holds its own reference by now, so the one from source is
			// released, as in the constructor.
			timeseries.DecrementRefCount();
		}
		
		protected override void dispose ()
		{
			EventBinder.Unbind( this , typeof( TimeSeriesPropertiesAwareTimeSeriesProxy ) );
			base.dispose();
		}
	}
}
