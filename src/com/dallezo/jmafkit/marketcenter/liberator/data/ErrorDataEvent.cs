/*
 * Immutable loader event of type errorDataEvent that reports a failure for one client data
 * request. It pairs the request's client data ID with an error message, and both are fixed at
 * construction.
 */
namespace com.dallezo.jmafkit.marketcenter.liberator.data.@event
{
    using ICQRecordDataLoader_IEvent = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_IEvent;
    using ICQRecordDataLoader_EventType = com.dallezo.jmafkit.marketcenter.liberator.data.ICQRecordDataLoader_EventType;

    public class ErrorDataEvent : ICQRecordDataLoader_IEvent
    {
        private readonly string myClientDataId;
        private readonly string myErrorMessage;

        public ErrorDataEvent(string clientDataId, string errorMessage)
        {
            myClientDataId = clientDataId;
            myErrorMessage = errorMessage;
        }


        public ICQRecordDataLoader_EventType EventType
        {
            get { return ICQRecordDataLoader_EventType.errorDataEvent; }
        }

        public string ClientDataId
        {
            get { return myClientDataId; }
        }

        /// <summary>
        /// Returns the message exactly as it was passed in, null included.
        /// </summary>
        public virtual string ErrorMessage
        {
            get { return myErrorMessage; }
        }
    }
}
