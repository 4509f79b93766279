/*
 * Reports whether an object can be cloned for the given CloneTestParameters.
 */
namespace com.dallezo.jmafkit.marketcenter {

	public interface CloneTestable {
		bool CanBeClonedFor(CloneTestParameters pars);
	} ;
} ;
