/*
 * Parameterless callback raised when the active field definitions change.
 */
namespace com.dallezo.jmaf.tuple {

	public interface ActiveFieldsDefinitionListener {
		void ActiveFieldsDefinitionChanged() ;
	} ;
} ;
