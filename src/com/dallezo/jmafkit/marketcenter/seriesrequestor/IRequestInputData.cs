/*
 * Inputs for a series request: client data, symbol, aggregation, intraday size, request size,
 * direction, tick fields and time reference field. It also carries start and end times and an
 * optional range whose start and end each have their own defined check.
 */
namespace com.dallezo.jmafkit.marketcenter.seriesrequestor {

	public interface IRequestInputData {
		int ClientData {get;}
		string SymbolName {get;}
		com.dallezo.jmaf.charts.Aggregation Aggregation {get;}
		int Intraday {get;}
		int RequestSize {get;}
		bool ForwardRequest {get;}

		com.dallezo.jmaf.charts.TimeSeriesField TickField {get;}
		System.Collections.Generic.HashSet<com.dallezo.jmaf.charts.TimeSeriesField> TickFields {get;}
		com.dallezo.jmaf.charts.TimeSeriesField TimeReferenceField {get;}
		System.DateTime StartTime {get;}
		System.DateTime EndTime {get;}
		System.DateTime RangeStartTime {get;}

		bool HasRangeStartTimeDefined() ;

		System.DateTime RangeEndTime {get;}

		bool HasRangeEndTimeDefined() ;
	} ;
} ;
