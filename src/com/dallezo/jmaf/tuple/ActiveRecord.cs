namespace com.dallezo.jmaf.tuple {

	/// <summary>
	/// A live quote record; ReadField gives null for a field never set, so HasValue is the check to
	/// use before reading.
	/// </summary>
	public interface ActiveRecord : System.IDisposable, StatusSource {
		ActiveField[] Fields {get;}
		int ReadIntField(ActiveField field) ;
		double ReadDoubleField(ActiveField field) ;

		/**
	     * Reads the active field and returns the value has never been initialized
	     * @param field the field to read
	     * @return something or null if the field has never been initialized
	     */
		object ReadField(ActiveField field) ;

		bool HasGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag) ;

		/**
         * Notice that the release of a activefield will clear the global flags
         */
		void ClearGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag) ;

		/**
	     * @param field
	     * @return @{code true} if the active record has a value for field. That is it is not null
	    and different from and the value is other than the 'shouldBeNull' flag.
	     **/
		bool HasValue(ActiveField field) ;
		void AddActiveRecordListener(ActiveRecordListener listener) ;
		void RemoveActiveRecordListener(ActiveRecordListener listener) ;
		object Clone() ;
		bool AmISnapshotRecord() ;
		void Refresh() ;
	} ;

	/// <summary>
	/// Values for price direction: 1 up, 0 unchanged, -1 down.
	/// </summary>
	public static class ActiveRecord_Fields {
		public const sbyte DIRECTION_UP = 1;
		public const sbyte DIRECTION_NONE = 0;
		public const sbyte DIRECTION_DOWN = -1;
	} ;
} ;
