/*
 * Stands for one symbol and, once woken, caches the live record, format definition, time-zone
 * offset and display name that a session-backed data source hands out for it. Wakeup creates that
 * data source and registers this object as a listener on each part. The listener callbacks then
 * only replace the cached reference or the status value. Until Wakeup has run, the readers return
 * sentinel values: NaN, int.MinValue, false or null. Dispose unregisters and disposes every part
 * and clears the references, so a later Wakeup builds a fresh source.
 */
namespace com.dallezo.livecharts.runtime {

			using LiveFormatDef = com.dallezo.jmaf.LiveFormatDef;
			using ErgonomicName = com.dallezo.jmaf.ErgonomicName;
			using FormatDefinitionUpdateListener = com.dallezo.jmaf.FormatDefinitionUpdateListener;
			using StatusListener = com.dallezo.jmaf.StatusListener;
			using StatusSource = com.dallezo.jmaf.StatusSource;
			using TimeZoneOffset = com.dallezo.jmaf.TimeZoneOffset;
			using TimeZoneOffsetListener = com.dallezo.jmaf.TimeZoneOffsetListener;
			using RawSymbolName = com.dallezo.jmaf.RawSymbolName;
			using ErgonomicNameListener = com.dallezo.jmaf.ErgonomicNameListener;
			using Session = com.dallezo.jmaf.session.Session;
			using ActiveField = com.dallezo.jmaf.tuple.ActiveField;
			using ActiveRecord = com.dallezo.jmaf.tuple.ActiveRecord;
			using ActiveRecordListener = com.dallezo.jmaf.tuple.ActiveRecordListener;
			using RecordDataSource = com.dallezo.jmaf.tuple.RecordDataSource;
			using SessionRecordDataSource = com.dallezo.jmaf.tuple.SessionRecordDataSource;
			using StandardActiveFields = com.dallezo.jmaf.tuple.StandardActiveFields;

	public class SymbolRecord : com.dallezo.jmaf.TimeZoneOffsetListener, com.dallezo.jmaf.FormatDefinitionUpdateListener, com.dallezo.jmaf.ErgonomicNameListener, com.dallezo.jmaf.StatusListener, com.dallezo.jmaf.tuple.ActiveRecordListener {

		protected internal com.dallezo.jmaf.session.Session session;
		protected internal com.dallezo.jmaf.tuple.RecordDataSource recordDataSource;
		protected internal string symbol;
		protected internal com.dallezo.jmaf.tuple.ActiveRecord activeRecord;
		protected internal com.dallezo.jmaf.LiveFormatDef liveFormatDef;
		protected internal com.dallezo.jmaf.TimeZoneOffset timeZoneOffset;
		protected internal com.dallezo.jmaf.ErgonomicName ergonomicName;
		/// <summary>
		/// Last status seen. Wakeup seeds it from the record, and the three status callbacks
		/// overwrite it afterwards.
		/// </summary>
		protected internal int recordStatus;

		/// <summary>
		/// Only the three-argument constructor sets this; Wakeup passes it on to the
		/// SessionRecordDataSource it creates.
		/// </summary>
		private bool isSnapshot;

		/// <summary>
		/// Should be false for FORMULA, etc. or any non-price source. </summary>
		protected internal bool showIndicator = true;

		/// <summary>
		/// Passed as defaultEmptyValue by the four-argument Format overload, and changeable through
		/// EmptyFormatField.
		/// </summary>
		protected internal string emptyFormatField = "N/A";

		public SymbolRecord(com.dallezo.jmaf.session.Session session, string symbol) {
			this.session = session;
			// The symbol is upper-cased here, so "ibm" is stored as "IBM"; a null symbol stays
			// null.
			this.symbol = (symbol != null) ? symbol.ToUpper() : null;
		}

		public SymbolRecord(com.dallezo.jmaf.session.Session session, string symbol, bool isSnapshot) {
			this.session = session;
			// Unlike the two-argument constructor, the symbol is stored exactly as given, so "ibm"
			// stays "ibm" and goes to RawSymbolName in that form during Wakeup.
			this.symbol = symbol;
			this.isSnapshot = isSnapshot;
		}

		// ErgonomicNameListener

		public virtual void OnErgonomicNameChanged(com.dallezo.jmaf.ErgonomicName ergonomicName) {
			this.ergonomicName = ergonomicName;
		}

		// FormatDefinitionUpdateListener

		public virtual void OnNewFormatDefinitionReceived(com.dallezo.jmaf.LiveFormatDef formatDef) {
			liveFormatDef = formatDef;
		}

		// TimeZoneOffsetListener

		public virtual void OnTimeZoneOffsetChanged(com.dallezo.jmaf.TimeZoneOffset timeZoneOffset) {
			this.timeZoneOffset = timeZoneOffset;
		}

		// StatusListener

		public virtual void OnConnectedToSource(com.dallezo.jmaf.StatusSource source, int sourceStatus) {
			// Connecting and disconnecting both simply record the status value the source reports.
			recordStatus = sourceStatus;
		}

		public virtual void OnDisconnectedFromSource(com.dallezo.jmaf.StatusSource source, int sourceStatus) {
			recordStatus = sourceStatus;
		}

		public virtual void OnStatusChanged(com.dallezo.jmaf.StatusSource source, int oldStatus, int newStatus) {
			// Only the new status is kept; oldStatus is not stored.
			recordStatus = newStatus;
		}

		public virtual string EmptyFormatField
		{
			set {
				emptyFormatField = value;
			}
			get {
				return emptyFormatField;
			}
		}

		/// <summary>
		/// The property has only a setter; code in this class reads the field directly.
		/// </summary>
		public virtual bool ShowIndicator
		{
			set {
				showIndicator = value;
			}
		}

