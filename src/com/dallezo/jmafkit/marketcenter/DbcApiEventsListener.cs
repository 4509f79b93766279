/*
 * Internal callbacks for numeric notifications and raw byte packets.
 */
namespace com.dallezo.jmafkit.marketcenter {

	internal interface DbcApiEventsListener {

		void OnDbcApiNotification(int notification) ;

		void OnDbcApiMessage(byte[] packet) ;
	} ;
} ;
