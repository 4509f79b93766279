/*
 * Callback that receives a record together with the array of its changed fields.
 */
namespace com.dallezo.jmaf.tuple {

	public interface ActiveRecordListener {
		void OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields) ;
	} ;
} ;
