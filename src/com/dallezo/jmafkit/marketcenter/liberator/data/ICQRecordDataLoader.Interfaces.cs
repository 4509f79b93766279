/*
 * Contracts for record, dataset and series requests. Each Request method takes a clientDataId and
 * returns a RecordDataLoaderContext. The context exposes OnSuccess and OnFailure events plus
 * InvokeSuccess and InvokeFailure methods, all taking an ICQRecordDataLoader_IEvent that carries
 * one of six event types. The loader also inherits connection listener registration.
 */
namespace com.dallezo.jmafkit.marketcenter.liberator.data {

	public interface ICQRecordDataLoader : ICQCommunicationEventSource {

		ICQRecordDataLoader_RecordDataLoaderContext RequestRecordData(long clientDataId, string symbol, string dataSetName) ;
		ICQRecordDataLoader_RecordDataLoaderContext RequestRecordDatasets(long clientDataId, string symbol) ;
		/// <summary>
		/// Series requests add an aggregation, interval, start date, bar count and the set of tick
		/// fields.
		/// </summary>
		ICQRecordDataLoader_RecordDataLoaderContext RequestSeriesData(long clientDataId, string symbol, string datasetName, com.dallezo.jmaf.charts.Aggregation aggregation, int interval, System.DateTime fromDate, int numBars,
			System.Collections.Generic.HashSet<com.dallezo.jmaf.charts.TimeSeriesField> tickFields) ;

		void Dispose() ;

		/// <summary>
		/// These nested handler types use a lowercase invoke, while the top-level
		/// ICQRecordDataLoader_FailureHandler and ICQRecordDataLoader_SuccessHandler use Invoke.
		/// </summary>
		public interface FailureHandler {
			void invoke(ICQRecordDataLoader_IEvent dataEvent) ;
		} ;

		public interface SuccessHandler {
			void invoke(ICQRecordDataLoader_IEvent dataEvent) ;
		} ;
	} ;

	public enum ICQRecordDataLoader_EventType {
		errorDataEvent,
		noDataResponse,
		rawRecordData,
		seriesData,
		recordDatasets,
		datasets
	} ;

	public interface ICQRecordDataLoader_FailureHandler {
		void Invoke(ICQRecordDataLoader_IEvent errorEvent) ;
	} ;

	public interface ICQRecordDataLoader_SuccessHandler {
		void Invoke(ICQRecordDataLoader_IEvent dataEvent) ;
	} ;

	public interface ICQRecordDataLoader_RecordDataHandler {
		bool ProcessRecordData(string queryId, System.Collections.Generic.Dictionary<string, ICQRecordDataLoader_RecordDataLoaderContext> recordContexts, System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> recordsData) ;
	} ;

	public interface ICQRecordDataLoader_IEvent {

		ICQRecordDataLoader_EventType EventType {get;}
		/// <summary>
		/// ClientDataId is a string here and on the context, while the Request methods take it as a
		/// long.
		/// </summary>
		string ClientDataId {get;}
	} ;

	public interface ICQRecordDataLoader_RecordDataLoaderContext {
		string ClientDataId {get;}
		string Key {get;}
		event System.Action<ICQRecordDataLoader_IEvent> OnSuccess;
		event System.Action<ICQRecordDataLoader_IEvent> OnFailure;
		void InvokeSuccess(ICQRecordDataLoader_IEvent dataEvent) ;
		void InvokeFailure(ICQRecordDataLoader_IEvent errorEvent) ;
	} ;
} ;
