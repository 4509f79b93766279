using System;
using System.Net;

namespace CommonUtility
{
    public class WebClientEx : WebClient
    {
        /// <summary>
        /// Gets or sets the timeout of a request in milliseconds. 
        /// </summary>
        public int Timeout { get { return myTimeout; } set { myTimeout = value; } }
        /// <summary>
        /// Gets or sets if the request must be a KeepAlive request.
        /// </summary>
        public bool KeepAlive { get { return myKeepAlive; } set { myKeepAlive = value; } }

        private int myTimeout;
        private bool myKeepAlive;
        public WebClientEx() : base()
        {
            // Defaults: 60 s timeout, keep-alive on.
            myTimeout = 60000;
            myKeepAlive = true;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var w = base.GetWebRequest(address);
            w.Timeout = myTimeout;
            // KeepAlive applies only to HTTP requests. The timeout applies to all of them.
            if (w is HttpWebRequest) (w as HttpWebRequest).KeepAlive = myKeepAlive;
            return w;
        }
    }
}
