/*
 * Applies live updates to bars. CanDoUpdateWith checks an update field against a set of changed
 * fields, and PreUpdateConfiguration receives that same kind of set. Update and Merge take a tick
 * field, time and new bar and return a bool. SearchForBar pairs a bar with an int.
 */
namespace com.dallezo.jmafkit.marketcenter.barupdate {

	public interface BarUpdater {
		bool CanDoUpdateWith(com.dallezo.jmaf.tuple.ActiveField updateField, 
		System.Collections.Generic.HashSet<com.dallezo.jmaf.tuple.ActiveField> changedFields) ;

		bool Update(com.dallezo.jmaf.charts.TimeSeriesField tickField, System.DateTime lastUpdateTime, bool newTickUpdate, com.dallezo.jmaf.charts.GenericBarData newBar) ;
		bool Merge(com.dallezo.jmaf.charts.TimeSeriesField tickField, System.DateTime lastUpdateTime, bool newTickUpdate, com.dallezo.jmaf.charts.GenericBarData newBar) ;
		void PreUpdateConfiguration(System.Collections.Generic.HashSet<com.dallezo.jmaf.tuple.ActiveField> changedFields) ;
		void OnBarsReceived() ;

		System.Tuple<com.dallezo.jmaf.charts.GenericBarData, int> SearchForBar(System.DateTime lastUpdateTime) ;
	} ;
} ;
