/*
 * Reads a web response into memory in the background and reports it through DownloadCompleted. The
 * request starts in the constructor. Each completed read appends to a memory stream and starts the
 * next read, until a zero-length read ends the download. The handler receives the rewound stream
 * on success, or null on a web or I/O failure.
 */
using System;
using System.Net;
using System.IO;

namespace DalleZo.Avalanche.PlugIn
{
    /// <summary>
    /// Downloads a stream and fires an event when completed.
    /// </summary>
    public class AsyncDownloader
    {
        public AsyncDownloader(WebRequest request)
        {
            myRequest = request;
            myRequest.BeginGetResponse(OnBeginGetResponse, null);
        }

        public event AsyncDownloadCompletedHandler DownloadCompleted;

        /// <summary>
        /// A WebException while getting the response sends null to the handler; other exceptions
        /// are not caught here.
        /// </summary>
        private void OnBeginGetResponse(IAsyncResult ar)
        {
            try
            {
                myResponseStream = myRequest.EndGetResponse(ar).GetResponseStream(); 
                myResponseStream.BeginRead(myBuffer, 0, ourBufferSize, OnRead, null);
            }
            catch (WebException)
            {
                if (DownloadCompleted != null)
                    DownloadCompleted(null);
            }
        }

        private void OnRead(IAsyncResult ar)
        {
            int actualBytes;
            try
            {
                actualBytes = myResponseStream.EndRead(ar);
                if (actualBytes > 0)
                {
                    myIntermediateStream.Write(myBuffer, 0, actualBytes);
                    myResponseStream.BeginRead(myBuffer, 0, ourBufferSize, OnRead, null);
                    return;
                }
            }
            catch (Exception e)
            {
                // Only I/O and web exceptions are reported as a failed download; anything else is
                // rethrown.
                if (!(e is IOException) && !(e is WebException))
                    throw;
                myResponseStream.Dispose();
                if (DownloadCompleted != null)
                {
                    DownloadCompleted(null);
                    // Cleared so that this path invokes the handler at most once.
                    DownloadCompleted = null;
                }
                myIntermediateStream.Close();
                return;
            }
            {
                myResponseStream.Close();
                myIntermediateStream.Seek(0, SeekOrigin.Begin);
                if (DownloadCompleted != null)
                {
                    DownloadCompleted(myIntermediateStream);
                    DownloadCompleted = null;
                }
                // The stream is closed as soon as the handler returns, so its content can only be
                // read during the callback.
                myIntermediateStream.Close();
            }
        }

        private static int ourBufferSize = 1024;
        private WebRequest myRequest;
        private Stream myResponseStream;
        private byte[] myBuffer = new byte[ourBufferSize];
        private MemoryStream myIntermediateStream = new MemoryStream();
    }
}
