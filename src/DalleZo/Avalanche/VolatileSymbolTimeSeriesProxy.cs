using System;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche {
	/// <summary>
	/// 
	/// From GetMime the properties are initialized by the client.
	/// 
	/// When the Symbol is set, this class will then go out and set up a TimeSeriesProxy for inclusion
	/// in a ComputationInput.  Symbol is not PER BAR specific.
	/// </summary>
	public class VolatileSymbolTimeSeriesProxy: TimeSeriesProxy {
		
		private TimeSeriesFacet myTimeSeriesFacet;
		private TimeSeriesProperties myTimeSeriesProperties;
		private IVolatileSymbolName mySymbol;
		
		/// <summary>
		/// Nothing here checks for null; a null symbol fails on the subscription line.
		/// </summary>
		public VolatileSymbolTimeSeriesProxy(TimeSeriesFacet timeSeriesFacet, TimeSeriesProperties timeSeriesProperties, IVolatileSymbolName symbol) {
			this.myTimeSeriesFacet = timeSeriesFacet;
			this.myTimeSeriesProperties = timeSeriesProperties;
			this.mySymbol = symbol;
			mySymbol.Changed += SymbolChanged;
			SymbolChanged(this, EventArgs.Empty);
		}

		protected override void dispose() {
            if (mySymbol != null) {
                mySymbol.Changed -= SymbolChanged;
                mySymbol.Dispose();
                mySymbol = null;
            }            
            
            base.dispose();
        }
		
	   private void SymbolChanged(object sender, EventArgs e) {
			TimeSeries tmp;
			if (mySymbol.IsReady) {
                SymbolName sym_name = new SymbolName(mySymbol.SymbolName);
				tmp = myTimeSeriesFacet.GetTimeSeriesFor(sym_name, myTimeSeriesProperties);				
			} else if (mySymbol.IsError) {
				// Placeholder series keep the requested aggregation, so consumers see a consistent
				// aggregation before the symbol resolves.
				tmp = new NullTimeSeries(StatusCode.Error, myTimeSeriesProperties.Aggregation);
			} else {
				tmp = new NullTimeSeries(StatusCode.Downloading, myTimeSeriesProperties.Aggregation);
			}
			// SetInnerTimeSeries takes its own reference, so the local reference is released
			// afterwards.
			SetInnerTimeSeries(tmp);
            tmp.DecrementRefCount();
		}
		
	}
}
