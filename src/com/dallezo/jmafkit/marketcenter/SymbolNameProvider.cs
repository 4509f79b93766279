/*
 * Exposes one symbol name as a string.
 */
namespace com.dallezo.jmafkit.marketcenter {

	public interface SymbolNameProvider {
		string Symbol {get;}
	} ;
} ;
