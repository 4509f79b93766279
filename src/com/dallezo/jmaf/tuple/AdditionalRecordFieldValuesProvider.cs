/*
 * Supplies values for extra fields keyed by symbol rather than by record. Each read passes the
 * symbol, the field, a listener and a snapshot switch. AllProvidedFields lists the fields it
 * serves.
 */
namespace com.dallezo.jmaf.tuple {

	public interface AdditionalRecordFieldValuesProvider : System.IDisposable {

		ActiveField[] AllProvidedFields {get;}

		int ReadIntField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot) ;

		double ReadDoubleField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot) ;

		object ReadField(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool touchLastAccessedTimes, bool isSnapshot) ;

		bool HasValue(string symbol, ActiveField field, ActiveRecordListener activeRecordListener, bool isSnapshot) ;

		void TouchLastAccessedTimes(string symbol, ActiveField field, bool isSnapshot) ;

		/// <summary>
		/// Takes the same symbol, listener and snapshot switch as the reads, so a caller can name
		/// the listener it passed to them.
		/// </summary>
		void AnnounceDispose(string symbol, ActiveRecordListener activeRecordListener, bool isSnapshot) ;
	} ;
} ;
