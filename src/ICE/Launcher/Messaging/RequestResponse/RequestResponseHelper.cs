/*
 * Turns JSON text into Request and Response objects and back again, keeping the original text on
 * parsed objects in RawMessage. IsResponseMessage lets a caller pick which parser to use for an
 * incoming string.
 */
using Newtonsoft.Json;

namespace ICE.Launcher.Messaging.RequestResponse
{
    public static class RequestResponseHelper
    {
        public static Request CreateRequest(string message)
        {
            Request request = JsonConvert.DeserializeObject<Request>(message);
            request.RawMessage = message;
            return request;
        }

        public static Response CreateResponse(string message)
        {
            Response response = JsonConvert.DeserializeObject<Response>(message);
            response.RawMessage = message;
            return response;
        }

        public static bool IsResponseMessage(string message)
        {
            bool isResponse = false;

            // This is a plain substring test on the raw text rather than a JSON parse; it looks
            // for the key that Response serializes its RequestMessageId under.
            if (message.Contains("requestMessageId"))
            {
                isResponse = true;
            }

            return isResponse;
        }

        public static string SerializeResponse(Response response)
        {
            return JsonConvert.SerializeObject(response);
        }

        public static string SerializeRequest(Request request)
        {
            return JsonConvert.SerializeObject(request);
        }        
    }
}
