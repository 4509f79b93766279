/*
 * Describes one field of a flex data dictionary as an immutable record: the constructor stores the
 * aggregation type, data type, field type, numeric id, chartable flag and name, and the virtual
 * read-only properties hand them back unchanged.
 */
using com.dallezo.jmaf.charts;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary.utils;

namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary {
	public class FlexFieldDescription {

		/// <summary>
		/// The NONE, -1 and empty-string starting values are replaced by the only constructor,
		/// which assigns every field, so they never show from outside.
		/// </summary>
		private FlexEnum.AggregationType myAggregationType = FlexEnum.AggregationType.NONE;
		private FlexEnum.DataType myDataType = FlexEnum.DataType.NONE;
		private FlexEnum.FieldType myFieldType = FlexEnum.FieldType.NONE;
		private int myLRTId = -1;
		private bool myIsChartable = false;
		private string myName = "";

		public FlexFieldDescription(FlexEnum.AggregationType aggType, FlexEnum.DataType dataType, FlexEnum.FieldType fieldType, int LRTId, bool isChartable, string name) {
			myAggregationType = aggType;
			myDataType = dataType;
			myFieldType = fieldType;
			myLRTId = LRTId;
			myIsChartable = isChartable;
			myName = name;
		}

		public virtual FlexEnum.AggregationType AggregationType {
			get { return myAggregationType; }
		}

		public virtual FlexEnum.DataType DataType {
			get { return myDataType; }
		}

		public virtual FlexEnum.FieldType FieldType {
			get { return myFieldType; }
		}

		public virtual int LRTId {
			get { return myLRTId; }
		}

		public virtual bool Chartable {
			get { return myIsChartable; }
		}

		public virtual string Name {
			get { return myName; }
		}

		public override string ToString() {
			// Enum values print by their member names through string concatenation, and the
			// chartable flag prints as True or False.
			return "{ aggregationType: " + myAggregationType + ", dataType: " + myDataType + ", fieldType: " + myFieldType + ", id: " + myLRTId + ", isChartable: " + myIsChartable + ", name: " + myName + " }";
		}

	}

}
