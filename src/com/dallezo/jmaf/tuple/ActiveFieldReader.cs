/*
 * Reads the value of one ActiveField as an untyped object.
 */
namespace com.dallezo.jmaf.tuple {

	public interface ActiveFieldReader {
		object ReadField(ActiveField field) ;
	} ;
} ;
