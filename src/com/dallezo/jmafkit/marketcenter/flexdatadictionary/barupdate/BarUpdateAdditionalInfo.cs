/*
 * Builds a BarUpdater from a bar supplier and a FlexExchange.
 */
namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary.barupdate {

	public interface BarUpdateAdditionalInfo {
		com.dallezo.jmafkit.marketcenter.barupdate.BarUpdater CreateBarUpdater(com.dallezo.jmafkit.marketcenter.barupdate.BarUpdater_Supplier supplier, FlexExchange exchange) ;
	} ;
} ;
