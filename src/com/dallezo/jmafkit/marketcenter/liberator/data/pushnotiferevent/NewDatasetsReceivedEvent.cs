/*
 * Push-notification event of type newDatasetsReceived that carries the dataset dictionary from a
 * completed load. LiberatorDatasetPushNotifier builds one from each CQDatasetsEvent and passes
 * that same instance to every handler.
 */
using com.dallezo.jmafkit.marketcenter.liberator.data;
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter.liberator.data.pushnotiferevent
{
    using ICQDatasetPushNotifier_EventType = com.dallezo.jmafkit.marketcenter.liberator.data.ICQDatasetPushNotifier_EventType;
    using ICQDatasetPushNotifier_IPushNotificationEvent = com.dallezo.jmafkit.marketcenter.liberator.data.ICQDatasetPushNotifier_IPushNotificationEvent;
    using CloudQuantDataSet = com.dallezo.jmafkit.marketcenter.liberator.objects.CloudQuantDataSet;

    public class NewDatasetsReceivedEvent : ICQDatasetPushNotifier_IPushNotificationEvent
    {
        private readonly Dictionary<string, object> myCqDictionary;

        public NewDatasetsReceivedEvent(Dictionary<string, object> cqDictionary) 
        {
            myCqDictionary = cqDictionary;
        }

        public ICQDatasetPushNotifier_EventType EventType
        {
            get { return ICQDatasetPushNotifier_EventType.newDatasetsReceived; }
        }

        /// <summary>
        /// Returned without copying, so every handler sees the same dictionary, and a change made
        /// by one handler is visible to the handlers called after it.
        /// </summary>
        public virtual Dictionary<string, object> CqDictionary
        {
            get { return myCqDictionary; }
        }
    }
}
