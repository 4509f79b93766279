namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary {

	/**
     * Handles the FlexDataDictionary response
     */
	public interface FlexDataDictionaryHandler {
		/** Called when the response for RequestSession has been received
         *
         */
		bool OnFlexDataDictionaryResponse(string response) ;
	} ;
} ;
