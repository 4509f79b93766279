/*
 * Bundles the time series fields, the time reference fields and one chosen time reference field,
 * stored as given; Valid reports whether all three are present, and the getters return the stored
 * arrays themselves rather than copies.
 */
using com.dallezo.jmaf.charts;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary {

	public class FlexFieldsInfo {

		private TimeSeriesField[] timeSeriesFields;
		private TimeSeriesField[] timeReferenceFields;
		private TimeSeriesField timeReferenceField;

		public FlexFieldsInfo(TimeSeriesField[] timeSeriesFields, TimeSeriesField[] timeReferenceFields, TimeSeriesField timeReferenceField) {
			this.timeSeriesFields = timeSeriesFields;
			this.timeReferenceFields = timeReferenceFields;
			this.timeReferenceField = timeReferenceField;
		}

		public virtual bool Valid {
			// False when either array is null or empty or the chosen field is null, so one series
			// field, one reference field and a null chosen field give false.
			get { return timeSeriesFields != null && timeSeriesFields.Length > 0 && timeReferenceFields != null && timeReferenceFields.Length > 0 && timeReferenceField != null; }
		}

		public virtual TimeSeriesField[] TimeSeriesFields {
			get { return timeSeriesFields; }
		}

		public virtual TimeSeriesField[] TimeReferenceFields {
			get { return timeReferenceFields; }
		}

		public virtual TimeSeriesField TimeReferenceField {
			get { return timeReferenceField; }
		}
	}
}