		/// <summary>
		/// Formats the field to display with full precision, and shows the month name for dates </summary>
		public virtual string Format(com.dallezo.jmaf.tuple.ActiveField field) {
			// Each shorter overload fills in one default and calls the next: true, true, true,
			// then emptyFormatField, ending in the five-argument version.
			return Format(field, true, true);
		}

		public virtual string Format(com.dallezo.jmaf.tuple.ActiveField field, bool fullPrecision, bool fullPricePrecision) {
			return Format(field, fullPrecision, fullPricePrecision, true);
		}

		public virtual string Format(com.dallezo.jmaf.tuple.ActiveField field, bool fullPrecision, bool fullPricePrecision, bool showMonthName) {
			return Format(field, fullPrecision, fullPricePrecision, showMonthName, emptyFormatField);
		}

		public virtual string Format(com.dallezo.jmaf.tuple.ActiveField field, bool fullPrecision, bool fullPricePrecision, bool showMonthName, string defaultEmptyValue) {

			// Before Wakeup there is no record, and the SYMBOL field can still be shown from the
			// stored symbol text.
			if (activeRecord == null && field == com.dallezo.jmaf.tuple.StandardActiveFields.SYMBOL) {
				return symbol;
			}

			return "<Format> called";
		}

		public virtual double GetDoubleValue(com.dallezo.jmaf.tuple.ActiveField field) {
			if (activeRecord != null) {
				return activeRecord.ReadDoubleField(field);
			}
			// NaN means there is no record; test for it with double.IsNaN, because NaN never
			// equals itself.
			return double.NaN;
		}

		public virtual int GetIntValue(com.dallezo.jmaf.tuple.ActiveField field) {
			if (activeRecord != null) {
				return activeRecord.ReadIntField(field);
			}
			// int.MinValue stands for "no record", so a caller cannot tell it apart from a real
			// field value equal to int.MinValue.
			return int.MinValue;
		}

		public virtual bool HasValue(com.dallezo.jmaf.tuple.ActiveField field) {
			// The && short-circuits, so the record is only asked about the field when it exists.
			return activeRecord != null && activeRecord.HasValue(field);
		}

		public virtual object GetValue(com.dallezo.jmaf.tuple.ActiveField field) {
			if (activeRecord != null) {
				return activeRecord.ReadField(field);
			}

			return null;
		}

		// ActiveRecordListener

		public virtual void OnFieldsChanged(com.dallezo.jmaf.tuple.ActiveRecord record, com.dallezo.jmaf.tuple.ActiveField[] changedFields) {
		}

		// ToString

		public override string ToString() {
			return symbol;
		}

		/// <summary>
		/// Returns at once while a record is held, so repeated calls do not create a second data
		/// source.
		/// </summary>
		public virtual void Wakeup() {
			if (activeRecord != null) {
				return;
			}

			// Each wake builds a new data source; its format definition, time-zone offset, display
			// name and record are then fetched from it and subscribed to in that order.
			recordDataSource = new com.dallezo.jmaf.tuple.SessionRecordDataSource(new com.dallezo.jmaf.RawSymbolName(symbol), session, isSnapshot);

			liveFormatDef = recordDataSource.FormatDef;
			liveFormatDef.AddFormatDefinitionUpdateListener(this);

			timeZoneOffset = recordDataSource.TimeZoneOffset;
			timeZoneOffset.AddTimeZoneOffsetListener(this);

			ergonomicName = recordDataSource.ErgonomicName;
			ergonomicName.AddErgonomicNameListener(this);

			activeRecord = recordDataSource.Record;
			activeRecord.AddActiveRecordListener(this);
			activeRecord.AddStatusListener(this);
			// Seeds recordStatus so that RecordStatus has a value before any status callback
			// arrives.
			recordStatus = activeRecord.Status;
		}

		/// <summary>
		/// Each part is unregistered before it is disposed. The null checks let Dispose run before
		/// Wakeup or run twice without failing.
		/// </summary>
		public virtual void Dispose() {
			if (liveFormatDef != null) {
				liveFormatDef.RemoveFormatDefinitionUpdateListener(this);
				liveFormatDef.Dispose();
			}

			if (timeZoneOffset != null) {
				timeZoneOffset.RemoveTimeZoneOffsetListener(this);
				timeZoneOffset.Dispose();
			}

			if (ergonomicName != null) {
				ergonomicName.RemoveErgonomicNameListener(this);
				ergonomicName.Dispose();
			}

			if (activeRecord != null) {
				activeRecord.RemoveActiveRecordListener(this);
				activeRecord.RemoveStatusListener(this);
				activeRecord.Dispose();
			}

			if (recordDataSource != null) {
				// The data source is disposed after the parts it handed out.
				recordDataSource.Dispose();
			}

			// Clearing activeRecord makes the guard in Wakeup let a later call build a fresh
			// source.
			liveFormatDef = null;
			timeZoneOffset = null;
			ergonomicName = null;
			activeRecord = null;
			recordDataSource = null;
		}

		public virtual string Symbol
		{
			get {
				return symbol;
			}
		}

		public virtual com.dallezo.jmaf.tuple.ActiveRecord ActiveRecord
		{
			get {
				return activeRecord;
			}
		}

		public virtual com.dallezo.jmaf.LiveFormatDef LiveFormatDef
		{
			get {
				return liveFormatDef;
			}
		}

		public virtual com.dallezo.jmaf.TimeZoneOffset TimeZoneOffset
		{
			get {
				return timeZoneOffset;
			}
		}

		public virtual com.dallezo.jmaf.ErgonomicName ErgonomicName
		{
			get {
				return ergonomicName;
			}
		}

		public virtual int RecordStatus
		{
			get {
				return recordStatus;
			}
		}

	}

}
