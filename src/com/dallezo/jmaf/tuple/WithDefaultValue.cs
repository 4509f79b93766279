/*
 * Holds an optional default value, with a test for whether one is set.
 */
namespace com.dallezo.jmaf.tuple {

	public interface WithDefaultValue {
		object DefaultValue {get;set;}
		bool HasDefaultValue() ;
	} ;
} ;
