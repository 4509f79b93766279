/*
 * Gives a bar updater what it works on: indexed access to existing bars, with AddBar inserting at
 * an index. It also supplies the ActiveRecord, symbol, aggregation, intraday setting, time
 * reference field, session, merge switch, last time and per-field aggregation types.
 */
namespace com.dallezo.jmafkit.marketcenter.barupdate {

	public interface BarUpdater_Supplier {
		int BarCount {get;}
		bool Empty {get;}
		com.dallezo.jmaf.charts.AbstractBarData GetBar(int pos) ;
		com.dallezo.jmaf.tuple.ActiveRecord ActiveRecord {get;}
		string Symbol {get;}
		com.dallezo.jmaf.charts.Aggregation Aggregation {get;}
		int Intraday {get;}
		com.dallezo.jmaf.charts.TimeSeriesField TimeSeriesReferenceField {get;}
		bool TimeReferenceFieldDailyMonthlyAnnualType {get;}
		void AddBar(int index, com.dallezo.jmaf.charts.AbstractBarData newBar) ;
		com.dallezo.jmafkit.marketcenter.flexdatadictionary.session.FlexSession Session {get;}
		bool ShouldMergeTickUpdates() ;
		System.DateTime LastDateTime {get;}
		bool HasAggregationTypeFor(com.dallezo.jmaf.charts.TimeSeriesField tickField) ;
		com.dallezo.jmaf.charts.TimeSeriesField.EAggregationType GetFieldAggregationType(com.dallezo.jmaf.charts.TimeSeriesField tickField) ;

		System.DayOfWeek WeeklyBarDay {get;}
	} ;
} ;
