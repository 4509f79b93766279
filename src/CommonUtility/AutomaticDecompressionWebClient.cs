/*
 * WebClient whose HTTP requests accept gzip and deflate responses and decompress them
 * transparently; a non-HTTP address throws InvalidOperationException when the request is created.
 */
using System;
using System.Net;

namespace CommonUtility
{
    public class AutomaticDecompressionWebClient : WebClient
    {
        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address) as HttpWebRequest;
            if (request == null)
                throw new InvalidOperationException("Not an http uri.");
            request.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
            return request;
        }
    }
}
