/*
 * Callback that receives the StringWithListener whose value changed.
 */
namespace com.dallezo.jmaf.util {

	public interface StringListener {
		void OnStringWithListenerChanged(StringWithListener s);
	} ;
} ;
