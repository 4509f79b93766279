/*
 * ActiveRecord that tests single status bits of a field, with an overload supplying a default
 * value, plus volume and expiry checks.
 */
namespace com.dallezo.jmaf.tuple {

	public interface SymbolStatusRecord : ActiveRecord, System.IDisposable, StatusSource {

		bool ReadStatus(ActiveField field, int statusBit) ;
		bool ReadStatus(ActiveField field, int statusBit, bool defaultValue) ;
		bool HasActiveRecord() ;
		bool RosPremarket {get;}
		bool RosPremarketQuote {get;}

		bool HasVolume() ;

		bool Expired {get;}
	} ;
} ;
