namespace com.dallezo.jmaf.tuple {

	/// <summary>
	/// Receives a notice when an analytics record becomes invalid.
	/// </summary>
	public interface AnalyticsRecordListener {

		/**
	     * Notice that this method is invoked by the provider thread, so clients must schedule updates with a swing task and not process the update right away.
	     **/
		void OnInvalidateRecord(string id, AnalyticsRecord record) ;
	} ;
} ;
