namespace com.dallezo.jmafkit.marketcenter.liberator.data {

	/// <summary>
	/// Loads datasets and their symbols from the server.
	/// </summary>
	public interface ICQDataSetsLoader {

		/**
         * This method calls the ICQ service to load datasets, this method is sync
         * Then, whenever the service responds, this method will feed the ConcurrentHashMaps and finish
         * @return the result containing and indication of what was loaded
         */
		System.Collections.Generic.Dictionary<string, object> LoadDataSetsFromServer() ;

		/// <summary>
		/// allRemaining asks for every dataset not yet loaded, beyond those named.
		/// </summary>
		System.Collections.Generic.List<System.Collections.Generic.Dictionary<com.dallezo.jmaf.tuple.ActiveField, object>> LoadSymbolsFor(System.Collections.Generic.HashSet<string> dataSets, bool allRemaining) ;

		ICQRecordDataLoader_RecordDataLoaderContext RequestDatasets(long clientDataId) ;
	} ;
} ;
