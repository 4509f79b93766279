/*
 * Cursor that steps forward and back over date-times and can be copied.
 */
namespace com.dallezo.jmafkit.marketcenter.defaultseriesiterator {

	public interface SimpleDateTimeIterator {
		bool Increment() ;
		bool Decrement() ;
		System.DateTime GetTime() ;
		bool AtHead {get;}
		SimpleDateTimeIterator MakeCopy() ;
	} ;
} ;
