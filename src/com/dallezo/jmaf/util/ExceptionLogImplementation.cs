/*
 * Output target that takes one exception per WriteLine call.
 */
namespace com.dallezo.jmaf.util {

	public interface ExceptionLogImplementation {

		void WriteLine(System.Exception e) ;
	} ;
} ;
