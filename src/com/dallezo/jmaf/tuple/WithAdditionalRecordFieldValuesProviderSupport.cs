/*
 * Session facet that keeps a registry of AdditionalRecordFieldValuesProvider instances. Providers
 * can be registered and unregistered, looked up by the field they serve or by type, and disposed
 * together. It also offers an AnnounceDispose with the same symbol, listener and snapshot
 * arguments as the provider method.
 */
namespace com.dallezo.jmaf.tuple {

	public interface WithAdditionalRecordFieldValuesProviderSupport : com.dallezo.jmaf.session.SessionFacet {
		void RegisterProvider(AdditionalRecordFieldValuesProvider provider) ;
		void UnregisterProvider(AdditionalRecordFieldValuesProvider provider) ;
		AdditionalRecordFieldValuesProvider FindProviderFor(ActiveField field) ;
		bool IsProvided(ActiveField field) ;
		void AnnounceDispose(string symbol, ActiveRecordListener listener, bool isSnapshot) ;
		void DisposeProviders() ;
		AdditionalRecordFieldValuesProvider FindProviderFor(System.Type providerClass) ;
	} ;
} ;
