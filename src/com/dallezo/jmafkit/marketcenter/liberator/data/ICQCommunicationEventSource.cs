/*
 * Registry for connect and disconnect listeners.
 * ICQCommunicationEventSource_ICommunicationEventListener is the listener type it takes.
 */
namespace com.dallezo.jmafkit.marketcenter.liberator.data {

	public interface ICQCommunicationEventSource {

		void AddCommunicationEventListener(ICQCommunicationEventSource_ICommunicationEventListener listener) ;

		void RemoveCommunicationEventListener(ICQCommunicationEventSource_ICommunicationEventListener listener) ;
	} ;

	/// <summary>
	/// Holds the same two connection callbacks as the pair in CommunicationEventsListener.
	/// </summary>
	public interface ICQCommunicationEventSource_ICommunicationEventListener {

		void OnDisconnected() ;

		void OnConnected() ;
	} ;
} ;
