/*
 * Tracks sent requests that are waiting for replies, in a thread-safe map keyed by the request's
 * MessageId. CreateTwoWayRequest registers a request, ProcessResponse matches an incoming response
 * by its RequestMessageId, removes the entry and passes it the response, and DeleteRequest drops
 * an entry with no response. Because entries are removed on a match, a second response for the
 * same request finds nothing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace ICE.Launcher.Messaging.RequestResponse
{
    public class TwoWayRequestManagerBase
    {
        protected ConcurrentDictionary<string, TwoWayRequest> _sentRequests;

        public TwoWayRequestManagerBase()
        {
            _sentRequests = new ConcurrentDictionary<string, TwoWayRequest>();
        }

        public bool ProcessResponse(Response response)
        {
            bool success = false;

            TwoWayRequest sentRequest = null;

            // ConcurrentDictionary throws ArgumentNullException on a null key, so a response
            // without RequestMessageId throws here rather than returning false.
            if (_sentRequests.TryRemove(response.RequestMessageId, out sentRequest))
            {
                sentRequest.SetResponse(response);
                success = true;
            }
            
            return success;
        }

        public void DeleteRequest(string requestMessageId)
        {
            TwoWayRequest sentRequest = null;

            _sentRequests.TryRemove(requestMessageId, out sentRequest);            
        }

        public TwoWayRequest CreateTwoWayRequest(Request request)
        {
            TwoWayRequest twoWayRequest = new TwoWayRequest(request);

            // A second request with a MessageId that is already pending fails here instead of
            // replacing the first entry.
            if (!_sentRequests.TryAdd(request.MessageId, twoWayRequest))
            {
                throw new Exception("Failed add request to sentRequest pool!");
            }

            return twoWayRequest;
        }
    }
}
