using System;
using System.Threading.Tasks;

namespace ICE.Launcher.Messaging.RequestResponse
{
    /// <summary>
    /// A sent request that waits for its answer; TwoWayRequestManagerBase sets the response once it arrives.
    /// </summary>
    public class TwoWayRequest
    {
        private readonly TaskCompletionSource<Response> _response = new TaskCompletionSource<Response>();

        public Request Request { get; private set; }

        public TwoWayRequest(Request request)
        {
            Request = request;
        }

        /// <summary>
        /// Completes when the response is set.
        /// </summary>
        public Task<Response> ResponseTask
        {
            get { return _response.Task; }
        }

        public void SetResponse(Response response)
        {
            _response.TrySetResult(response);
        }
    }
}
