/*
 * Dataset push notifier that takes an SsoToken, starts listening and accepts handlers.
 * StartListening returns the notifier interface, so AddPushNotificationHandler can be chained onto
 * it. The only EventType value is newDatasetsReceived.
 */
namespace com.dallezo.jmafkit.marketcenter.liberator.data {

	public interface ICQDatasetPushNotifier : System.IDisposable {

		string SsoToken {set;}

		ICQDatasetPushNotifier StartListening() ;

		void AddPushNotificationHandler(ICQDatasetPushNotifier_IPushNotificationHandler handler) ;
	} ;

	public interface ICQDatasetPushNotifier_IPushNotificationHandler {
		void HandlePushNotificationEvent(ICQDatasetPushNotifier_IPushNotificationEvent evt) ;
	} ;

	public enum ICQDatasetPushNotifier_EventType {
		newDatasetsReceived
	} ;

	public interface ICQDatasetPushNotifier_IPushNotificationEvent {

		ICQDatasetPushNotifier_EventType EventType {get;}
	} ;
} ;
