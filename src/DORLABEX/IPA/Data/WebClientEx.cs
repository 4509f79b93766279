using System;
using System.Net;

namespace DORLABEX.IPA.Data
{
    #region WebClientEx

    /// <summary>
    /// Public class WebClientEx, derived from WebClient
    /// </summary>
    public class WebClientEx : WebClient
    {
        /// <summary>
        /// Value is in milliseconds and becomes WebRequest.Timeout for every request this client
        /// creates.
        /// </summary>
        private int myTimeout = 60000;  // Default Timeout = 60 seconds
        /// <summary>
        /// Property Timeout for url web request
        /// </summary>
        public int Timeout
        {
            get { return myTimeout; }
            set { myTimeout = value; }
        }

        private bool myKeepAlive = true;  // Default connection status is ON
        /// <summary>
        /// Property KeepAlive to check over the web connection status
        /// </summary>
        public bool KeepAlive
        {
            get { return myKeepAlive; }
            set { myKeepAlive = value; }
        }

        /// <summary>
        /// Override the default WebRequest under WebClient
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        protected override WebRequest GetWebRequest(Uri address)
        {
            // The base request is taken first so WebClient's own settings (proxy, headers,
            // credentials) stay in place and only timeout and keep-alive are changed on top.
            WebRequest webRequest = base.GetWebRequest(address);
            webRequest.Timeout = myTimeout;

            // KeepAlive exists only on HttpWebRequest, so other request types such as FTP or file
            // requests get the timeout alone.
            if (webRequest is HttpWebRequest)
            {
                ((HttpWebRequest)webRequest).KeepAlive = myKeepAlive;
            }
            return webRequest;
        }
    }

    #endregion
}
