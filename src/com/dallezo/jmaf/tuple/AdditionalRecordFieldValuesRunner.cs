namespace com.dallezo.jmaf.tuple {

	/**
     * A AdditionalRecordFieldValuesRunner represents a task that must be scheduled and performed in the first possible moment in the EDTqueue relative to the way ReadField of the AdditionalRecordFieldValuesProvider is being called.
     **/
	public interface AdditionalRecordFieldValuesRunner {
		/// <summary>
		/// Run does the scheduled work; Done marks that the task has finished.
		/// </summary>
		void Run() ;

		void Done() ;
	} ;
} ;
