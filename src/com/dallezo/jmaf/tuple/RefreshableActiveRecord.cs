/*
 * ActiveRecord that adds an Unsubscribe call alongside Dispose.
 */
namespace com.dallezo.jmaf.tuple {

	public interface RefreshableActiveRecord : ActiveRecord, System.IDisposable, StatusSource {
		void Unsubscribe() ;
	} ;
} ;
