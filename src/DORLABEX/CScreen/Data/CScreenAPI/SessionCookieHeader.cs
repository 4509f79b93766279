using System.Net;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace DORLABEX.CScreen.Data.CScreenAPI
{
    /// <summary>
    /// Sends the session cookie as a header of each request, for a WCF runtime whose channel keeps no cookie
    /// container (Mono's: GetProperty of IHttpCookieContainerManager is null there). The binding must not allow
    /// cookies, or its own empty container replaces the header.
    /// </summary>
    internal class SessionCookieHeader : IEndpointBehavior, IClientMessageInspector
    {
        private readonly string myCookie;

        public SessionCookieHeader(string cookie)
        {
            myCookie = cookie;
        }

        public object BeforeSendRequest(ref Message request, IClientChannel channel)
        {
            var http = new HttpRequestMessageProperty();
            http.Headers[HttpRequestHeader.Cookie] = myCookie;
            request.Properties[HttpRequestMessageProperty.Name] = http;
            return null;
        }

        public void AfterReceiveReply(ref Message reply, object correlationState) { }

        public void ApplyClientBehavior(ServiceEndpoint endpoint, ClientRuntime clientRuntime) => clientRuntime.MessageInspectors.Add(this);

        public void AddBindingParameters(ServiceEndpoint endpoint, BindingParameterCollection bindingParameters) { }

        public void ApplyDispatchBehavior(ServiceEndpoint endpoint, EndpointDispatcher endpointDispatcher) { }

        public void Validate(ServiceEndpoint endpoint) { }
    }
}
